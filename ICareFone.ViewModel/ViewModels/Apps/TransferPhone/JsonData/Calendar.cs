/*
 * Calendar entries here carry only a main-info block (title, details, colour strings), with no
 * repeat settings. They are wrapped with the raw JSON text and an entry count.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace ICareFone.ViewModel.ViewModels.Apps.TransferPhone.JsonData
{
    public class MainInfo
    {
        public string title { get; set; }
        public string details { get; set; }
        public List<string> color { get; set; }
    }

    public class Calendar
    {
        public MainInfo mainInfo { get; set; }
    }

    public class CalendarInfo : IReturnDataInfo
    {
        public List<Calendar> calendar { get; set; } = new List<Calendar>();

        [JsonIgnore]
        public string JsonData { get; private set; }

        public void SetJsonData(string jsonData)
        {
            JsonData = jsonData;
        }

        [JsonIgnore]
        public int TotalCount
        {
            get
            {
                // An explicit null in the JSON replaces the initial empty list; only a missing key
                // keeps it.
                return calendar.Count;
            }
        }
    }
}
