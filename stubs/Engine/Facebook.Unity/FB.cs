// Stand-in for the Facebook SDK for Unity (Facebook.Unity), a sign-in service that is not rebuilt. Not logged in until a
// login is asked for; a login answers with a token only where the stand-in was given one (FB.StandIn.GrantLogin, from a
// test, or GAME_FB_TOKEN), else as cancelled. API answers from the profile the stand-in holds.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result) where T : IResult;
    public enum HttpMethod { GET = 0, POST = 1, DELETE = 2 }

    public interface IResult
    {
        string Error { get; }
        string RawResult { get; }
        bool Cancelled { get; }
        IDictionary<string, object> ResultDictionary { get; }
    }
    public interface ILoginResult : IResult { AccessToken AccessToken { get; } }
    public interface IGraphResult : IResult { IList<object> ResultList { get; } }

    public class AccessToken
    {
        public AccessToken(string tokenString, string userId, IEnumerable<string> permissions)
        {
            TokenString = tokenString;
            UserId = userId;
            Permissions = permissions.ToList();
        }
        public string TokenString { get; private set; }
        public string UserId { get; private set; }
        public IEnumerable<string> Permissions { get; private set; }
        public static AccessToken CurrentAccessToken { get; internal set; }
    }

    class Result : ILoginResult, IGraphResult
    {
        public string Error { get; set; }
        public string RawResult { get; set; }
        public bool Cancelled { get; set; }
        public IDictionary<string, object> ResultDictionary { get; set; } = new Dictionary<string, object>();
        public IList<object> ResultList { get; set; } = new List<object>();
        public AccessToken AccessToken { get; set; }
        public override string ToString() => RawResult ?? Error ?? (Cancelled ? "cancelled" : "");
    }

    public static class FB
    {
        public static string AppId { get; private set; } = Environment.GetEnvironmentVariable("GAME_FB_APP_ID");
        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn => AccessToken.CurrentAccessToken != null;

        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            // The SDK's Init finishes asynchronously; this stub marks itself initialized and calls
            // back at once, ignoring onHideUnity and authResponse.
            IsInitialized = true;
            onInitComplete?.Invoke();
        }

        /// <summary>
        /// The SDK logs an app activation event here; this stub does nothing.
        /// </summary>
        public static void ActivateApp() { }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            var result = new Result();
            if (StandIn.Token == null) result.Cancelled = true;
            else
            {
                var granted = (permissions ?? new string[0]).Where(p => StandIn.Permissions.Contains(p));
                AccessToken.CurrentAccessToken = new AccessToken(StandIn.Token, StandIn.Profile.TryGetValue("id", out var id) ? id.ToString() : "0", granted);
                result.AccessToken = AccessToken.CurrentAccessToken;
                result.RawResult = "{\"access_token\":\"" + StandIn.Token + "\"}";
            }
            callback?.Invoke(result);
        }

        public static void LogOut() { AccessToken.CurrentAccessToken = null; }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
        {
            var result = new Result();
            if (!IsLoggedIn) result.Error = "Not logged in";
            else if (query.StartsWith("/me") || query.StartsWith("me"))
            {
                // Graph answers /me with the requested fields only, by default id and name; this
                // stub returns its whole profile for any /me query and ignores method and
                // formData.
                result.ResultDictionary = new Dictionary<string, object>(StandIn.Profile);
                result.RawResult = string.Join(",", StandIn.Profile.Select(p => p.Key + "=" + p.Value));
            }
            else
            {
                result.ResultDictionary = new Dictionary<string, object> { { "data", new List<object>() } };
                result.RawResult = "{\"data\":[]}";
            }
            callback?.Invoke(result);
        }

        /// <summary>What the stand-in answers with (not a Facebook API).</summary>
        public static class StandIn
        {
            public static string Token { get; private set; } = Environment.GetEnvironmentVariable("GAME_FB_TOKEN");
            public static List<string> Permissions { get; } = new List<string> { "public_profile", "email", "user_friends", "user_birthday" };
            public static Dictionary<string, object> Profile { get; } = new Dictionary<string, object>
            {
                { "id", "1" }, { "name", "Test Parent" }, { "first_name", "Test" },
                { "picture", new Dictionary<string, object> { { "data", new Dictionary<string, object> { { "url", "https://graph.facebook.example/1/picture" } } } } },
            };

            /// <summary>The next logins answer with this token (a test's own call).</summary>
            public static void GrantLogin(string token) { Token = token; }
            public static void Reset() { Token = null; AccessToken.CurrentAccessToken = null; IsInitialized = false; }
        }
    }
}
