// Stand-in for the Facebook SDK, a sign-in service: nothing reaches Facebook. Login signs in
// the profile its settings name (ProfileId and ProfileFirstName, from FB_PROFILE_ID and
// FB_PROFILE_NAME), and API answers that profile's name and picture as JSON; the picture
// is the blank placeholder profile.png beside the program.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

public class FBResult
{
    public FBResult(string text, string error)
    {
        Text = text;
        Error = error;
    }

    public string Text { get; private set; }
    public string Error { get; private set; }
}

public static class FB
{
    public static string ProfileId = Environment.GetEnvironmentVariable("FB_PROFILE_ID") ?? "100001";
    public static string ProfileFirstName = Environment.GetEnvironmentVariable("FB_PROFILE_NAME") ?? "Alex";

    public static bool IsInitialized { get; private set; }
    public static bool IsLoggedIn { get; private set; }
    public static string AppId { get; private set; }
    public static string UserId { get { return IsLoggedIn ? ProfileId : string.Empty; } }

    /// <summary>
    /// Ignores every option except appId, and calls onInitComplete before returning.
    /// </summary>
    public static void Init(Action onInitComplete, string appId, bool cookie, bool logging, bool status, bool xfbml, bool frictionlessRequests, Action<bool> onHideUnity, string authResponse)
    {
        AppId = appId;
        IsInitialized = true;
        IsLoggedIn = false;
        if (onInitComplete != null)
        {
            onInitComplete();
        }
    }

    /// <summary>
    /// No dialog is shown: whenever Init has run and ProfileId is not empty, this signs in that
    /// profile, ignores scope and calls back before returning.
    /// </summary>
    public static void Login(string scope, Action<FBResult> callback)
    {
        IsLoggedIn = IsInitialized && !string.IsNullOrEmpty(ProfileId);
        callback(IsLoggedIn ? new FBResult("{\"user_id\":\"" + ProfileId + "\"}", null) : new FBResult(null, "Login cancelled"));
    }

    public static void API(string query, Facebook.HttpMethod method, Action<FBResult> callback)
    {
        // The method argument is ignored, and only queries starting with me?fields= or me/picture
        // get an answer; any other Graph query gets an error. The fields asked for are ignored
        // too: id and first_name always come back.
        if (!IsLoggedIn)
        {
            callback(new FBResult(null, "Not logged in"));
        }
        else if (query.StartsWith("me?fields="))
        {
            Dictionary<string, object> me = new Dictionary<string, object>();
            me["id"] = ProfileId;
            me["first_name"] = ProfileFirstName;
            callback(new FBResult(JsonSerializer.Serialize(me), null));
        }
        else if (query.StartsWith("me/picture"))
        {
            string picture = new Uri(Path.Combine(AppContext.BaseDirectory, "Facebook", "profile.png")).AbsoluteUri;
            callback(new FBResult("{\"data\":{\"url\":" + JsonSerializer.Serialize(picture) + "}}", null));
        }
        else
        {
            callback(new FBResult(null, "Unsupported query " + query));
        }
    }
}

namespace Facebook
{
    public enum HttpMethod
    {
        GET,
        POST,
        DELETE
    }
}

namespace Facebook.MiniJSON
{
    // Parses with System.Text.Json into Dictionary<string, object>, List<object>, string,
    // long, double, bool and null.
    public static class Json
    {
        public static object Deserialize(string json)
        {
            // Throws on null or malformed text, where MiniJSON returns null.
            using (JsonDocument document = JsonDocument.Parse(json))
            {
                return Convert(document.RootElement);
            }
        }

        static object Convert(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.Object:
                    Dictionary<string, object> dict = new Dictionary<string, object>();
                    foreach (JsonProperty property in element.EnumerateObject())
                    {
                        dict[property.Name] = Convert(property.Value);
                    }
                    return dict;
                case JsonValueKind.Array:
                    List<object> list = new List<object>();
                    foreach (JsonElement item in element.EnumerateArray())
                    {
                        list.Add(Convert(item));
                    }
                    return list;
                case JsonValueKind.String:
                    return element.GetString();
                case JsonValueKind.Number:
                    long whole;
                    return element.TryGetInt64(out whole) ? (object)whole : element.GetDouble();
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                default:
                    return null;
            }
        }
    }
}
