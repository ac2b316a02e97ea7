/*
 * Fetches the player's user record from the database with retries, then routes on the result.
 * Update sends a request only when none is outstanding, then waits for the Success or Fail event.
 * A found record becomes GameInfo.playerUser and leads home, and a missing or unreadable one leads
 * to picking a nickname. Running out of attempts or total wait time returns to authentication.
 */
using UnityEngine;

public class GetJellyUserState : State
{
    public const float tryWaitTime = 3.0f;
    public float currentTryWait;
    public int attempts;
    public bool waitForResponse;
    /// <summary>
    /// Counts down only while a request is outstanding and is not reset between attempts, so it
    /// bounds the total wait over all tries.
    /// </summary>
    public float timeoutTime;

    public GetJellyUserState() : base() { }

    public override void OnStateEnter()
    {
        currentTryWait = 0.0f;
        attempts = 3;
        waitForResponse = false;
        timeoutTime = 10.0f;
    }

    public override void Update(float deltaTime)
    {
        if (waitForResponse)
        {
            timeoutTime -= deltaTime;
            if (timeoutTime <= 0.0f)
            {
                Log.SM("Timed out while waiting for database response...", LogType.Error);
                TransitionTo<AuthenticationState>();
            }
            return;
        }

        currentTryWait -= deltaTime;
        if (currentTryWait <= 0.0f)
        {
            // The countdown is skipped while waiting, so after a Fail this full wait passes before
            // the next try. With 3 attempts, the first request leaves 2 and fails, and the second
            // leaves 1 and fails. The third leaves 0, and its Fail exits to authentication.
            currentTryWait = tryWaitTime;
            Log.SM("Trying to access database, attempts left: " + attempts, LogType.Normal);
            --attempts;
            waitForResponse = true;
            FirebaseSystem.GetJellyUser(stateMachine);
        }
    }

    public override void OnStateEvent(string eventName)
    {
        switch (eventName)
        {
            case "Success":
                if (stateMachine.Args.ContainsKey("JellyUserJson"))
                {
                    var jellyUserJson = (string)stateMachine.Args["JellyUserJson"];
                    stateMachine.Args.Remove("JellyUserJson");

                    // A missing record can arrive as the text null, not only as a null string.
                    if (jellyUserJson == null || jellyUserJson.Equals("null"))
                    {
                        // No JellyTag has been set yet
                        Log.SM("No JellyUser found, so going to nickname menu.", LogType.Normal);
                        TransitionTo<ChangeNicknameState>();
                    }
                    else
                    {
                        JellyUser jellyUser = null;
                        try
                        {
                            jellyUser = JsonUtility.FromJson<JellyUser>(jellyUserJson);
                        }
                        catch (System.Exception err)
                        {
                            Log.SM("Error happened while trying to convert JSON to JellyUser: " + err, LogType.Error);
                        }

                        if (jellyUser != null)
                        {
                            GameInfo.playerUser = jellyUser;
                            // Init uses the signed-in Firebase user's id, so a user must be signed
                            // in by this point.
                            GameInfo.playerUser.Init(FirebaseSystem.CurrentUser.UserId);
                            FirebaseSystem.PostJellyUser(stateMachine);
                            TransitionTo<HomeState>();
                        }
                        else
                        {
                            TransitionTo<ChangeNicknameState>();
                        }
                    }
                }
                else
                {
                    Log.SM("Cannot find JellyUser JSON result...", LogType.Error);
                    TransitionTo<ChangeNicknameState>();
                }
                break;
            case "Fail":
                waitForResponse = false;
                // With attempts left, clearing the flag lets Update retry after tryWaitTime.
                if (attempts <= 0)
                {
                    Log.SM("No more attempts left, going back to authentication menu.", LogType.Normal);
                    TransitionTo<AuthenticationState>();
                }
                break;
        }
    }
}
