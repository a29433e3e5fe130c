/*
 * Shapes for one contact record and its label/value sub-entries, wrapped in ContactInfo with the
 * raw JSON text and a contact count. Most sub-entry types share the same label and value pair.
 * Only some lists start initialized, so email, address and url stay null when the JSON omits them.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace ICareFone.ViewModel.ViewModels.Apps.TransferPhone.JsonData
{
    public class Address
    {
        public string label { get; set; }
        public string value { get; set; }
    }
    public class ContactsInfo
    {
        public string name { get; set; }
        /// <summary>
        /// By default Json.NET reuses a pre-created list and adds items into it. Because the list
        /// starts empty, it ends up holding exactly the JSON entries.
        /// </summary>
        public List<PhoneNumber> phoneNumber { get; set; } = new List<PhoneNumber>();
        public string note { get; set; }
        public string organization { get; set; }
        public string photo { get; set; }
        public string department { get; set; }
        public string job { get; set; }
        /// <summary>
        /// This is a single label/value object, not a list.
        /// </summary>
        public ExtraNameInfo extraNameInfo { get; set; }
        public List<Email> email { get; set; }
        public List<Address> address { get; set; }
        public List<string> url { get; set; }
        public List<ExtraAddressInfo> extraAddressInfo { get; set; } = new List<ExtraAddressInfo>();
        public List<ExtraUrlInfo> extraUrlInfo { get; set; } = new List<ExtraUrlInfo>();
        /// <summary>
        /// These are public fields rather than properties. Json.NET still reads and writes public
        /// fields by default, so they round-trip like the properties do.
        /// </summary>
        public List<labelvalueItem> daily = new List<labelvalueItem>();//纪念日
        public List<labelvalueItem> relativeName = new List<labelvalueItem>();//亲友称呼
        public List<labelvalueItem> socialAccount = new List<labelvalueItem>();//即时通讯
        public List<labelvalueItem> group = new List<labelvalueItem>();
        public string id { get; set; }

    }
    public class Email
    {
        public string label { get; set; }
        public string value { get; set; }
    }
    public class labelvalueItem
    {
        public string label { get; set; }
        public string value { get; set; }
    }
    public class ExtraUrlInfo
    {
        public string label { get; set; }
        public string value { get; set; }
    }
    public class ExtraNameInfo
    {
        public string label { get; set; }
        public string value { get; set; }
    }
    public class ExtraAddressInfo
    {
        public string label { get; set; }
        public string value { get; set; }
    }
    public class PhoneNumber
    {
        public string label { get; set; }
        public string value { get; set; }
    }
    public class ContactInfo: IReturnDataInfo
    {
        public List<ContactsInfo> contactsInfo { get; set; } = new List<ContactsInfo>();
        [JsonIgnore]
        public string JsonData { get; private set; }
        [JsonIgnore]
        public int TotalCount
        {
            get
            {
                return contactsInfo.Count;
            }
        }
        public void SetJsonData(string jsonData)
        {
            JsonData = jsonData;
        }
    }

    /// <summary>
    /// Inside this namespace this class hides System.Type, because types in the enclosing namespace
    /// take precedence over those brought in by using System.
    /// </summary>
    public class Type
    {
        public string label { get; set; }
        public string value { get; set; }
    }
}
