/*
 * Shows the post-match screen with the winner's avatar and returns to the main menu when its
 * button is released. When still connected to Photon, it only disconnects, and the disconnect
 * callback then loads the main menu; otherwise it loads the menu at once.
 */
using Photon;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PostMatchController : PunBehaviour
{
	[SerializeField]
	private SimpleButton nextSceneButton;
    [SerializeField]
    private MeshRenderer characterRenderer;

    private CharacterLibrary characterLibrary;

    private void Awake()
    {
        characterLibrary = CharacterLibrary.GetInstance();

        nextSceneButton.OnButtonRelease += () =>
        {
            if (PhotonNetwork.connected)
            {
                PhotonNetwork.Disconnect();
            }
            else
            {
                SceneManager.LoadScene("MainMenu");
            }
        };
    }

    private void Start()
    {
        // Any result other than Win shows the opponent's avatar.
        string avatar = (GameInfo.matchResult == GameOverResult.Win) ?
            GameInfo.matchInfoProvider.GetPlayerAvatar() : GameInfo.matchInfoProvider.GetOpponentAvatar();
        characterRenderer.material = characterLibrary.GetAvatarMaterial(avatar);
	}
	
	public override void OnDisconnectedFromPhoton()
	{
		Log.GD("OnDisconnectedFromPhoton() was called by PUN", LogType.Normal);
		SceneManager.LoadScene("MainMenu");
	}
}
