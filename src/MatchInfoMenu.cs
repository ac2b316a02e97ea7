/*
 * Shows the pre-match screen: both player names, the player's loadout icons and the opponent's
 * icons, which are hidden behind an unknown icon except in replays. OnEnable refreshes everything
 * from GameInfo.matchInfoProvider each time the menu is shown and hides the loadout picker in
 * replays. Swiping the picker to another loadout stores it as the current one and redraws the
 * player's icons with a restarted fade.
 */
using UnityEngine;
using UnityEngine.UI;

public class MatchInfoMenu : BaseMenu
{	
    [SerializeField]
    Text player1Name;
    [SerializeField]
    Text player2Name;
    [SerializeField]
    Image[] playerIcons;
    [SerializeField]
    ImageFadeOut[] playerIconFades;
    [SerializeField]
    Image[] opponentIcons;
    [SerializeField]
    Sprite unknownIconSprite;
    [SerializeField]
    GameObject loadoutSelect;
    [SerializeField]
    SwipeView loadoutSelectSwipeView;
    
    public SimpleButton startButton;
    public SimpleButton backButton;
    public SimpleButton editButton;

    StoneLibrary stoneLibrary;

    void Awake()
    {
        stoneLibrary = StoneLibrary.GetInstance();
        // The picker starts on the saved current loadout, and the handler below ignores any
        // selection equal to it.
        loadoutSelectSwipeView.SetDefaultIndex(GameInfo.playerUser.CurrentLoadoutIndex);
        loadoutSelectSwipeView.OnSwipeSelect += (index) =>
        {
            if (index != GameInfo.playerUser.CurrentLoadoutIndex)
            {
                GameInfo.playerUser.CurrentLoadoutIndex = index;
                SetLoadout(GameInfo.playerUser.GetLoadoutArray(-1));
                GameInfo.SetGameType(GameType.versusAI);
            }
        };
    }

    public void UpdateMatchInfo()
    {
        player1Name.text = GameInfo.matchInfoProvider.GetPlayerName();
        player2Name.text = GameInfo.matchInfoProvider.GetOpponentName();

        StoneType[] player1Loadout = GameInfo.matchInfoProvider.GetPlayerLoadout();
        StoneType[] player2Loadout = GameInfo.matchInfoProvider.GetOpponentLoadout();

        // The icon arrays must be at least as long as the provider's loadouts, or indexing throws.
        for (int i = 0; i < player1Loadout.Length; i++)
        {
            stoneLibrary.ApplyStoneToImage(playerIcons[i], player1Loadout[i], true);
        }

        for (int i = 0; i < player2Loadout.Length; i++)
        {
            if (GameInfo.GetGameType() == GameType.replay)
            {
                stoneLibrary.ApplyStoneToImage(opponentIcons[i], player2Loadout[i], true);
            }
            else
            {
                // Outside replays the opponent's loadout is not revealed; its length only decides
                // how many icons get the unknown sprite.
                Util.UnflipImage(opponentIcons[i]);
                opponentIcons[i].sprite = unknownIconSprite;
            }
        }
    }

    void OnEnable()
    {
        UpdateMatchInfo();
        loadoutSelect.SetActive(GameInfo.GetGameType() != GameType.replay);
    }

    void SetLoadout(StoneType[] loadout)
    {
        for (int i = 0; i < loadout.Length; i++)
        {
            // Restarts each icon's fade from full alpha so the changed icons are marked.
            playerIconFades[i].Reset();
            stoneLibrary.ApplyStoneToImage(playerIcons[i], loadout[i], true);
        }
    }
}
