/*
 * A friend row showing tag and status; releasing it hands the friend to the chat panel given in
 * Init and shows that panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectFriendButton : SimpleButton {

	[SerializeField]
	private Text jellyTagText;
	[SerializeField]
	private Text statusText;

	private ChatPanel chatPanel;
	private FriendData friendData;

	public void Init(ChatPanel chatPanel) {
		this.chatPanel = chatPanel;
	}

	public override void OnRelease() {
		base.OnRelease ();
		// Without Init, a release does nothing beyond the base behavior.
		if (chatPanel != null) {
			chatPanel.SetData (friendData);
			chatPanel.gameObject.SetActive (true);
		}
	}

	public void SetFriendData(FriendData friendData) {
		this.friendData = friendData;
		UpdateData ();
	}

	private void UpdateData() {
		jellyTagText.text = friendData.jellyTag;
		statusText.text = friendData.status;
	}
}
