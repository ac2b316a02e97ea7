/*
 * Drives the home screen. Entering refreshes the nickname display, shows the home menu and only
 * the player character. Its buttons lead to the watch list, the collection or a practice match. A
 * ChangeName event sends the player to the nickname state.
 */
using UnityEngine.SceneManagement;

public class HomeState : State
{
    private readonly GameLauncher gameLauncher;
    private readonly HomeMenu homeMenu;

    public HomeState(GameLauncher gameLauncher)
    {
        this.gameLauncher = gameLauncher;
        homeMenu = gameLauncher.GetMenu<HomeMenu>();

        homeMenu.watchButton.OnButtonRelease += () => TransitionTo<WatchListState>();
        homeMenu.collectionButton.OnButtonRelease += () => TransitionTo<CollectionState>();
        homeMenu.practiceButton.OnButtonRelease += () => 
        {
            GameInfo.SetGameType(GameType.versusAI);
            // Practice records home as the back target before opening match info, whose back
            // button returns there through TransitionBack.
            AddBackState<HomeState>();
            TransitionTo<MatchInfoState>();
        };
    }

    public override void OnStateEnter()
    {
        gameLauncher.OnNicknameChange(GameInfo.playerUser.nickname);
        gameLauncher.ShowHomeMenu();
        gameLauncher.GetPlayerCharacter().Show();
        gameLauncher.GetOpponentCharacter().Hide();
    }

    public override void OnStateExit()
    {
        homeMenu.gameObject.SetActive(false);
    }

    public override void OnStateEvent(string eventName)
    {
        switch (eventName)
        {
            case "ChangeName":
                TransitionTo<ChangeNicknameState>();
                break;
        }
    }
}
