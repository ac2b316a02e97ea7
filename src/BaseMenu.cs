using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Every UI menu in the game extends this class
/// </summary>
public class BaseMenu : MonoBehaviour
{
	[SerializeField]
    Text statusText;

    protected GameLauncher gameLauncher;

    /// <summary>
    /// Does nothing when no status text is assigned.
    /// </summary>
    public void ShowStatus(string status)
    {
        if (statusText != null)
        {
            statusText.text = status;
        }
    }

    /// <summary>
    /// Must be called before any handler that uses gameLauncher.
    /// </summary>
    public void Init(GameLauncher gameLauncher)
    {
        this.gameLauncher = gameLauncher;
    }

    /// <summary>
    /// Called when the menu is shown.
    /// </summary>
    public virtual void Clear()
    {
        if (statusText != null)
        {
            statusText.text = string.Empty;
        }
    }

    /// <summary>
    /// The concrete type name, such as "SignInMenu", identifies the menu.
    /// </summary>
    public string GetName()
    {
        return GetType().Name;
    }
    public delegate void SimpleHandler();
}
