/*
 * Options panel whose change-name button queues a "ChangeName" event on the launcher's state
 * machine and then hides the panel; the launcher is found in Awake by the GameSystem tag.
 */
using UnityEngine;
using UnityEngine.UI;

public class OptionsMenu : MonoBehaviour
{
    [SerializeField]
    SimpleButton changeNameButton;

    GameLauncher gameLauncher;

    void Awake()
    {
        gameLauncher = GameObject.FindGameObjectWithTag("GameSystem").GetComponent<GameLauncher>();
        changeNameButton.OnButtonRelease += () =>
        {
            gameLauncher.GetStateMachine().QueueEvent("ChangeName");
            gameObject.SetActive(false);
        };
    }
}
