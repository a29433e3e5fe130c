// The host's part: reads the phone's JSON answers into the models and prints what they compute.
using System;
using System.IO;
using System.Linq;
using ICareFone.ViewModel.ViewModels.Apps.TransferPhone.JsonData;
using Newtonsoft.Json;

// Any other argument count prints usage and exits with 2. A third argument is read only by the
// auth form.
if (args.Length != 3 && args.Length != 2)
{
    Console.Error.WriteLine("usage: KIND FILE.json | auth permissions|query 1,2,3");
    return 2;
}
try
{
    if (args[0] == "auth")
    {
        // Any word other than "query" selects Permissions. The list is split on commas and each
        // piece is parsed, so "1,2,3" gives [1, 2, 3]. A piece that is not a number throws
        // FormatException, which the catch turns into exit code 1.
        var type = args[1] == "query" ? AuthJsonType.Query : AuthJsonType.Permissions;
        Console.WriteLine(JsonConvert.SerializeObject(new AuthJson(args[2].Split(',').Select(int.Parse).ToList(), type)));
        return 0;
    }
    string json = File.ReadAllText(args[1]);
    switch (args[0])
    {
        case "photo": Console.WriteLine($"TotalSize: {Load<PhotoInfo>(json).TotalSize}"); break;
        case "video": Console.WriteLine($"TotalSize: {Load<VideoInfo>(json).TotalSize}"); break;
        case "audio": Console.WriteLine($"TotalSize: {Load<AudioInfo>(json).TotalSize}"); break;
        case "contacts": Load<ContactInfo>(json); break;
        case "calendar": Load<CalendarInfo>(json); break;
        case "androidcalendar": Load<AndroidCalendarInfo>(json); break;
        case "messages": Load<MessageInfo>(json); break;
        case "smsfile":
            var info = JsonConvert.DeserializeObject<SMS_JsonMessageInfo>(json);
            Console.WriteLine($"sms_session_size: {info.sms_session_size}");
            // A missing sms_file_path array is treated as empty, so the loop runs zero times.
            foreach (string path in info.sms_file_path ?? new string[0])
            {
                // Each listed path is resolved against the index file's folder, not the working
                // directory. For data/index.json and chats/a.json, the file read is
                // data/chats/a.json.
                string full = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(args[1])), path);
                var content = JsonConvert.DeserializeObject<SMS_JsonFileContent>(File.ReadAllText(full));
                var sessions = content.chat_sessions ?? new Chat_Sessions[0];
                // Both the messages and content arrays count toward each session, with a missing
                // array counting as 0. Two sessions with 3+0 and 1+2 give 6.
                int messages = sessions.Sum(s => (s.messages?.Length ?? 0) + (s.content?.Length ?? 0));
                Console.WriteLine($"{path}: {sessions.Length} sessions, {messages} messages");
            }
            break;
        case "authresult": Console.WriteLine($"IsAuthed: {JsonConvert.DeserializeObject<AuthResult>(json).IsAuthed}"); break;
        default: Console.Error.WriteLine($"error: unknown kind {args[0]}"); return 2;
    }
    return 0;
}
catch (Exception e)
{
    // Failures while reading or parsing end here with exit code 1, which keeps them apart from
    // usage errors and unknown kinds, which exit with 2.
    Console.Error.WriteLine($"error: {e.Message}");
    return 1;
}

static T Load<T>(string json) where T : IReturnDataInfo
{
    T model = JsonConvert.DeserializeObject<T>(json);
    // The raw text reaches SetJsonData after deserialization and before TotalCount is read. The
    // photo, video and audio cases read TotalSize only after Load returns, so after this step too.
    model.SetJsonData(json);
    Console.WriteLine($"TotalCount: {model.TotalCount}");
    return model;
}
