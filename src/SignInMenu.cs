/*
 * Sign-in form that raises OnSignIn with the email and password when OK is pressed while the
 * launcher is unlocked, and raises OnForgotPassword with the typed email. It checks no fields and
 * does not take the lock itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class SignInMenu : BaseMenu
{
    public delegate void StringHandler(string s);

    [SerializeField]
    SimpleButton forgotPasswordButton;
    [SerializeField]
    InputField emailInput;
    [SerializeField]
    InputField passwordInput;
    [SerializeField]
    SimpleButton okButton;

    public SimpleButton backButton;

    public event StringHandler OnForgotPassword;

    public event SignInHandler OnSignIn;

    void Awake()
    {
        okButton.OnButtonRelease += OkButton_OnButtonRelease;
        forgotPasswordButton.OnButtonRelease += ForgotPasswordButton_OnButtonRelease;
    }

    public override void Clear()
    {
        base.Clear();
        emailInput.text = string.Empty;
        passwordInput.text = string.Empty;
    }

    private void ForgotPasswordButton_OnButtonRelease()
    {
        // Passes the email field as typed, even if it is empty, and ignores the lock.
        OnForgotPassword.Invoke(emailInput.text);
    }

    private void OkButton_OnButtonRelease()
    {
        if (gameLauncher.IsLocked())
        {
            return;
        }

        // The status is set before the event is raised, so a subscriber can overwrite it with the
        // result.
        ShowStatus("Signing in...");
        OnSignIn.Invoke(emailInput.text, passwordInput.text);
    }


    public delegate void SignInHandler(string email, string password);
}
