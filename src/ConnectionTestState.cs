/// <summary>
/// Starts a connection test on entry, then polls it every frame until the connection and both the
/// Firebase and storage systems are ready, or until the test reports offline. On success it goes to
/// auto sign-in when no Firebase user exists yet, or straight home when one does. Offline, it
/// starts offline mode and goes home. While neither condition holds, it keeps waiting.
/// </summary>
public class ConnectionTestState : State
{
    private GameLauncher gameLauncher;
    private ConnectionTest connectionTest;

    public ConnectionTestState(GameLauncher gameLauncher, ConnectionTest connectionTest)
    {
        this.gameLauncher = gameLauncher;
        this.connectionTest = connectionTest;
    }

    public override void OnStateEnter()
    {
        Log.SM("Testing internet connection...", LogType.Normal);
        connectionTest.Init();
    }

    public override void Update(float deltaTime)
    {
        if (connectionTest.IsConnected() &&
            FirebaseSystem.Status.IsReady() && StorageSystem.Status.IsReady())
        {
            // The test connection is closed once it has served its purpose, before moving on.
            connectionTest.Disconnect();
            GameInfo.isConnectionTestSuccessful = true;

            if (FirebaseSystem.CurrentUser == null)
            {
                Log.SM("Connection is good, no user found so going to try auto sign in...", LogType.Normal);
                TransitionTo<AutoSignInState>();
            }
            else
            {
                Log.SM("Connection is good, found user, so skipping authentication.", LogType.Normal);
                TransitionTo<HomeState>();
            }
        }
        else if (connectionTest.IsOffline())
        {
            Log.SM("Connection test failed.", LogType.Error);
            gameLauncher.StartOfflineMode();
            TransitionTo<HomeState>();
        }
    }
}
