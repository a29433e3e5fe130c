/*
 * Wraps a deserialized list of video items with the raw JSON text, their count and a byte size
 * summed on first read.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;

namespace ICareFone.ViewModel.ViewModels.Apps.TransferPhone.JsonData
{
    public class VideoInfo : IReturnDataInfo
    {
        public List<ListItem> video { get; set; } = new List<ListItem>();

        private long _totalSize;
        [JsonIgnore]
        public long TotalSize
        {
            get
            {
                // Sizes "2048" and "4096" give 6144, which is kept for later reads. Items added
                // after that are not counted.
                if (_totalSize != 0) return _totalSize;
                _totalSize = video.Select(o => long.Parse(o.size)).Sum();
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
                return video.Count;
            }
        }
    }
}
