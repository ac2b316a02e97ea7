using UnityEngine;
using UnityEngine.UI;

public class ImageColoringByPlayer : MonoBehaviour
{
    public bool isPlayerColor;

    /// <summary>
    /// Uses the player's stone sprite when isPlayerColor is set and the opponent's otherwise, then
    /// removes itself since the sprite is set once.
    /// </summary>
    void Awake ()
    {
        StoneLibrary stoneLibrary = StoneLibrary.GetInstance();
        Sprite sprite = GameInfo.isPlayerWhite == isPlayerColor ? stoneLibrary.whiteStoneSprite : stoneLibrary.blackStoneSprite;
        GetComponent<Image>().sprite = sprite;
        Destroy(this);
    }
}
