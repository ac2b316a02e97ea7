/*
 * Colors a player banner white or black and shows either the player's or the opponent's name.
 */
using UnityEngine;
using UnityEngine.UI;

public class GamePlayerBanner : MonoBehaviour
{
    public bool isLocalPlayer;
    public Image background;
    public Text text;

    void Start ()
    {
        StoneLibrary stoneLibrary = StoneLibrary.GetInstance();
        // The local banner is white when the player is white, and the opponent banner takes the
        // other color.
        if (isLocalPlayer == GameInfo.isPlayerWhite)
            background.color = stoneLibrary.whiteColor;
        else 
            background.color = stoneLibrary.blackColor;

        text.text = isLocalPlayer ? GameInfo.matchInfoProvider.GetPlayerName(): GameInfo.matchInfoProvider.GetOpponentName();
    }
}
