/*
 * Spawns emoji prefabs under this transform. The player's own emoji appears 50 units above the
 * player chat spot. When connected, an RPC makes the other clients show the same index 50 units
 * below their enemy chat spot.
 */
using UnityEngine;

public class EmotesView : Photon.PunBehaviour
{
    public GameObject[] EmojiPrefabs;
    public RectTransform playerChatPosition;
    public RectTransform enemyChatPosition;

    public void CreatePlayerEmoji(int eIndex)
    {
        CreateEmojiObject(eIndex, playerChatPosition.position + new Vector3(0,50,0));
        if(PhotonNetwork.connected)
            photonView.RPC("CreateOpponentEmoji", PhotonTargets.Others,eIndex);
    }

    [PunRPC]
    public void CreateOpponentEmoji(int eIndex)
    {
        CreateEmojiObject(eIndex, enemyChatPosition.position + new Vector3(0,-50,0));
    }

    private void CreateEmojiObject(int eIndex,Vector3 position)
    {
        // The integer overload of Random.Range gives a horizontal offset from -200 to 199.
        position.x += UnityEngine.Random.Range(-200, 200);
        var newEmoji = Instantiate(EmojiPrefabs[eIndex], this.transform);
        newEmoji.GetComponent<RectTransform>().position = position;
    }
}
