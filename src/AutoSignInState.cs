/*
 * Decides on entry how to sign the user in without asking, using credentials kept by
 * StorageSystem, and routes the result of that sign-in to the next state. A stored Facebook access
 * token takes priority over email and password. When neither is usable, or no user data is loaded,
 * it goes straight to the authentication state. The sign-in calls receive the state machine and
 * answer through OnStateEvent with Success, Fail or EmailNotVerified.
 */
using UnityEngine;

public class AutoSignInState : State
{
    public AutoSignInState() : base() { }

    public override void OnStateEnter()
    {
        Log.SM("Attempting auto sign in...", LogType.Normal);

        // The database is configured before any branch below, so it is set up even when the flow
        // falls through to the welcome menu.
        FirebaseSystem.ConfigureDb();

        if (StorageSystem.IsUserDataLoaded())
        {
            string email = StorageSystem.GetUserEmail();
            string password = StorageSystem.GetUserPassword();
            string facebookAccessToken = StorageSystem.GetUserFacebookAccessToken();

            // A non-empty token wins even if an email and password are also stored.
            if (facebookAccessToken != string.Empty) // use facebook data to sign in
            {
                Log.SM("Using Facebook data to sign in.", LogType.Normal);
                FirebaseSystem.SignInWithFacebook(stateMachine, facebookAccessToken);
            }
            else if (email != string.Empty && password != string.Empty) // use email data to sign in
            {
                Log.SM("Using email and password to sign in.", LogType.Normal);
                FirebaseSystem.SignInWithEmail(stateMachine, email, password);
            }
            else
            {
                Log.SM("User data cannot be used, showing welcome menu.", LogType.Normal);
                TransitionTo<AuthenticationState>();
            }
        }
        else
        {
            Log.SM("No user data found, showing welcome menu.", LogType.Normal);
            TransitionTo<AuthenticationState>();
        }
    }

    /// <summary>
    /// Events come from the sign-in request started on entry; unknown names are ignored and leave
    /// the state where it is.
    /// </summary>
    public override void OnStateEvent(string eventName)
    {
        switch (eventName)
        {
            case "Success":
                TransitionTo<GetJellyUserState>();
                break;
            case "Fail":
                TransitionTo<AuthenticationState>();
                break;
            case "EmailNotVerified":
                TransitionTo<VerifyEmailState>();
                break;
            default:
                break;
        }
    }
}
