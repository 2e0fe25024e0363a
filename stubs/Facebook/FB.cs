// Stand-in for the Facebook SDK for Unity (Facebook.Unity: FB, AccessToken, result interfaces, delegates).
// No Facebook app or server here: Init succeeds at once, login succeeds as a local user with an access
// token (kept for the rest of the run), Graph API calls answer with an error. Only the members the game's scripts call.
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod { GET, POST, DELETE }

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
        string RawResult { get; }
        IDictionary<string, object> ResultDictionary { get; }
    }
    public interface ILoginResult : IResult { AccessToken AccessToken { get; } }
    public interface IGraphResult : IResult { }

    public class AccessToken
    {
        /// <summary>The token of the logged-in user; null while nobody is logged in.</summary>
        public static AccessToken CurrentAccessToken { get; set; }
        public string UserId { get; set; }
        public string TokenString { get; set; }
    }

    class Result : ILoginResult, IGraphResult
    {
        public string Error { get; set; }
        public bool Cancelled { get; set; }
        public string RawResult { get; set; }
        public IDictionary<string, object> ResultDictionary { get; set; } = new Dictionary<string, object>();
        public AccessToken AccessToken { get; set; }
        public override string ToString() => "Facebook result: " + (Cancelled ? "cancelled" : Error ?? "logged in as " + AccessToken?.UserId);
    }

    public static class FB
    {
        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn => AccessToken.CurrentAccessToken != null;

        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            Debug.Log("FB.Init (stand-in)");
            IsInitialized = true;
            onInitComplete?.Invoke();
        }

        public static void ActivateApp() => Debug.Log("FB.ActivateApp (stand-in)");

        /// <summary>No Facebook here: the login succeeds as a local user.</summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            AccessToken.CurrentAccessToken ??= new AccessToken { UserId = "local", TokenString = "local-token" };
            Debug.Log("FB.LogInWithReadPermissions (stand-in): logged in as " + AccessToken.CurrentAccessToken.UserId);
            callback?.Invoke(new Result { AccessToken = AccessToken.CurrentAccessToken, RawResult = "{\"user_id\":\"" + AccessToken.CurrentAccessToken.UserId + "\"}" });
        }

        public static void LogOut() => Debug.Log("FB.LogOut (stand-in)");

        /// <summary>Graph API: there is no server, so the call answers with an error.</summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
        {
            Debug.Log("FB.API (stand-in) " + method + " " + query + ": no server");
            callback?.Invoke(new Result { Error = "No Facebook server", RawResult = "{\"error\":{\"message\":\"No Facebook server\"}}" });
        }
    }
}
