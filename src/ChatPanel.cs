/*
 * Shows the chat log of one friend, refreshing the text every frame while enabled and scrolling to
 * the bottom shortly after the panel is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChatPanel : MonoBehaviour {

	[SerializeField]
	private SelectFriendButton selectFriendButton;
	[SerializeField]
	private Text chatLogText;
	[SerializeField]
	private ScrollRect scrollRect;

	private FriendData friendData;

	private void OnEnable() {
		// The scroll is deferred by a short Invoke instead of running inside OnEnable.
		Invoke ("ScrollDown", 0.001f);
	}

	public void SetData(FriendData friendData) {
		this.friendData = friendData;
		selectFriendButton.SetFriendData (friendData);
		UpdateChatLog ();
	}

	/// <summary>
	/// Re-reading the log every frame lets new messages appear while the panel stays open.
	/// </summary>
	private void Update() {
		UpdateChatLog ();
	}

	private void UpdateChatLog() {
		if (friendData != null) {
			chatLogText.text = friendData.GetChatLog ();
		}
	}

	private void ScrollDown() {
		scrollRect.verticalNormalizedPosition = 0.0f;
	}
}
