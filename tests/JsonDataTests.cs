/*
 * Checks that the JSON models behind phone transfer read their lists, count entries and sum media
 * sizes, and that AuthJson and AuthResult carry permission codes and outcomes. Most tests go
 * through Load, which deserializes with Newtonsoft.Json, hands the raw text to SetJsonData and
 * checks that JsonData returns it unchanged. The SMS file models are deserialized directly,
 * without SetJsonData.
 */
using System;
using System.Collections.Generic;
using ICareFone.ViewModel.ViewModels.Apps.TransferPhone.JsonData;
using Newtonsoft.Json;
using Xunit;

public class JsonDataTests
{
    /// <summary>
    /// Every IReturnDataInfo model built here passes the round-trip check on JsonData before any
    /// test looks at its counts.
    /// </summary>
    static T Load<T>(string json) where T : IReturnDataInfo
    {
        T model = JsonConvert.DeserializeObject<T>(json);
        model.SetJsonData(json);
        Assert.Equal(json, model.JsonData);
        return model;
    }

    [Fact]
    public void MediaListsCountAndSumTheirSizes()
    {
        // Sizes arrive as JSON strings, so TotalSize has to parse them: "100" plus "250" gives
        // 350. An entry with no path still counts toward TotalCount.
        var photo = Load<PhotoInfo>("{\"pic\":[{\"size\":\"100\",\"path\":\"a.jpg\"},{\"size\":\"250\"}]}");
        Assert.Equal(2, photo.TotalCount);
        Assert.Equal(350, photo.TotalSize);
        Assert.Equal("a.jpg", photo.pic[0].path);
        var video = Load<VideoInfo>("{\"video\":[{\"size\":\"7\"}]}");
        // The tuple compares count and size in one assert, with 7L matching TotalSize's long type.
        Assert.Equal((1, 7L), (video.TotalCount, video.TotalSize));
        var audio = Load<AudioInfo>("{\"audio\":[{\"size\":\"3\"},{\"size\":\"4\"}]}");
        Assert.Equal((2, 7L), (audio.TotalCount, audio.TotalSize));
    }

    [Fact]
    public void MediaSizeThatIsNotANumberThrows()
    {
        // Parsing happens when TotalSize is read, not during deserialization. Text that is not a
        // number, including an empty string, throws FormatException.
        Assert.Throws<FormatException>(() => Load<PhotoInfo>("{\"pic\":[{\"size\":\"big\"}]}").TotalSize);
        Assert.Throws<FormatException>(() => Load<VideoInfo>("{\"video\":[{\"size\":\"\"}]}").TotalSize);
        // An entry with no size key leaves the size null, which surfaces as ArgumentNullException
        // instead of FormatException.
        Assert.Throws<ArgumentNullException>(() => Load<AudioInfo>("{\"audio\":[{}]}").TotalSize);
    }

    [Fact]
    public void ContactsKeepTheirEntries()
    {
        // The second contact is an empty object. It still counts, and its missing nested objects
        // stay null.
        var info = Load<ContactInfo>("{\"contactsInfo\":[{\"name\":\"Ann\",\"phoneNumber\":[{\"label\":\"mobile\",\"value\":\"123\"}],"
            + "\"extraNameInfo\":{\"label\":\"nick\",\"value\":\"A\"},\"extraAddressInfo\":[{\"label\":\"home\",\"value\":\"x\"}]},{}]}");
        Assert.Equal(2, info.TotalCount);
        ContactsInfo ann = info.contactsInfo[0];
        Assert.Equal("123", ann.phoneNumber[0].value);
        Assert.Equal("A", ann.extraNameInfo.value);
        Assert.Equal("home", ann.extraAddressInfo[0].label);
        Assert.Null(info.contactsInfo[1].extraNameInfo);
    }

