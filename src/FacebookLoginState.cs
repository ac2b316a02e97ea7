/// <summary>
/// Signs in with the token held by FacebookSystem, falling back to the authentication state when
/// the token is empty or the sign-in fails; success moves on to fetching the user record.
/// </summary>
public class FacebookLoginState : State
{
    public FacebookLoginState() : base() { }

    public override void OnStateEnter()
    {
        if (FacebookSystem.TokenString.Length == 0)
        {
            Log.SM("Trying to login with Facebook but access token string is empty.", LogType.Error);
            TransitionTo<AuthenticationState>();
        }
        else
        {
            FirebaseSystem.SignInWithFacebook(stateMachine, FacebookSystem.TokenString);
        }
    }

    /// <summary>
    /// Events other than Success and Fail are ignored.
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
            default:
                break;
        }
    }
}
