// Stand-in for the Facebook SDK sign-in (a sign-in service, not rebuilt). FB.Init reports itself
// initialized; LogInWithReadPermissions signs in the local user (LocalUserId/LocalUserName, set by
// the host) with a token made for this run; FB.API("/me") answers that user's id and name.
using System;
using System.Collections.Generic;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result) where T : IResult;
    public enum HttpMethod { GET, POST, DELETE }

    public interface IResult
    {
        string Error { get; }
        IDictionary<string, object> ResultDictionary { get; }
    }
    public interface ILoginResult : IResult { AccessToken AccessToken { get; } }
    public interface IGraphResult : IResult { }

    class Result : ILoginResult, IGraphResult
    {
        public string Error { get; set; }
        public IDictionary<string, object> ResultDictionary { get; set; } = new Dictionary<string, object>();
        public AccessToken AccessToken { get; set; }
    }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }
        public string TokenString { get; internal set; }
        public string UserId { get; internal set; }
    }

    public static class FB
    {
        public static string LocalUserId = "100001";
        public static string LocalUserName = "Local User";
        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

        public static void Init(InitDelegate onInit, HideUnityDelegate onHide) { IsInitialized = true; onInit?.Invoke(); }
        public static void ActivateApp() { }

        /// <summary>Token "fb.ID.NONCE": the server stand-in takes the account's Facebook id from it.</summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            AccessToken.CurrentAccessToken = new AccessToken { UserId = LocalUserId, TokenString = "fb." + LocalUserId + "." + Guid.NewGuid().ToString("N") };
            callback(new Result { AccessToken = AccessToken.CurrentAccessToken });
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback, IDictionary<string, string> formData)
        {
            Result r = new Result();
            if (query == "/me" && IsLoggedIn) { r.ResultDictionary["id"] = AccessToken.CurrentAccessToken.UserId; r.ResultDictionary["name"] = LocalUserName; }
            else r.Error = "not signed in";
            callback(r);
        }
    }
}
