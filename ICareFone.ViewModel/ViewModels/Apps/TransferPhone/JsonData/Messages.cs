/*
 * Describes message data in two forms. MessageInfo wraps a list of conversations with flat content
 * entries. The SMS_Json classes describe a manifest of file paths and files holding chat sessions,
 * each with members, messages and media attachments. Only MessageInfo implements IReturnDataInfo,
 * keeping the raw text and a conversation count; the session-file classes are plain data.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace ICareFone.ViewModel.ViewModels.Apps.TransferPhone.JsonData
{
    public class SMSContent
    {
        public List<Content> content { get; set; }
        public int chat_id { get; set; }
        public string chat_identifier { get; set; }
        public string display_name { get; set; }
        public int is_deleted { get; set; }
    }
    public class Content
    {
        public string attributedBody { get; set; }
        public string belong_number { get; set; }
        /// <summary>
        /// Because these are typed object, Json.NET keeps whatever token arrives, number or string,
        /// instead of forcing one type as Message.date does with long.
        /// </summary>
        public object date { get; set; }
        public object date_read { get; set; }
        public string guid { get; set; }
        public int has_dd_results { get; set; }
        public int is_deleted { get; set; }
        public int is_from_me { get; set; }
        public string send_date { get; set; }
        public int send_status { get; set; }
        public string text { get; set; }
    }

    public class MessageInfo : IReturnDataInfo
    {
        public List<SMSContent> SMS_content { get; set; } = new List<SMSContent>();
        [JsonIgnore]
        public string JsonData { get; private set; }
        public void SetJsonData(string jsonData)
        {
            JsonData = jsonData;
        }
        [JsonIgnore]
        public int TotalCount {
            get
            {
                // The null check covers JSON that sets SMS_content to null, which replaces the
                // initial empty list; such input counts as 0. Each conversation counts once,
                // however many content entries it has.
                return SMS_content == null? 0: SMS_content.Count;
            }
        }
    }

    /// <summary>
    /// Lists message file paths alongside a session count. The count is separate data and is not
    /// derived from the array length.
    /// </summary>
    public class SMS_JsonMessageInfo
    {
        public string[] sms_file_path { get; set; }
        public int sms_session_size { get; set; }
    }

    public class SMS_JsonFileContent
    {
        public Chat_Sessions[] chat_sessions { get; set; }
    }

    public class Chat_Sessions
    {
        public int chat_id { get; set; }
        public string chat_identifier { get; set; }
        public string display_name { get; set; }
        public int is_deleted { get; set; }
        /// <summary>
        /// Arrays, unlike the initialized lists above, stay null when the JSON omits them.
        /// </summary>
        public Member[] members { get; set; }
        public Message[] messages { get; set; }
        public int is_group { get; set; }
        public string room_name { get; set; }
        /// <summary>
        /// This uses the same element type as messages, so either key deserializes into Message
        /// entries.
        /// </summary>
        public Message[] content { get; set; }
    }

    public class Member
    {
        public string first { get; set; }
        public int handle_id { get; set; }
        public string phone_number { get; set; }
        public string service { get; set; }
        public string last { get; set; }

        public string image_path { get; set; }
        public string thumb_path { get; set; }
    }

    public class Message
    {
        public int ROWID { get; set; }
        public string attributedBody { get; set; }
        public long date { get; set; }
        public long date_read { get; set; }
        public string guid { get; set; }
        public int handle_id { get; set; }
        public int is_deleted { get; set; }
        public int is_from_me { get; set; }

        public string send_date { get; set; }

        public int send_status { get; set; }
        public string service { get; set; }
        public string text { get; set; }
        /// <summary>
        /// A message may carry several attachments; this stays null when the JSON has none.
        /// </summary>
        public Media_Info[] media_info { get; set; }
        public string subject { get; set; }
        public string belong_number { get; set; }
        public string sender_name { get; set; }

        public string tag { get; set; }
    }

    public class Media_Info
    {
        public string attach_guid { get; set; }
        /// <summary>
        /// Dates, sizes and flags here are int, so a JSON value beyond the int range fails to
        /// deserialize.
        /// </summary>
        public int created_date { get; set; }
        public string filename { get; set; }
        public int hide_attachment { get; set; }
        public int is_deleted { get; set; }
        public int is_outgoing { get; set; }
        public int is_sticker { get; set; }
        public string media_backup_path { get; set; }
        public string media_path { get; set; }
        public string mime_type { get; set; }
        public int start_date { get; set; }
        public int total_bytes { get; set; }
        public string transfer_name { get; set; }
        public int transfer_state { get; set; }
        public int type { get; set; }
        public string uti { get; set; }
        public string user_info { get; set; }
        public string attribution_info { get; set; }
        public string sticker_user_info { get; set; }
    }
}
