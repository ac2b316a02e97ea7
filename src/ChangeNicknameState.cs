/// <summary>
/// Lets the player pick a nickname, registers it as a tag through FirebaseSystem, and on success
/// removes the tag the player held before and posts the updated user. Submitting locks the launcher
/// until the request answers. A failure shows the error from the shared Args and unlocks, so the
/// player can try again. The previous name and number are captured at submit time and cleared on
/// every entry.
/// </summary>
public class ChangeNicknameState : State
{
    private readonly GameLauncher gameLauncher;
    private readonly ChangeNicknameMenu menu;
    /// <summary>
    /// Both stay empty until a submit happens during this visit; empty means there is nothing to
    /// delete.
    /// </summary>
    private string previousName, previousNumberId;

    public ChangeNicknameState(GameLauncher gameLauncher, ChangeNicknameMenu menu)
    {
        this.gameLauncher = gameLauncher;
        this.menu = menu;
        menu.OnNicknameChange += NicknameMenu_OnNicknameChange;
    }

    private void NicknameMenu_OnNicknameChange(string nickname)
    {
        // GameInfo.playerUser is read before the request, so the old tag is still known once the
        // new one is in place.
        gameLauncher.Lock();
        previousName = GameInfo.playerUser.nickname;
        previousNumberId = GameInfo.playerUser.numberId;
        FirebaseSystem.CreateJellyTag(stateMachine, nickname);
    }

    public override void OnStateEnter()
    {
        previousName = string.Empty;
        previousNumberId = string.Empty;
        menu.gameObject.SetActive(true);
        // Unlocking on entry lets the menu take input even if a lock was set before this state.
        gameLauncher.Unlock();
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
                // The old tag is deleted only when both the captured name and number are
                // non-empty.
                if (previousName.Length > 0 && previousNumberId.Length > 0)
                {
                    FirebaseSystem.DeleteJellyTag(previousName, previousNumberId);
                }
                FirebaseSystem.PostJellyUser(stateMachine);
                TransitionTo<HomeState>();
                break;
            case "Fail":
                if (stateMachine.Args.ContainsKey("Error"))
                {
                    menu.ShowStatus((string) stateMachine.Args["Error"]);
                    // The error is removed after showing, so a later Fail without one does not
                    // repeat it.
                    stateMachine.Args.Remove("Error");
                }
                gameLauncher.Unlock();
                break;
            default:
                break;
        }
    }
}
