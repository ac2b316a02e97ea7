/*
 * Online, the concede button only disconnects from Photon. Offline, it records a loss and loads
 * the PostMatch scene directly.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameOptionsPanel : MonoBehaviour
{
    [SerializeField] SimpleButton concedeButton;

    void Awake ()
    {
        concedeButton.OnButtonRelease += () => {
            if (PhotonNetwork.connected)
            {
                PhotonNetwork.Disconnect();
            }
            else
            {
                GameInfo.matchResult = GameOverResult.Lose;
                SceneManager.LoadScene("PostMatch");
            }
        };
    }
}
