/*
 * Shows the menu for tuning the computer opponent, with the player character hidden. Confirming
 * applies the chosen level, sets the game type to versus AI and returns to the match info state.
 */
using Photon;
using UnityEngine.SceneManagement;

public class EditComputerState : State
{
    private readonly GameLauncher gameLauncher;
    private readonly EditComputerMenu editComputerMenu;

    public EditComputerState(GameLauncher gameLauncher)
    {
        this.gameLauncher = gameLauncher;
        editComputerMenu = gameLauncher.GetMenu<EditComputerMenu>();
        editComputerMenu.confirmButton.OnButtonRelease += () =>
        {
            editComputerMenu.UpdateComputerLevel();
            GameInfo.SetGameType(GameType.versusAI);
            TransitionTo<MatchInfoState>();
        };
    }

    public override void OnStateEnter()
    {
        gameLauncher.GetPlayerCharacter().Hide();
        editComputerMenu.gameObject.SetActive(true);
    }

    public override void OnStateExit()
    {
        editComputerMenu.gameObject.SetActive(false);
    }
}
