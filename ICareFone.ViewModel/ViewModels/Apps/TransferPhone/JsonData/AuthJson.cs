/*
 * Builds a request object that serializes to {"type":...,"data":...}, with the integer list stored
 * as an embedded JSON string.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace ICareFone.ViewModel.ViewModels.Apps.TransferPhone.JsonData
{
    /// <summary>
    /// format = {"type":"A","data":"B"}
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = false)]
    public class AuthJson
    {
        private string _type = "permissions";
        private string _data = "";

        public AuthJson(IList<int> list, AuthJsonType authJsonType = AuthJsonType.Permissions)
        {
            // The list is serialized on its own, so data is a string that holds JSON. For example,
            // the list 1, 2 gives {"type":"permissions","data":"[1,2]"} when the whole object is
            // serialized.
            Data = JsonConvert.SerializeObject(list);
            // Any value other than Permissions produces "query".
            if (authJsonType == AuthJsonType.Permissions)
            {
                Type = "permissions";
            }else
            {
                Type = "query";
            }
        }
        [JsonProperty("type")]
        [System.Reflection.Obfuscation(Exclude = false)]
        public string Type
        {
            get
            {
                return _type;
            }
            set
            {
                _type = value;
            }
        }
        [JsonProperty("data")]
        [System.Reflection.Obfuscation(Exclude = false)]
        public string Data
        {
            get
            {
                return _data;
            }
            set
            {
                _data = value;
            }
        }
    }
}
