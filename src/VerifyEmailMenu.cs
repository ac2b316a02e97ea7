/*
 * Holds the verification screen's status label and back button; ShowVerifyingText replaces the
 * label text.
 */
using UnityEngine;
using UnityEngine.UI;

public class VerifyEmailMenu : BaseMenu
{
    [SerializeField]
    private Text verifyingText;
    public SimpleButton backButton;

    public event SimpleHandler OnEmailVerified;

    public void ShowVerifyingText(string text)
    {
        verifyingText.text = text;
    }
}
