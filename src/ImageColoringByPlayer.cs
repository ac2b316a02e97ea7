using UnityEngine;
using UnityEngine.UI;

public class ImageColoringByPlayer : MonoBehaviour
{
    public bool isPlayerColor;

    /// <summary>
    /// Always uses the opponent's stone sprite regardless of isPlayerColor, then removes itself
    /// since the sprite is set once.
    /// </summary>
    void Awake ()
    {
        StoneLibrary stoneLibrary = StoneLibrary.GetInstance();
        Sprite sprite = GameInfo.isPlayerWhite ? stoneLibrary.blackStoneSprite : stoneLibrary.whiteStoneSprite;
        GetComponent<Image>().sprite = sprite;
        Destroy(this);
    }
}
