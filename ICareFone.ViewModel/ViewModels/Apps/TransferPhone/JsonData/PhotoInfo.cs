/*
 * Defines the item shape shared by the photo, audio and video lists, plus the photo wrapper with
 * raw JSON text, count and summed size.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace ICareFone.ViewModel.ViewModels.Apps.TransferPhone.JsonData
{
    public class ListItem
    {
        public string update { get; set; }
        /// <summary>
        /// Size travels as a string. The TotalSize getters parse it with long.Parse, so a null or
        /// non-numeric size makes them throw.
        /// </summary>
        public string size { get; set; }
        public string path { get; set; }

        /// <summary>
        /// Kept out of JSON; it is set only afterwards, through SetLocalPath.
        /// </summary>
        [JsonIgnore]
        public string LocalPath { get; private set; }

        public void SetLocalPath(string path)
        {
            LocalPath = path;
        }
    }

    public class PhotoInfo : IReturnDataInfo
    {
        public List<ListItem> pic { get; set; } = new List<ListItem>();

        private long _totalSize = 0;
        [JsonIgnore]
        public long TotalSize
        {
            get
            {
                // A zero cache means not yet summed. For example, sizes "100" and "250" give 350,
                // which is stored on the first read.
                if (_totalSize != 0) return _totalSize;
                _totalSize = pic.Select(o => long.Parse(o.size)).Sum();
                return _totalSize;
            }
        }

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
                return pic.Count;
            }
        }
    }
}
