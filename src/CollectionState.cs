/// <summary>
/// Shows the collection menu with both characters hidden, and returns to the home state when its
/// back button is released.
/// </summary>
public class CollectionState : State
{
    private readonly GameLauncher gameLauncher;
    private readonly CollectionMenu collectionMenu;

    public CollectionState(GameLauncher gameLauncher)
    {
        this.gameLauncher = gameLauncher;
        collectionMenu = gameLauncher.GetMenu<CollectionMenu>();
        // Bound once in the constructor, so the handler lasts as long as the state object.
        collectionMenu.backButton.OnButtonRelease += () => TransitionTo<HomeState>();
    }

    public override void OnStateEnter()
    {
        collectionMenu.gameObject.SetActive(true);
        gameLauncher.GetPlayerCharacter().Hide();
        gameLauncher.GetOpponentCharacter().Hide();
    }

    public override void OnStateExit()
    {
        collectionMenu.gameObject.SetActive(false);
    }
}
