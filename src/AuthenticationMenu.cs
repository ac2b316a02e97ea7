using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The menu that is shown when you first start the game or when you're logging out.
/// </summary>
public class AuthenticationMenu : BaseMenu
{
    public SimpleButton facebookButton;
    public SimpleButton createAccountButton;
    public SimpleButton useExistingAccountButton;
}
