/*
 * On the game-over event, stores the result in GameInfo, shows the black fade, sets the headline
 * text and color, then shows the menu.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameOverMenu : MonoBehaviour
{
    [SerializeField] private GameObject blackFade;
    public GameObject Menu;
    public Text GameOverText;

    // Use this for initialization
    void Start ()
    {
        Events.Instance.OnGameOver += OnGameOver;
	}

    private void OnGameOver(GameOverResult result)
    {
        GameInfo.matchResult = result;
        blackFade.SetActive(true);
        // For a result other than these three cases the text is left as it was, but the fade and
        // menu still show.
        switch (result)
        {
            case GameOverResult.Win:
                GameOverText.text = "VICTORY";
                GameOverText.color = Color.green;
                break;
            case GameOverResult.Lose:
                GameOverText.text = "DEFEAT";
                GameOverText.color = Color.red;
                break;
            case GameOverResult.Draw:
                GameOverText.text = "DRAW";
                GameOverText.color = Color.yellow;
                break;
        }
        Menu.SetActive(true);
    }
}
