/*
 * On release, disconnects from Photon if connected and otherwise loads PostMatch directly. Unlike
 * concede, it sets no match result.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ReturnToStartButton : SimpleButton
{
    public override void OnRelease()
    {
        base.OnRelease();
        if (PhotonNetwork.connected)
        {
            PhotonNetwork.Disconnect();
        }
        else
        {
            SceneManager.LoadScene("PostMatch");
        }
    }
}
