/*
 * Static gateway between the game and Firebase. Init checks dependencies and sets Status to ready
 * or error, and many calls return early until it is ready. Account calls run asynchronously and
 * pass each finished task through TaskCompletedFilter. They report back by queuing named events
 * such as "Success" or "Fail" on the caller's StateMachine, with messages left in its Args.
 * Account creation and sign-in set CurrentUser and queue the credentials for saving through
 * StorageSystem. Realtime Database calls handle nickname tags under jellyTags, game records and
 * per-player watch lists, while other user data goes through the shared RestDao.
 */
using System;
using System.Collections.Generic;

using Proyecto26;
using Firebase;
using Firebase.Analytics;
using Firebase.Auth;
using Firebase.Database;
using UnityEngine;
using Facebook.Unity;

public class FirebaseSystem
{
    // Static data members; Global firebase data.
    public static SystemStatus Status { get; private set; }
    /// <summary>
    /// Set by a successful account creation or sign-in and cleared by SignOut;
    /// SendVerificationEmail fills it from the auth instance when it is null.
    /// </summary>
    public static FirebaseUser CurrentUser { get; private set; }
    /// <summary>
    /// Shared REST access object behind the JellyUser, loadout and game record calls and the
    /// per-tick token handling in Update.
    /// </summary>
    private static RestDao dao;

    // Static system constructor, evaluated by Unity on script load.
    static FirebaseSystem()
    {
        // C# runs a static constructor before any member is first used, so Status and dao already
        // exist when any method is called.
        Status = new SystemStatus();
        CurrentUser = null;
        dao = new RestDao();
    }

    // Static system functions.
    public static void Init()
    {
        // Status changes only when the asynchronous check finishes, to ready or error; calls made
        // after that skip this block.
        if (Status.IsUninitialized())
        {
            // The callback runs after the dependency check completes, so Init returns before
            // Status changes.
            FirebaseApp.CheckAndFixDependenciesAsync().ContinueWith(task =>
            {
                var dependencyStatus = task.Result;
                // Any result other than Available sets Status to error instead of ready, and the
                // result is logged.
                if (dependencyStatus == DependencyStatus.Available)
                {
                    Log.Firebase("Ready.", LogType.Normal);
                    Status.SetReady();
                }
                else
                {
                    Log.Firebase(String.Format(
                      "Could not resolve all Firebase dependencies: {0}",
                      dependencyStatus), LogType.Error);
                    Status.SetError();
                }
            });
        }
    }

    public static void Update()
    {
        // Has no readiness check; it only forwards to the dao's token handlers.
        dao.UpdateTokenHandlers();
    }

    public static void LogEvent(string name, string parameterName, string parameterValue)
    {
        // While Firebase is not ready, analytics events are dropped silently, with nothing logged.
        if (!Status.IsReady()) return;
        FirebaseAnalytics.LogEvent(name, parameterName, parameterValue);
    }

    // Wrapper for any asynchronous task call to Firebase.
    public static void TaskCompletedFilter(string name, StateMachine stateMachine, System.Threading.Tasks.Task task, Action action)
    {
        // Task is canceled.
        if (task.IsCanceled)
        {
            // Cancellation and fault are handled alike: the message is logged, stored as the
            // "Error" arg, and "Fail" is queued.
            var message = name + " task canceled.";
            Log.Firebase(message, LogType.Error);
            // With a null stateMachine the failure is only logged and nobody is told.
            if (stateMachine != null)
            {
                // An "Error" already present is kept.
                stateMachine.Args.TryAdd("Error", message);
                stateMachine.QueueEvent("Fail");
            }
        }
        // Task encountered an error.
        else if (task.IsFaulted)
        {
            // task.Exception is an AggregateException, and its text, with the inner errors,
            // becomes part of the message.
            var message = name + " task error: " + task.Exception;
            Log.Firebase(message, LogType.Error);
            if (stateMachine != null)
            {
                stateMachine.Args.TryAdd("Error", message);
                stateMachine.QueueEvent("Fail");
            }
        }
        // Task hasn't failed and is completed.
        else if (task.IsCompleted)
        {
            // Run the action.
            Log.Firebase(name + " task completed successfully.", LogType.Normal);
            // Reached only for a finished task that did not fail. An unfinished task matches no
            // branch, so neither the action nor "Fail" runs.
            action();
        }
    }

