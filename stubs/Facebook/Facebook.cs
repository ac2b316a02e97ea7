// Stand-in for Facebook.Unity (sign-in). TODO.
using System;
using System.Collections.Generic;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result);

    public interface ILoginResult
    {
    }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; }
        public IEnumerable<string> Permissions { get; }
        public string TokenString { get; }
        public string UserId { get; }
    }

    public static class FB
    {
        public static bool IsInitialized { get; }
        public static bool IsLoggedIn { get; }
        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null) => throw new NotImplementedException();
        public static void ActivateApp() => throw new NotImplementedException();
        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null) => throw new NotImplementedException();
        public static void LogOut() => throw new NotImplementedException();
    }
}
