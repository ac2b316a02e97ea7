/*
 * Shows the match preview with both characters. Start loads the Game scene, back returns to
 * whichever state was registered as the back target, and edit opens the computer settings.
 */
using UnityEngine.SceneManagement;

public class MatchInfoState : State
{
    private readonly GameLauncher gameLauncher;
    private readonly MatchInfoMenu matchPreviewMenu;

    public MatchInfoState(GameLauncher gameLauncher)
    {
        this.gameLauncher = gameLauncher;
        matchPreviewMenu = gameLauncher.GetMenu<MatchInfoMenu>();

        matchPreviewMenu.startButton.OnButtonRelease += () => SceneManager.LoadScene("Game");
        matchPreviewMenu.backButton.OnButtonRelease += TransitionBack;
        matchPreviewMenu.editButton.OnButtonRelease += () => TransitionTo<EditComputerState>();
    }

    public override void OnStateEnter()
    {
        // The edit button appears only for matches against the computer; replays and other game
        // types hide it.
        matchPreviewMenu.editButton.gameObject.SetActive(GameInfo.GetGameType() == GameType.versusAI);

        gameLauncher.GetPlayerCharacter().Show();
        gameLauncher.GetOpponentCharacter().Show();
        matchPreviewMenu.gameObject.SetActive(true);
    }

    public override void OnStateExit()
    {
        matchPreviewMenu.gameObject.SetActive(false);
    }
}
