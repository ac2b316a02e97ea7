using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows buttons for choosing which "mode" of the game you want to play.
/// </summary>
public class HomeMenu : BaseMenu
{
    public SimpleButton watchButton;
    public SimpleButton collectionButton;
    public SimpleButton practiceButton;
}
