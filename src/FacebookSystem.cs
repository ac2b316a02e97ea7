using UnityEngine;

using Facebook.Unity;
using Proyecto26;
using System.Collections.Generic;

public class FacebookSystem
{
    // Static data members; global facebook data.
    public static SystemStatus Status { get; private set; }
    public static string TokenString { get; private set; }

    // Static system constructor, evaluated by Unity on script load.
    static FacebookSystem()
    {
        Status = new SystemStatus();
        TokenString = string.Empty;
    }

    /// <summary>
    /// Runs once the SDK finishes FB.Init; only here does Status leave the uninitialized state on a
    /// first-time init.
    /// </summary>
    private static void InitCallback()
    {
        if (FB.IsInitialized)
        {
            Log.Facebook("Facebook SDK is initialized.", LogType.Normal);

            // Ask facebook to upload usage stats to facebook.
            FB.ActivateApp();

            Status.SetReady();
        }
        else
        {
            Log.Facebook("Failed to Initialize the Facebook SDK.", LogType.Error);
            Status.SetError();
        }
    }

    private static void OnHideUnity(bool isGameShown)
    {
        Log.Facebook("Callback, OnHideUnity = " + isGameShown, LogType.Normal);
        // A timeScale of 0 freezes time-scaled updates while the SDK overlay covers the game, and
        // 1 restores normal speed.
        if (!isGameShown)
        {
            // Pause the game - we will need to hide
            Time.timeScale = 0;
        }
        else
        {
            // Resume the game - we're getting focus again
            Time.timeScale = 1;
        }
    }

    // Static system functions.

    // Firebase must be connected prior to calling this static function.
    public static void Init()
    {
        // A second call while Init is pending or done does nothing, because Status is no longer
        // uninitialized.
        if (Status.IsUninitialized())
        {
            // If the first call to the FB SDK, do FB.init
            if (!FB.IsInitialized)
            {
                FB.Init(InitCallback, OnHideUnity);
            }
            // Otherwise, we already have FB.init, so just advance state.
            else
            {
                // The SDK was already initialized elsewhere, so InitCallback will never fire;
                // ready is set here directly.
                FB.ActivateApp();
                Status.SetReady();
            }
        }
    }

    public static void Login(StateMachine stateMachine)
    {
        var permissions = new List<string> { "public_profile", "email" };
        FB.LogInWithReadPermissions(permissions, delegate (ILoginResult result)
        {
            // Success is read from FB.IsLoggedIn rather than from result, so an error and a cancel
            // both take the "Fail" path.
            if (FB.IsLoggedIn)
            {
                // AccessToken class will have session details
                var accessToken = Facebook.Unity.AccessToken.CurrentAccessToken;
                // Kept so it can later be passed to FirebaseSystem.SignInWithFacebook.
                TokenString = accessToken.TokenString;
                Log.Facebook("Logged in, token = " + accessToken.UserId, LogType.Normal);

                foreach (string perm in accessToken.Permissions)
                {
                    Log.Facebook("Logged in, perm = " + perm, LogType.Normal);
                }

                // Throw event on state manager.
                stateMachine.QueueEvent("FacebookLogin");
            }
            else
            {
                Log.Facebook("User cancelled login.", LogType.Error);
                stateMachine.QueueEvent("Fail");
            }
        });
    }

    public static void LogOut()
    {
        Log.Facebook("Logging out.", LogType.Normal);
        // The token is cleared even when the SDK reports no active session.
        TokenString = string.Empty;
        if (FB.IsLoggedIn)
        {
            FB.LogOut();
        }
    }
}
