/*
 * Collects a new nickname and passes it to OnNicknameChange subscribers, taking the launcher lock
 * first so further presses are ignored until it is released.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChangeNicknameMenu : BaseMenu
{
    [SerializeField]
    SimpleButton okButton;
    [SerializeField]
    InputField nicknameInput;

    public event StringHandler OnNicknameChange;

    void Awake()
    {
        okButton.OnButtonRelease += OkButton_OnButtonRelease;
    }

    public override void Clear()
    {
        base.Clear();
        nicknameInput.text = string.Empty;
    }

    private void OkButton_OnButtonRelease()
    {
        if (gameLauncher.IsLocked())
        {
            return;
        }

        string nickname = nicknameInput.text;
        // Only a minimum length is checked: "ab" is rejected and "abc" passes.
        if (nickname.Length < 3)
        {
            ShowStatus("Nickname is invalid.");
            return;
        }

        gameLauncher.Lock();
        OnNicknameChange.Invoke(nickname);
    }

    public delegate void StringHandler(string s);
}
