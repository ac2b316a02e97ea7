/// <summary>
/// Runs the email sign-in menu. A submit locks the launcher and starts a sign-in through
/// FirebaseSystem, whose reply comes back as an event. Success moves on to fetching the user
/// record, and an unverified email leads to the verification state. Fail or Refresh shows any error
/// left in the shared Args and unlocks. The back button returns to the authentication menu only
/// while nothing is locked.
/// </summary>
public class EmailSignInState : State
{
    private readonly GameLauncher gameLauncher;
    private readonly SignInMenu menu;

    public EmailSignInState(GameLauncher gameLauncher, SignInMenu menu)
    {
        this.gameLauncher = gameLauncher;
        this.menu = menu;
        menu.OnSignIn += SignInMenu_OnSignIn;
        menu.backButton.OnButtonRelease += BackButton_OnButtonRelease;
    }

    public override void OnStateEnter()
    {
        menu.gameObject.SetActive(true);
    }

    public override void OnStateExit()
    {
        menu.Clear();
        menu.gameObject.SetActive(false);
    }

    public override void OnStateEvent(string eventName)
    {
        switch (eventName)
        {
            case "Success":
                TransitionTo<GetJellyUserState>();
                break;
            case "Fail":
                if (stateMachine.Args.ContainsKey("Error"))
                {
                    menu.ShowStatus(stateMachine.Args["Error"] as string);
                    stateMachine.Args.Remove("Error");
                }
                gameLauncher.Unlock();
                break;
            case "EmailNotVerified":
                TransitionTo<VerifyEmailState>();
                break;
            // Handled the same way as Fail: show the pending error, if any, and release the lock.
            case "Refresh":
                if (stateMachine.Args.ContainsKey("Error"))
                {
                    menu.ShowStatus(stateMachine.Args["Error"] as string);
                    stateMachine.Args.Remove("Error");
                }
                gameLauncher.Unlock();
                break;
        }
    }

    private void BackButton_OnButtonRelease()
    {
        // A pending sign-in keeps the player on this screen.
        if (gameLauncher.IsLocked()) return;
        TransitionTo<AuthenticationState>();
    }

    private void SignInMenu_OnSignIn(string email, string password)
    {
        gameLauncher.Lock();
        FirebaseSystem.SignInWithEmail(stateMachine, email, password);
    }
}
