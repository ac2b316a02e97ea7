using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Asks the user if they really wanted to exit the game.
/// </summary>
public class ExitGameMenu : BaseMenu
{
    [SerializeField]
    SimpleButton quitButton;

    static SimpleButton.SimpleButtonHandler el;

	private void Awake()
    {
        quitButton.OnButtonRelease += () =>
        {
            Log.Launcher("Exitting application...", LogType.Normal);
            // Has no effect in the editor.
            Application.Quit();
        };
	}
}
