/*
 * Holds a deserialized list of audio items together with the raw JSON text, the item count and a
 * byte size that is summed on demand.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;

namespace ICareFone.ViewModel.ViewModels.Apps.TransferPhone.JsonData
{
    public class AudioInfo : IReturnDataInfo
    {
        public List<ListItem> audio { get; set; } = new List<ListItem>();
        private long _TotalSize = 0;
        [JsonIgnore]
        public long TotalSize
        {
            get
            {
                // Zero means not yet computed, so an empty or all-zero list is summed again on
                // every read. Once the total is nonzero it is kept, even if items are added later.
                if (_TotalSize != 0) return _TotalSize;
                _TotalSize = audio.Select(o => long.Parse(o.size)).Sum();
                return _TotalSize;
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
                return audio.Count;
            }
        }
    }
}
