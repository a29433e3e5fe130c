/*
 * Deserialization shapes for calendar entries: each entry pairs a main-info block (title, details,
 * colour strings) with repeat settings, and the wrapper holds the entry list, a count, and the raw
 * JSON text stored through SetJsonData. That raw text is marked ignored, so serializing the object
 * does not write it back.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace ICareFone.ViewModel.ViewModels.Apps.TransferPhone.JsonData
{
    public class AndroidMainInfo
    {
        public string title { get; set; }
        public string details { get; set; }
        public List<string> color { get; set; }
    }

    public class AndroidRepeatRemind
    {
        public string repeatFrequency { get; set; }

        public string repeatEndTime { get; set; }

        public string interval { get; set; }

        public string weekstartday { get; set; }

        /// <summary>
        /// This is numeric, unlike the other repeat fields, so an entry without it deserializes to
        /// 0.
        /// </summary>
        public int bysetpos { get; set; }
    }

    public class AndroidCalendar
    {
        public AndroidMainInfo mainInfo { get; set; }

        public AndroidRepeatRemind repeatRemind { get; set; }
    }

    public class AndroidCalendarInfo : IReturnDataInfo
    {
        public List<AndroidCalendar> calendar { get; set; } = new List<AndroidCalendar>();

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
                return calendar.Count;
            }
        }
    }
}
