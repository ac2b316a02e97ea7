/*
 * Lists the player's friends as a pool of buttons that open the chat panel, with the player's own
 * tag as the header. The list is rebuilt each time the panel is enabled.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MessengerPanel : MonoBehaviour {
	[SerializeField]
	private GameObject friendElementPrefab;
	[SerializeField]
	private Transform contentTransform;
	[SerializeField]
    private ChatPanel chatPanel;
	[SerializeField]
	private Text headerText;

	private List<SelectFriendButton> selectFriendButtons = new List<SelectFriendButton>();

	private void OnEnable () {
		headerText.text = GameInfo.playerUser.GetJellyTag ();
		RefreshList ();
	}

	/// <summary>
	/// Grows the pool to the friend count, fills buttons in the order of
	/// FriendSystem.Friends.Values, then shows only the filled ones. With 5 buttons and 3 friends,
	/// the last 2 are hidden, not destroyed.
	/// </summary>
	private void RefreshList() {
		while (FriendSystem.Friends.Count > selectFriendButtons.Count) AddSelectFriendButton ();
		int index = 0;
		foreach (var friendData in FriendSystem.Friends.Values) {
			selectFriendButtons[index++].SetFriendData (friendData);
		}
		for (int i = 0; i < selectFriendButtons.Count; ++i) {
			selectFriendButtons [i].gameObject.SetActive (i < index);
		}
	}

	private void AddSelectFriendButton() {
		var selectFriendButton = Instantiate (friendElementPrefab, contentTransform).GetComponent<SelectFriendButton> ();
		selectFriendButtons.Add (selectFriendButton);
		// Each button gets the shared chat panel, so pressing it opens that friend's chat.
		selectFriendButton.Init (chatPanel);
	}
}
