/*
 * Validates the create-account form and passes the email and password to OnCreateAccount
 * subscribers. Pressing OK does nothing while the launcher is locked. Otherwise the email length,
 * password length and confirmation are checked in turn, and the first failure is shown as the
 * status and ends the attempt. Only a fully valid form takes the lock and raises the event.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class CreateAccountMenu : BaseMenu
{
    [SerializeField]
    InputField emailInput;
    [SerializeField]
    InputField passwordInput;
    [SerializeField]
    InputField passwordConfirmInput;
    [SerializeField]
    SimpleButton okButton;

    public SimpleButton backButton;

    public event CreateAccountHandler OnCreateAccount;

    void Awake()
    {
        okButton.OnButtonRelease += OkButton_OnButtonRelease;
    }

    public override void Clear()
    {
        base.Clear();

        emailInput.text = string.Empty;
        passwordInput.text = string.Empty;
        passwordConfirmInput.text = string.Empty;
    }

    private void OkButton_OnButtonRelease()
    {
        OnOkButton();
    }

    void OnOkButton()
    {
        if (gameLauncher.IsLocked())
        {
            return;
        }

        if (emailInput.text.Length < 5)
        {
            ShowStatus("Email is invalid.");
            return;
        }

        if (passwordInput.text.Length < 6)
        {
            ShowStatus("Password must be at least six characters.");
            return;
        }

        // This is an exact, case-sensitive comparison.
        if (!passwordInput.text.Equals(passwordConfirmInput.text))
        {
            ShowStatus("Passwords don't match.");
            return;
        }

        ShowStatus("Creating account...");

        gameLauncher.Lock();
        OnCreateAccount.Invoke(emailInput.text, passwordInput.text);
    }

    public delegate void CreateAccountHandler(string email, string password);
}
