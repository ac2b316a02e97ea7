/*
 * Drives the main menu scene. Awake locks the controls, does a one-time GameInfo setup, registers
 * the inspector menus by name and wires their events. Start brings up the storage, Firebase and
 * Facebook systems and builds the StateMachine, with the connection test as its first state. Each
 * frame, Update writes queued storage, advances the state machine, pumps Firebase and polls for a
 * pending sign-out to finish. Lock and Unlock gate every button handler and show the spinner, and
 * the states receive this launcher so they can call its public methods.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameLauncher : MonoBehaviour
{
    // Menu lists
    [SerializeField]
    private List<BaseMenu> menuList = new List<BaseMenu>();

    /// <summary>
    /// Keyed by each menu's GetName(). GetMenu looks up typeof(T).FullName, so the two must match
    /// or the lookup throws.
    /// </summary>
    private Dictionary<string, BaseMenu> menuDictionary = new Dictionary<string, BaseMenu>();

    // Other fields
    [SerializeField] private SimpleButton signOutButton;
    [SerializeField] private SimpleButton optionsButton;
    [SerializeField] private GameObject loadingSpinner;
    [SerializeField] private ImageFadeOut blackFade;
    [SerializeField] private GameObject offlineMode;
    [SerializeField] private ConnectionTest connectionTest;
    [SerializeField] private MainMenuPlayerBanner mainMenuPlayerBanner;
    [SerializeField] private MainMenuCharacter playerCharacter;
    [SerializeField] private MainMenuCharacter opponentCharacter;

    // Menu objects
    private AuthenticationMenu authenticationMenu;
    private CreateAccountMenu createAccountMenu;
    private SignInMenu signInMenu;
    private VerifyEmailMenu verifyEmailMenu;
    private ChangeNicknameMenu changeNicknameMenu;
    private HomeMenu homeMenu;
    private ExitGameMenu exitGameMenu;

    // Other fields
    private bool isLocked;
    private StateMachine stateMachine;
    /// <summary>
    /// Set by sign-out and polled in Update until Firebase reports no user.
    /// </summary>
    private bool isWaitingToSignOut;

    private void Awake()
    {
        // Controls stay locked from the first frame until Unlock is called, for example through
        // ShowHomeMenu or OnNicknameChange().
        Lock();

        // GameInfo is static, so this block runs only once per app run, even if the scene loads
        // again.
        if (!GameInfo.isInit)
        {
            GameInfo.isInit = true;
            GameInfo.DisableDebugGame();
            GameInfo.ValidateGameVersion();
        }

        // Menus must be registered before the GetMenu calls below.
        InitMenus();

        // Init menu variables
        authenticationMenu = GetMenu<AuthenticationMenu>();
        createAccountMenu = GetMenu<CreateAccountMenu>();
        signInMenu = GetMenu<SignInMenu>();
        verifyEmailMenu = GetMenu<VerifyEmailMenu>();
        changeNicknameMenu = GetMenu<ChangeNicknameMenu>();
        homeMenu = GetMenu<HomeMenu>();
        exitGameMenu = GetMenu<ExitGameMenu>();

        // Add event delegates
        signOutButton.OnButtonRelease += SignOutButton_OnButtonRelease;
        verifyEmailMenu.OnEmailVerified += ShowHomeMenu;
        signInMenu.OnForgotPassword += SignInMenu_OnForgotPassword;
    }

    public T GetMenu<T>() where T : BaseMenu
    {
        return (T)menuDictionary[typeof(T).FullName];
    }

    private void InitMenus()
    {
        foreach (BaseMenu menu in menuList)
        {
            menu.Init(this);
            // Dictionary.Add throws on a duplicate key, so each menu in the list needs a distinct
            // name.
            menuDictionary.Add(menu.GetName(), menu);
        }
    }

    private void SignInMenu_OnForgotPassword(string emailAddress)
    {
        if (isLocked || emailAddress.Length <= 5) return;
        Lock();
        FirebaseSystem.SendPasswordResetEmail(stateMachine, emailAddress);
    }

    private void Start()
    { 
        // Storage, Firebase and Facebook are initialized before any state is created or updated.
        InitSystems();

        // Initialize state machine.
        // The connection test always goes first before other states.
        stateMachine = new StateMachine(new ConnectionTestState(this, connectionTest));
        stateMachine.AddState(new AutoSignInState()); 
        stateMachine.AddState(new AuthenticationState(this, authenticationMenu));
        stateMachine.AddState(new HomeState(this));
        stateMachine.AddState(new CreateAccountState(this, createAccountMenu));
        stateMachine.AddState(new VerifyEmailState(this, verifyEmailMenu));
        stateMachine.AddState(new EmailSignInState(this, signInMenu));
        stateMachine.AddState(new GetJellyUserState());
        stateMachine.AddState(new ChangeNicknameState(this, changeNicknameMenu));
        stateMachine.AddState(new FacebookLoginState());
        stateMachine.AddState(new WatchListState(this));
        stateMachine.AddState(new WatchElementState());
        stateMachine.AddState(new CollectionState(this));
        stateMachine.AddState(new MatchInfoState(this));
        stateMachine.AddState(new EditComputerState(this));
    }

    private void InitSystems()
    {
        FriendSystem.Init();
        Log.Launcher("Starting up Friend system...");
        Log.Launcher("Starting up Storage system...");
        StorageSystem.Init();
        Log.Launcher("Starting up Firebase...");
        FirebaseSystem.Init();
        Log.Launcher("Starting up Facebook...");
        FacebookSystem.Init();
    }

    // Update loop
    private void Update()
    {
        // Each frame writes any credentials queued for storage, then advances the current state by
        // the frame time.
        StorageSystem.CheckQueue();
        stateMachine.Update(Time.deltaTime);

        // Needed for Firebase Email stuff.
        FirebaseSystem.Update();

        // Sign out coroutine
        if (isWaitingToSignOut)
        {
            // Sign-out finishes asynchronously. The lock taken by the button handler is held until
            // Firebase reports no user; then the exit menu appears and controls are released.
            if (FirebaseSystem.IsUserNull())
            {
                isWaitingToSignOut = false;
                exitGameMenu.gameObject.SetActive(true);
                Unlock();
            }
        }
    }

    public void StartOfflineMode()
    {
        Log.Launcher("Cannot connect to internet, going into offline mode.");
        // Offline play gets a placeholder nickname.
        GameInfo.playerUser.nickname = "Unknown";
        offlineMode.SetActive(true);
    }

    private void SignOutButton_OnButtonRelease()
    {
        // Ignored while another operation holds the lock, which also stops a second sign-out.
        if (IsLocked()) return;

        Lock();

        // Turn off necessary game objects.
        optionsButton.gameObject.SetActive(false);
        mainMenuPlayerBanner.gameObject.SetActive(false);
        
        // Reset jelly user data.
        GameInfo.playerUser = new JellyUser();


        // Stop online services then delete saved data.
        FirebaseSystem.SignOut();
        FacebookSystem.LogOut();
        // Removes both the user file and the loadout save file.
        StorageSystem.DeleteData();

        // Coroutine will wait until we're actually signed out.
        homeMenu.gameObject.SetActive(false);
        // Home menu stays hidden and controls stay locked until Update sees the sign-out complete.
        isWaitingToSignOut = true;
    }

    public void ShowHomeMenu()
    {
        homeMenu.gameObject.SetActive(true);
        mainMenuPlayerBanner.gameObject.SetActive(true);
        // The options button stays hidden when the connection test failed, matching offline mode.
        if (GameInfo.isConnectionTestSuccessful)
        {
            optionsButton.gameObject.SetActive(true);
        }
        Unlock();
    }

    public void ErrorCreateAccount(string error)
    {
        createAccountMenu.ShowStatus(error);
    }

    public bool IsLocked() { return isLocked; }

    public void Lock()
    {
        // Locking is idempotent, so a second call neither logs nor changes anything.
        if (isLocked) return;
        Log.Launcher("Locking controls.");

        isLocked = true;
        loadingSpinner.SetActive(true);
    }

    public void Unlock()
    {
        // Unlocking while already unlocked skips the log and spinner change, but the fade below is
        // still re-enabled.
        if (isLocked)
        {
            Log.Launcher("Unlocking controls.");
            isLocked = false;
            loadingSpinner.SetActive(false);
        }

        // Flip this on to deal with occasional Android bug where the logo's
        // transparency becomes solid.
        if (blackFade != null)
        {
            blackFade.enabled = true;
        }
    }

    /// <summary>
    /// Finishes a nickname change by releasing the lock. The string overload only updates the
    /// banner and leaves the lock as it is.
    /// </summary>
    public void OnNicknameChange()
    {
        Log.Launcher("Nickname change successful.");
        Unlock();
    }

    public void OnNicknameChange(string nickname)
    {
        Log.Launcher("Nickname changed: " + nickname);
        mainMenuPlayerBanner.SetName(nickname);
    }

    #region Getters
    public StateMachine GetStateMachine() => stateMachine;
    public MainMenuCharacter GetPlayerCharacter() => playerCharacter;
    public MainMenuCharacter GetOpponentCharacter() => opponentCharacter;
    #endregion
}
