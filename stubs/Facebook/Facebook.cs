// Stand-in for Facebook.Unity (sign-in): FB.Init calls back initialized, and a log-in logs in this
// machine's user (Environment.UserName) with a token that Firebase.Auth's stand-in can check.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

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
        internal AccessToken(string tokenString, string userId, IEnumerable<string> permissions)
        {
            TokenString = tokenString;
            UserId = userId;
            Permissions = permissions;
        }

        public static AccessToken CurrentAccessToken { get; internal set; }
        public IEnumerable<string> Permissions { get; }
        public string TokenString { get; }
        public string UserId { get; }
    }

    public static class FB
    {
        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn { get; private set; }

        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null)
        {
            IsInitialized = true;
            onInitComplete?.Invoke();
        }

        public static void ActivateApp()
        {
            Debug.Log("Facebook: ActivateApp");
        }

        /// <summary>
        /// Logs in this machine's user with the asked permissions, then calls back.
        /// </summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            string userId = Environment.UserName;
            AccessToken.CurrentAccessToken = new AccessToken(FacebookTokens.Issue(userId), userId, (permissions ?? Enumerable.Empty<string>()).ToList());
            IsLoggedIn = true;
            Debug.Log("Facebook: logged in as " + userId);
            callback?.Invoke(new LoginResult());
        }

        public static void LogOut()
        {
            AccessToken.CurrentAccessToken = null;
            IsLoggedIn = false;
        }

        sealed class LoginResult : ILoginResult
        {
        }
    }

    /// <summary>
    /// The stand-in's access tokens name their user: "EAA" and the user id in base64url, so that a
    /// token stored by the game still names its user at the next run.
    /// </summary>
    internal static class FacebookTokens
    {
        internal static string Issue(string userId)
        {
            return "EAA" + Convert.ToBase64String(Encoding.UTF8.GetBytes(userId)).TrimEnd('=').Replace('+', '-').Replace('/', '_');
        }

        /// <summary>
        /// The user id that a token names, or null if it is not one of these tokens.
        /// </summary>
        internal static string UserOf(string token)
        {
            if (token == null || !token.StartsWith("EAA")) return null;
            string user = token.Substring(3).Replace('-', '+').Replace('_', '/');
            try
            {
                return Encoding.UTF8.GetString(Convert.FromBase64String(user.PadRight((user.Length + 3) / 4 * 4, '=')));
            }
            catch (FormatException)
            {
                return null;
            }
        }
    }
}
