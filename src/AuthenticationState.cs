/// <summary>
/// Runs the login screen as a state. Entering it deletes stored data, shows the authentication menu
/// and releases the launcher lock; leaving it hides the menu. The button handlers are wired once in
/// the constructor and do nothing while the launcher is locked, so a second press cannot start
/// another attempt while one is running.
/// </summary>
public class AuthenticationState : State
{
    private readonly GameLauncher gameLauncher;
    private readonly AuthenticationMenu authenticationMenu;

    public AuthenticationState(GameLauncher gameLauncher, AuthenticationMenu authenticationMenu)
    {
        this.gameLauncher = gameLauncher;
        this.authenticationMenu = authenticationMenu;

        authenticationMenu.facebookButton.OnButtonRelease += () =>
        {
            if (gameLauncher.IsLocked()) {
                return;
            }

            // Do facebook login
            gameLauncher.Lock();
            // The lock stays held until the login reports back through OnStateEvent: "Fail"
            // releases it, while "Success" or "FacebookLogin" moves on to another state.
            FacebookSystem.Login(stateMachine);
        };

        authenticationMenu.createAccountButton.OnButtonRelease += () =>
        {
            if (gameLauncher.IsLocked()) {
                return;
            }

            TransitionTo<CreateAccountState>();
        };

        authenticationMenu.useExistingAccountButton.OnButtonRelease += () =>
        {
            if (gameLauncher.IsLocked()) {
                return;
            }

            TransitionTo<EmailSignInState>();
        };
    }

    public override void OnStateEnter()
    {
        StorageSystem.DeleteData();
        authenticationMenu.gameObject.SetActive(true);
        gameLauncher.Unlock();
    }

    public override void OnStateExit()
    {
        authenticationMenu.gameObject.SetActive(false);
    }

    public override void OnStateEvent(string eventName)
    {
        switch (eventName)
        {
            case "Success":
                TransitionTo<GetJellyUserState>();
                break;
            // Only a failure unlocks here, and the menu stays up so the player can choose again.
            case "Fail":
                gameLauncher.Unlock();
                break;
            case "FacebookLogin":
                TransitionTo<FacebookLoginState>();
                break;
        }
    }
}
