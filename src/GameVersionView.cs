using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sets UI text to the game version.
/// </summary>
[RequireComponent(typeof(Text))]
public class GameVersionView : MonoBehaviour
{
    /// <summary>
    /// Also stores the version in GameInfo, so it is only set once this view has woken.
    /// </summary>
    void Awake()
    {
        GameInfo.gameVersion = Application.version;
        GetComponent<Text>().text = "v" + GameInfo.gameVersion;
    }
}
