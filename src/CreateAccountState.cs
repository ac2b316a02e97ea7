/// <summary>
/// Runs the account creation menu. A submit locks the launcher and asks FirebaseSystem to create
/// the user, whose reply comes back as a Success or Fail event. Success unlocks and moves on to
/// email verification. Fail shows any error left in the shared Args and unlocks for another try.
/// </summary>
public class CreateAccountState : State
{
    private readonly GameLauncher gameLauncher;
    private readonly CreateAccountMenu menu;

    public CreateAccountState(GameLauncher gameLauncher, CreateAccountMenu menu)
    {
        this.gameLauncher = gameLauncher;
        this.menu = menu;
        menu.OnCreateAccount += CreateAccountMenu_OnCreateAccount;
        menu.backButton.OnButtonRelease += () => 
        {
            // The back button is ignored while a create request is pending, so the player cannot
            // leave until it answers.
            if (!gameLauncher.IsLocked()) TransitionTo<AuthenticationState>();
        };
    }

    private void CreateAccountMenu_OnCreateAccount(string email, string password)
    {
        gameLauncher.Lock();
        FirebaseSystem.CreateUser(stateMachine, email, password);
    }

    public override void OnStateEnter()
    {
        menu.gameObject.SetActive(true);
    }

    public override void OnStateExit()
    {
        // Clearing on exit leaves an empty form for the next visit.
        menu.Clear();
        menu.gameObject.SetActive(false);
    }

    public override void OnStateEvent(string eventName)
    {
        switch (eventName)
        {
            case "Success":
                gameLauncher.Unlock();
                TransitionTo<VerifyEmailState>();
                break;
            case "Fail":
                if (stateMachine.Args.ContainsKey("Error"))
                {
                    menu.ShowStatus(stateMachine.Args["Error"] as string);
                    stateMachine.Args.Remove("Error");
                }
                gameLauncher.Unlock();
                break;
            default:
                break;
        }
    }
}