    [Fact]
    public void CalendarsCountTheirEntries()
    {
        var calendar = Load<CalendarInfo>("{\"calendar\":[{\"mainInfo\":{\"title\":\"Trip\",\"color\":[\"#fff\"]}}]}");
        Assert.Equal(1, calendar.TotalCount);
        Assert.Equal("Trip", calendar.calendar[0].mainInfo.title);
        // AndroidCalendarInfo also reads the "calendar" key, but its entries carry repeatRemind,
        // whose bysetpos is a number and not text.
        var android = Load<AndroidCalendarInfo>("{\"calendar\":[{\"mainInfo\":{\"title\":\"Gym\"},\"repeatRemind\":{\"repeatFrequency\":\"weekly\",\"bysetpos\":2}},{}]}");
        Assert.Equal(2, android.TotalCount);
        Assert.Equal("Gym", android.calendar[0].mainInfo.title);
        Assert.Equal(2, android.calendar[0].repeatRemind.bysetpos);
    }

    [Fact]
    public void MessagesCountConversations()
    {
        Assert.Equal(2, Load<MessageInfo>("{\"SMS_content\":[{\"chat_id\":1,\"content\":[{\"text\":\"hi\",\"date\":5}]},{\"chat_id\":2}]}").TotalCount);
        // An explicit null list counts zero, just as an absent key does.
        Assert.Equal(0, Load<MessageInfo>("{\"SMS_content\":null}").TotalCount);
    }

    [Fact]
    public void AbsentListsCountZero()
    {
        // With no "pic" list, TotalSize is 0 and does not throw.
        Assert.Equal(0, Load<PhotoInfo>("{}").TotalSize);
        Assert.Equal(0, Load<ContactInfo>("{}").TotalCount);
        Assert.Equal(0, Load<CalendarInfo>("{}").TotalCount);
        Assert.Equal(0, Load<AndroidCalendarInfo>("{}").TotalCount);
        Assert.Equal(0, Load<MessageInfo>("{}").TotalCount);
    }

    [Fact]
    public void MessageFilesHoldSessionsAndMessages()
    {
        // sms_file_path lists session files, and each file holds chat_sessions with their messages
        // and media_info.
        var info = JsonConvert.DeserializeObject<SMS_JsonMessageInfo>("{\"sms_file_path\":[\"s1.json\"],\"sms_session_size\":1}");
        Assert.Equal(new[] { "s1.json" }, info.sms_file_path);
        var file = JsonConvert.DeserializeObject<SMS_JsonFileContent>(
            "{\"chat_sessions\":[{\"chat_id\":1,\"messages\":[{\"ROWID\":1,\"date\":1,\"media_info\":[{\"filename\":\"a.jpg\",\"total_bytes\":9}]}]}]}");
        Assert.Equal(9, file.chat_sessions[0].messages[0].media_info[0].total_bytes);
        // A session written with "messages" leaves the "content" list null.
        Assert.Null(file.chat_sessions[0].content);
    }

    [Fact]
    public void AuthJsonCarriesTypeAndCodesAsText()
    {
        // With no type given, AuthJson uses "permissions". The code list is written as a JSON
        // string holding the array text, not as a nested array.
        Assert.Equal("{\"type\":\"permissions\",\"data\":\"[1,2]\"}", JsonConvert.SerializeObject(new AuthJson(new List<int> { 1, 2 })));
        Assert.Equal("{\"type\":\"query\",\"data\":\"[3]\"}", JsonConvert.SerializeObject(new AuthJson(new List<int> { 3 }, AuthJsonType.Query)));
    }

    [Fact]
    public void AuthResultIsAuthedOnlyWithoutFailures()
    {
        // IsAuthed depends on fail being zero. Two successes with one failure still give false.
        Assert.True(JsonConvert.DeserializeObject<AuthResult>("{\"succeed\":2,\"fail\":0}").IsAuthed);
        Assert.False(JsonConvert.DeserializeObject<AuthResult>("{\"succeed\":2,\"fail\":1}").IsAuthed);
    }
}
