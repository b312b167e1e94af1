// Stand-in for the Facebook SDK for Unity (Facebook.Unity). It signs in the one local player of its
// data file, player.json ({"id", "name", "friends": [{"id", "name"}]}): the run folder's
// Facebook/player.json where there is one, else the shipped Facebook/player.json beside the
// program; a file without a player's id fails the sign-in. What the game asks of Facebook (a share,
// an invite, a page's like) is written as a line each, as a debug build's log would; nothing is
// sent. Answers come at once, on the calling thread.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace Facebook.Unity
{
    public delegate void FacebookDelegate<T>(T result);

    public enum HttpMethod
    {
        GET,
        POST,
        DELETE,
    }

    public class AccessToken
    {
        public string UserId { get; internal set; }

        public static AccessToken CurrentAccessToken { get; internal set; }
    }

    /// <summary>The answer to a request: an error text, or what was asked for.</summary>
    public class FacebookResult
    {
        public string Error { get; internal set; }
        public AccessToken AccessToken { get; internal set; }
        public IDictionary<string, object> ResultDictionary { get; internal set; } = new Dictionary<string, object>();
    }

    public static class FB
    {
        private static JsonElement s_player;

        public static bool IsLoggedIn
        {
            get { return AccessToken.CurrentAccessToken != null; }
        }

        /// <summary>Signs in the data file's player; without one the answer is an error.</summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<FacebookResult> callback)
        {
            var result = new FacebookResult();
            string file = Path.Combine(UnityEngine.Application.persistentDataPath, "Facebook", "player.json");
            if (!File.Exists(file))
                file = Path.Combine(AppContext.BaseDirectory, "Facebook", "player.json");
            using (JsonDocument doc = JsonDocument.Parse(File.Exists(file) ? File.ReadAllText(file) : "{}"))
                s_player = doc.RootElement.Clone();
            if (s_player.TryGetProperty("id", out JsonElement id) && id.GetString() != string.Empty)
                result.AccessToken = AccessToken.CurrentAccessToken = new AccessToken { UserId = id.GetString() };
            else
                result.Error = "No Facebook account on this device";
            callback(result);
        }

        public static void LogOut()
        {
            AccessToken.CurrentAccessToken = null;
        }

        /// <summary>
        /// The signed-in player's "me" (its name) and "me/friends" (their ids and names); any other
        /// request is written out.
        /// </summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<FacebookResult> callback, IDictionary<string, string> formData = null)
        {
            var result = new FacebookResult();
            if (!IsLoggedIn)
                result.Error = "Not signed in";
            else if (query == "me")
                result.ResultDictionary["name"] = s_player.GetProperty("name").GetString();
            else if (query == "me/friends")
            {
                var friends = new List<object>();
                if (s_player.TryGetProperty("friends", out JsonElement list))
                    foreach (JsonElement friend in list.EnumerateArray())
                        friends.Add(new Dictionary<string, object> { { "id", friend.GetProperty("id").GetString() }, { "name", friend.GetProperty("name").GetString() } });
                result.ResultDictionary["data"] = friends;
            }
            else
                Console.WriteLine("Facebook: " + method + " " + query + (formData == null ? "" : " " + string.Join(" ", formData)));
            callback?.Invoke(result);
        }

        public static void ShareLink(Uri contentURL, string contentTitle, string contentDescription, Uri photoURL, FacebookDelegate<FacebookResult> callback = null)
        {
            Console.WriteLine("Facebook: share " + contentURL + " \"" + contentTitle + "\" \"" + contentDescription + "\" " + photoURL);
            callback?.Invoke(new FacebookResult());
        }

        public static void AppRequest(string message, string title, FacebookDelegate<FacebookResult> callback = null)
        {
            Console.WriteLine("Facebook: app request \"" + title + "\" \"" + message + "\"");
            callback?.Invoke(new FacebookResult());
        }
    }
}