    public static bool IsUserNull()
    {
        var auth = GetAuth();
        // Reads the auth instance's user directly rather than the cached CurrentUser, so the two
        // can differ until a sign-in callback sets the field.
        return auth.CurrentUser == null;
    }

    public static void OnLevelStart(int levelIndex)
    {
        if (!Status.IsReady())
        {
            Log.Firebase("Tried to EventLevelStart, but Firebase is not ready.", LogType.Normal);
            return;
        }

        Log.Firebase("EventLevelStart: " + levelIndex, LogType.Normal);
        // The level index goes in as the level-name parameter, using the integer overload of
        // LogEvent.
        FirebaseAnalytics.LogEvent(
          FirebaseAnalytics.EventLevelStart,
          FirebaseAnalytics.ParameterLevelName,
          levelIndex);
    }

    public static void OnLevelEnd(int levelIndex, int successCode)
    {
        if (!Status.IsReady())
        {
            Log.Firebase("Tried to EventLevelEnd, but Firebase is not ready.", LogType.Normal);
            return;
        }

        Log.Firebase("EventLevelEnd: " + levelIndex + ", " + successCode, LogType.Normal);
        // The level index and success code are both sent as integer parameters of a single
        // level-end event.
        Parameter[] LevelEndParameters = {
          new Parameter(
            FirebaseAnalytics.ParameterLevelName, levelIndex),
          new Parameter(
            FirebaseAnalytics.ParameterSuccess, successCode)
        };
        FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventLevelEnd, LevelEndParameters);
    }

    public static void CreateUser(StateMachine stateMachine, string email, string password)
    {
        // Exit if firebase is not ready.
        if (!Status.IsReady())
        {
            Log.Firebase("Tried to CreateUser, but Firebase is not ready.", LogType.Error);
            // Not-ready is reported to the state machine as "Fail" without any "Error" arg.
            stateMachine.QueueEvent("Fail");
            return;
        }

        Log.Firebase("CreateUser called.", LogType.Normal);

        FirebaseAuth auth = GetAuth();
        // The continuation receives the task whether or not it failed; TaskCompletedFilter decides
        // which path runs.
        auth.CreateUserWithEmailAndPasswordAsync(email, password).ContinueWith(task =>
        {
            TaskCompletedFilter("CreateUser", stateMachine, task, () =>
            {
                CurrentUser = task.Result;
                // GameInfo.playerUser is replaced with a JellyUser built from the new account.
                GameInfo.playerUser = new JellyUser(CurrentUser);
                Log.Firebase(String.Format("Firebase user created successfully: {0} ({1})",
                  CurrentUser.DisplayName, CurrentUser.UserId), LogType.Normal);
                // "Success" is queued first, then the credentials are queued for saving with an
                // empty token field; only the Facebook path fills that field.
                stateMachine.QueueEvent("Success");

                StorageSystem.QueuedSave(new QueuedSaveInfo(email, password, string.Empty));
            });
        });
    }

    public static void SignInWithEmail(StateMachine stateMachine, string email, string password)
    {
        // Exit if firebase is not ready.
        if (!Status.IsReady())
        {
            Log.Firebase("Tried to SignIn, but Firebase is not ready.", LogType.Normal);
            stateMachine.QueueEvent("Fail");
            return;
        }

        Log.Firebase("SignInWithEmail called.", LogType.Normal);

        FirebaseAuth auth = GetAuth();
        Firebase.Auth.Credential credential =
            EmailAuthProvider.GetCredential(email, password);
        // Email sign-in goes through a credential, so it shares SignInWithCredentialAsync with the
        // Facebook path.
        auth.SignInWithCredentialAsync(credential).ContinueWith(task =>
        {
            TaskCompletedFilter("SignInWithEmail", stateMachine, task, () =>
            {
                CurrentUser = task.Result;
                Log.Firebase(String.Format("User signed in successfully: {0} ({1})",
                    CurrentUser.DisplayName, CurrentUser.UserId), LogType.Normal);

                // The credentials are saved before the verification check, so they are kept even
                // for an unverified email.
                StorageSystem.QueuedSave(new QueuedSaveInfo(email, password, string.Empty));

                // Verification picks the event: a verified email gets "Success", anything else
                // gets "EmailNotVerified", and the signed-in CurrentUser stays set either way.
                if (CurrentUser.IsEmailVerified)
                {
                    // Making it here means task completed successfully.
                    stateMachine.QueueEvent("Success");
                }
                else
                {
                    stateMachine.QueueEvent("EmailNotVerified");
                }
            });
        });
    }

    public static void SignInWithFacebook(StateMachine stateMachine, string accessToken)
    {
        // Exit if firebase is not ready.
        if (!Status.IsReady())
        {
            Log.Firebase("Tried to SignIn, but Firebase is not ready.", LogType.Error);
            stateMachine.QueueEvent("Fail");
            return;
        }

        Log.Firebase("SignInWithFacebook called;", LogType.Normal);
        // The try covers only building the credential and starting the request. An exception
        // thrown later inside the continuation is not caught here.
        try
        {
            FirebaseAuth auth = GetAuth();
            Firebase.Auth.Credential credential = FacebookAuthProvider.GetCredential(accessToken);
            auth.SignInWithCredentialAsync(credential).ContinueWith(task =>
            {
                TaskCompletedFilter("SignInWithFacebook", stateMachine, task, () =>
                {
                    CurrentUser = task.Result;
                    GameInfo.playerUser = new JellyUser(CurrentUser);
                    Log.Firebase(String.Format("User signed in successfully: {0} ({1})",
                        CurrentUser.DisplayName, CurrentUser.UserId), LogType.Normal);

                    // Making it here means task completed successfully.
                    stateMachine.QueueEvent("Success");

                    // The email comes from the signed-in user, the password field stays empty, and
                    // the Facebook access token is stored instead.
                    StorageSystem.QueuedSave(new QueuedSaveInfo(CurrentUser.Email, string.Empty, accessToken));
                });
            });
        }
        catch (Exception e)
        {
            Log.Firebase("Exception: " + e, LogType.Error);
            stateMachine.QueueEvent("Fail");
        }
    }

    public static void SendVerificationEmail(StateMachine stateMachine)
    {
        // Exit if firebase is not ready.
        if (!Status.IsReady())
        {
            // Unlike the sign-in calls, a not-ready state here queues no event for the state
            // machine.
            Log.Firebase("Tried to SendVerificationEmail, but Firebase is not ready.", LogType.Normal);
            return;
        }

        Log.Firebase("SendVerificationEmail called.", LogType.Normal);

        // Triple-check they're valid.
        if (CurrentUser == null) CurrentUser = GetAuth().CurrentUser;

        // CurrentUser has just fallen back to the auth instance's user; only when both are null
        // does the error branch run.
        if (CurrentUser != null)
        {
            CurrentUser.SendEmailVerificationAsync().ContinueWith(task =>
            {
                TaskCompletedFilter("SendVerificationEmail", stateMachine, task, () =>
                {
                    // Successfully sent. Do nothing.
                });
            });
        }
        else
        {
            // We shouldn't be here since our checks on buttons, but just in case...
            var message = "Cannot find user to send verification email.";
            Log.Firebase(message, LogType.Error);
            // Only the "Error" arg is set; no event is queued on this path.
            stateMachine.Args.Add("Error", message);
        }
    }

    public static void SendPasswordResetEmail(StateMachine stateMachine, string emailAddress)
    {
        // Exit if firebase is not ready.
        if (!Status.IsReady())
        {
            Log.Firebase("Tried to SendPasswordResetEmail, but Firebase is not ready.", LogType.Normal);
            return;
        }

        Log.Firebase("SendPasswordResetEmail called.", LogType.Normal);
        var auth = GetAuth();
        auth.SendPasswordResetEmailAsync(emailAddress).ContinueWith(task =>
        {
            TaskCompletedFilter("SendPasswordResetEmail", stateMachine, task, () =>
            {
                // Successfully sent, redirect to Menu.
                stateMachine.Args.Add("Error", "Password reset email sent to " + emailAddress);
                // The confirmation text is stored under the "Error" key and paired with a
                // "Refresh" event rather than "Success".
                stateMachine.QueueEvent("Refresh");
            });
        });
    }

    public static bool IsUserEmailVerified()
    {
        var auth = GetAuth();
        // Uses the auth instance's current user; a missing user counts as unverified and logs an
        // error.
        if (auth.CurrentUser == null)
        {
            Log.Firebase("User is null, so cannot be email verified...", LogType.Error);
            return false;
        }

        var user = auth.CurrentUser;
        user.ReloadAsync();
        return user.IsEmailVerified;
    }

    public static void SignOut()
    {
        Log.Firebase("Signing out.", LogType.Normal);
        // The cached user is cleared before the auth sign-out, so checks on CurrentUser see no
        // user from here on.
        CurrentUser = null;
        var auth = GetAuth();
        auth.SignOut();
    }

    // Uses FirebaseUser to create a manageable Jelly User in database.
    public static void PostJellyUser(StateMachine stateMachine)
    {
        if (!Status.IsReady())
        {
            Log.Firebase("Tried to PostJellyUser, but Firebase is not ready.", LogType.Error);
            return;
        }

        // Readiness is checked here, then the write is handed to the dao along with the state
        // machine.
        dao.PutJellyUser(stateMachine);
    }

    // Give a FirebaseUser, we'll grab as much JellyUser data as we can.
    public static void GetJellyUser(StateMachine stateMachine)
    {
        if (!Status.IsReady())
        {
            Log.Firebase("Tried to GetJellyUser, but Firebase is not ready.", LogType.Error);
            return;
        }

        dao.GetJellyUser(stateMachine);
    }

    public static void DeleteJellyTag(string name, string numberId)
    {
        // No readiness check is made. The name is lowercased in the path, so "Bob" and "bob" share
        // one entry, as in CreateJellyTag.
        Log.Firebase("Delete JellyTag with nickname: " + name + ", numberId: " + numberId, LogType.Normal);

        // Grab FirebaseDatabase instance, and get reference to our specific data.
        DatabaseReference reference = GetDb().GetReference("jellyTags/" + name.ToLower());

        // Use transaction to safely update
        reference.RunTransaction(mutableData => {
            // Cast to a dictionary
            var jellyIdList = mutableData.Value as Dictionary<string, object>;
            // The transaction body can run again if the stored value changes underneath. Missing
            // data is committed as it is.
            if (jellyIdList == null)
            {
                // No entry for this nickname, nothing to delete.
                Log.Firebase("No existing user with nickname " + name, LogType.Normal);
                return TransactionResult.Success(mutableData);
            }
            else
            {
                // Name found; if specific numberId is found, delete it.
                Log.Firebase("Found " + name + "#" + numberId + ", deleting it.", LogType.Normal);

                // Removing a numberId that is not present does nothing, so the transaction still
                // succeeds and writes the map back unchanged.
                jellyIdList.Remove(numberId);
                mutableData.Value = jellyIdList;

                return TransactionResult.Success(mutableData);
            }
        });
    }

    // Saves the player's nickname together with a generated numberId that is not yet taken for that nickname.
    public static void CreateJellyTag(StateMachine stateMachine, string nickname)
    {
        // No readiness check is made. GameInfo.playerUser and CurrentUser must already be set,
        // because the transaction body reads both.
        Log.Firebase("Creating JellyTag with nickname: " + nickname, LogType.Normal);

        // Grab FirebaseDatabase instance, and get reference to our specific data.
        DatabaseReference reference = GetDb().GetReference("jellyTags/" + nickname.ToLower());

        // Use transaction to safely update
        reference.RunTransaction(mutableData => {
            // Cast to a dictionary
            var jellyIdList = mutableData.Value as Dictionary<string, object>;
            if (jellyIdList == null)
            {
                // Found a brand new nickname. Make a dictionary with our name and jelly userid inside.
                Log.Firebase("No existing user with nickname " + nickname, LogType.Normal);
                // A new nickname starts from an empty map of numberId to Firebase user id.
                jellyIdList = new Dictionary<string, object>();
            }

            // The number id is reset first, so every run of the transaction body starts its
            // attempts fresh.
            GameInfo.playerUser.ResetNumberId();
            // At most 30 ids are tried. The post-decrement lets the loop run with the counter
            // going from 30 down to 1, which is exactly 30 passes.
            int tryNumberIdCount = 30;
            while (tryNumberIdCount-- > 0)
            {
                GameInfo.playerUser.GenerateNumberId(FirebaseSystem.CurrentUser.UserId);

                // A free id claims the slot: numberId maps to this user's id, and the map is
                // written back. The nickname is also set locally before the transaction commits.
                if (!jellyIdList.ContainsKey(GameInfo.playerUser.GetNumberId()))
                {
                    jellyIdList.Add(GameInfo.playerUser.GetNumberId(), FirebaseSystem.CurrentUser.UserId);
                    mutableData.Value = jellyIdList;
                    GameInfo.playerUser.nickname = nickname;
                    Log.Firebase(String.Format("Successfully added new JellyTag: {0}#{1}", nickname, GameInfo.playerUser.GetNumberId()), LogType.Normal);
                    return TransactionResult.Success(mutableData);
                }
            }

            // No free numberId was found for this nickname.
            var message = "Too many users using this nickname. Please pick a different one.";
            Log.Firebase(message, LogType.Normal);
            // The message goes into "Error" here, also when the body runs again; the task failure
            // path keeps it, as it only adds "Error" when none is there.
            stateMachine.Args["Error"] = message;
            // Aborting leaves the stored map untouched, with no new id added.
            return TransactionResult.Abort();
        }).ContinueWith(task =>
        {
            // On success the tag is already stored, so only "Success" is queued and nothing is
            // added to Args.
            TaskCompletedFilter("CreateJellyTag", stateMachine, task, () =>
            {
                // All good.
                stateMachine.QueueEvent("Success");
            });
        });
    }

    public static void SaveLoadout(StateMachine stateMachine)
    {
        // Hands the work straight to the dao with no readiness check.
        dao.SaveLoadout(stateMachine);
    }

    public static void UploadGameRecord(GameRecord gameRecord)
    {
        if (!Status.IsReady())
        {
            Log.Firebase("Tried to UploadGameRecord, but Firebase is not ready.", LogType.Error);
            return;
        }

        // Generate a unique key for the upload.
        DatabaseReference reference = GetDb().RootReference;
        // Push().Key yields a unique key, and that same key names the record and both watch-list
        // entries.
        string uploadKey = reference.Child("gameRecords").Child(gameRecord.gameType).Child(gameRecord.date).Push().Key;
        Log.Firebase("Uploading game record with key: " + uploadKey, LogType.Normal);

        // Convert local gameRecord to JSON.
        string jsonString = JsonUtility.ToJson(gameRecord);

        // Upload to Database.
        reference.Child("gameRecords").Child(gameRecord.date).Child(gameRecord.gameType).Child(uploadKey).SetRawJsonValueAsync(jsonString);

        // Update our watchlists.
        if (gameRecord.player1.userId != string.Empty)
        {
            // Each watch-list entry stores only the record's title, keyed by date, game type and
            // upload key. These writes, like the record upload, are started without waiting for
            // their result.
            reference.Child("watchLists").Child(gameRecord.player1.userId).Child("myGames").Child(gameRecord.date).Child(gameRecord.gameType).Child(uploadKey).SetValueAsync(gameRecord.GetTitle());
        }
        if (gameRecord.player2.userId != string.Empty)
        {
            reference.Child("watchLists").Child(gameRecord.player2.userId).Child("myGames").Child(gameRecord.date).Child(gameRecord.gameType).Child(uploadKey).SetValueAsync(gameRecord.GetTitle());
        }
    }

    public static void GetWatchList(StateMachine stateMachine)
    {
        if (!Status.IsReady())
        {
            Log.Firebase("Tried to GetWatchList, but Firebase is not ready.", LogType.Error);
            return;
        }

        DatabaseReference reference = GetDb().RootReference;
        // Requires CurrentUser to be set. The read fetches the user's whole myGames subtree at
        // once.
        reference.Child("watchLists").Child(CurrentUser.UserId).Child("myGames").GetValueAsync().ContinueWith(task =>
        {
            TaskCompletedFilter("GetWatchList", stateMachine, task, () =>
            {
                var snapshot = task.Result;
                List<GameRecordDatabaseRef> gameRecordDatabaseRefList = new List<GameRecordDatabaseRef>();
                if (snapshot != null && snapshot.ChildrenCount > 0)
                {
                    // Collect all GameRecords and display them on UI.
                    foreach (DataSnapshot dateChild in snapshot.Children)
                    {
                        foreach (DataSnapshot gameTypeChild in dateChild.Children)
                        {
                            foreach (DataSnapshot uploadKeyChild in gameTypeChild.Children)
                            {
                                // The snapshot nests date, then game type, then upload key, with
                                // the title as the leaf. For example, myGames/<date>/<type>/<key>
                                // = title becomes one GameRecordDatabaseRef(date, type, key,
                                // title).
                                gameRecordDatabaseRefList.Add(new GameRecordDatabaseRef(dateChild.Key, gameTypeChild.Key, uploadKeyChild.Key, uploadKeyChild.Value.ToString()));
                            }
                        }
                    }
                    // Dictionary.Add rejects an existing key, so the list must be removed, for
                    // example with PopArg, before GetWatchList runs again on the same state
                    // machine.
                    stateMachine.Args.Add("GameRecordDatabaseRefList", gameRecordDatabaseRefList);
                    stateMachine.QueueEvent("Success");
                }
                else
                {
                    Log.Firebase("Can't find any recorded games for this user.", LogType.Normal);
                    // An empty watch list is reported as "Fail" with no "Error" arg, unlike task
                    // failures.
                    stateMachine.QueueEvent("Fail");
                }
            });
        });
    }

    // Give a JellyGame's DatabaseRef, returns the GameRecord in stateMachine.
    public static void GetGameRecord(StateMachine stateMachine, GameRecordDatabaseRef gameRecordDatabaseRef)
    {
        if (!Status.IsReady())
        {
            Log.Firebase("Tried to GetGameRecord, but Firebase is not ready.", LogType.Error);
            return;
        }
        // Readiness is checked here; the lookup and its delivery into the state machine are left
        // to the dao.
        dao.GetGameRecord(stateMachine, gameRecordDatabaseRef);
    }

    private static FirebaseAuth GetAuth()
    {
        // The default instances are fetched on every call rather than cached in a field.
        return FirebaseAuth.DefaultInstance;
    }

    private static FirebaseDatabase GetDb()
    {
        return FirebaseDatabase.DefaultInstance;
    }

    public static void ConfigureDb ()
    {
    }
}
