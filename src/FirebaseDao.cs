/*
 * Reads and writes a player's user record and game records in the Firebase Realtime Database in
 * two ways: RealtimeDao through the Firebase SDK, and RestDao through HTTP calls made with
 * RestClient. Reads report back through the StateMachine passed in, adding the raw JSON to its
 * Args under JellyUserJson or GameRecordJson and queuing Success or Fail. Each RestDao request
 * first asks for a fresh ID token and queues itself as a handler. UpdateTokenHandlers must then be
 * called repeatedly, because it runs those handlers one per call once the token has arrived. Both
 * classes key user data by the current user's UserId under users.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Firebase.Auth;
using Firebase.Database;
using Proyecto26;

public class RealtimeDao : IDao
{
    private static FirebaseDatabase GetDb()
    {
        return FirebaseDatabase.DefaultInstance;
    }

    public void GetJellyUser(StateMachine stateMachine)
    {
        FirebaseUser currentUser = FirebaseAuth.DefaultInstance.CurrentUser;
        // Without a current user it fails at once and sends no request.
        if (currentUser == null)
        {
            Log.Firebase("CurrentUser is null before GetJellyUser...", LogType.Error);
            stateMachine.QueueEvent("Fail");
            return;
        }

        // Reference the user's info in JSON.
        FirebaseDatabase database = GetDb();
        string path = "users/" + currentUser.UserId;
        Log.Firebase("GetJellyUser (realtime) at: " + path, LogType.Normal);
        database.GetReference(path).GetValueAsync().ContinueWith(task =>
        {
            // Canceled and faulted are tested first because a task's IsCompleted is also true in
            // those end states.
            if (task.IsCanceled)
            {
                Log.Firebase("GetJellyUser (realtime) canceled by user.", LogType.Error);
                stateMachine.QueueEvent("Fail");
            }
            else if (task.IsFaulted)
            {
                Log.Firebase("GetJellyUser (realtime) error: " + task.Exception, LogType.Error);
                stateMachine.QueueEvent("Fail");
            }
            else if (task.IsCompleted)
            {
                DataSnapshot snapshot = task.Result;
                Log.Firebase("GetJellyUser (realtime) completed.", LogType.Normal);

                string json = snapshot.GetRawJsonValue();
                stateMachine.Args.Add("JellyUserJson", json);
                stateMachine.QueueEvent("Success");
            }
        });
    }

    public void PutJellyUser(StateMachine stateMachine)
    {
        // Get db and prepare the data to send.
        DatabaseReference db = GetDb().RootReference;
        // The email is copied from the current user onto playerUser before serialising, so the
        // stored record carries it.
        GameInfo.playerUser.email = FirebaseSystem.CurrentUser.Email;
        string json = JsonUtility.ToJson(GameInfo.playerUser);
        Log.Firebase("PostJellyUser: " + json, LogType.Normal);

        // Post data to db.
        db.Child("users").
            Child(FirebaseSystem.CurrentUser.UserId).
            SetRawJsonValueAsync(json).ContinueWith(task => {
                // Nothing more is done on success; how the outcome reaches stateMachine is left to
                // FirebaseSystem.TaskCompletedFilter.
                FirebaseSystem.TaskCompletedFilter("PostJellyUser", stateMachine, task, () =>
                {
                });
            });
    }

    public void GetGameRecord(StateMachine stateMachine, GameRecordDatabaseRef gameRecordDatabaseRef)
    {
        // Reference the game record's info in JSON.
        string path = "gameRecords/" + gameRecordDatabaseRef.Date + "/" + gameRecordDatabaseRef.GameMode + "/" + gameRecordDatabaseRef.Key;
        Log.Firebase("GetGameRecord (realtime) at: " + path, LogType.Normal);
        GetDb().GetReference(path).GetValueAsync().ContinueWith(task =>
        {
            if (task.IsCanceled)
            {
                Log.Firebase("GetGameRecord (realtime) canceled by user.", LogType.Error);
                stateMachine.QueueEvent("Fail");
            }
            else if (task.IsFaulted)
            {
                Log.Firebase("GetGameRecord (realtime) error: " + task.Exception, LogType.Error);
                stateMachine.QueueEvent("Fail");
            }
            else if (task.IsCompleted)
            {
                Log.Firebase("GetGameRecord (realtime) completed.", LogType.Normal);
                stateMachine.Args.Add("GameRecordJson", task.Result.GetRawJsonValue());
                stateMachine.QueueEvent("Success");
            }
        });
    }

    public void SaveLoadouts()
    {
        DatabaseReference db = GetDb().RootReference;
        Log.Firebase("Saving loadouts: " + GameInfo.playerUser.loadouts, LogType.Normal);
        // Writes only the loadouts child of the user; the returned task is not observed, and no
        // state machine is told of the result.
        db.Child("users").
            Child(FirebaseAuth.DefaultInstance.CurrentUser.UserId).
            Child("loadouts").
            SetValueAsync(GameInfo.playerUser.loadouts);
    }
}

public class RestDao {
    /// <summary>
    /// Runs at most one queued handler per call, and only once a token is set. When the queue
    /// empties the token is cleared, so the next request waits for its own refresh. For example,
    /// two requests queued before the token arrives run on two successive calls with the same
    /// token.
    /// </summary>
    public void UpdateTokenHandlers()
    {
        if (tokenHandlerQueue.Count > 0 && idToken != string.Empty)
        {
            tokenHandlerQueue.Dequeue().Invoke(idToken);
            if (tokenHandlerQueue.Count == 0)
            {
                idToken = string.Empty;
            }
        }
    }

    public string GetRootUrl()
    {
        // The player Shell sets this variable when it is missing, so requests go to the local
        // server it names.
        return Environment.GetEnvironmentVariable("JELLY_DATABASE_URL") ?? "https://sample-project.firebaseio.example/";
    }

    /// <summary>
    /// GetQuerySuffix("t", "PATCH") gives ".json?auth=t&amp;x-http-method-override=PATCH"; with no
    /// override it gives ".json?auth=t".
    /// </summary>
    private string GetQuerySuffix(string idToken, string methodOverride = "")
    {
        if (!methodOverride.Equals(string.Empty))
        {
            methodOverride = "&x-http-method-override=" + methodOverride;
        }

        return ".json?auth=" + idToken + methodOverride;
    }

    private void RefreshToken(StateMachine stateMachine)
    {
        // Passing true forces a new token rather than a cached one. Only the completed branch sets
        // idToken, and the queued handlers run later from UpdateTokenHandlers, not from here.
        FirebaseSystem.CurrentUser.TokenAsync(true).ContinueWith(task =>
        {
            if (task.IsCanceled)
            {
                Log.Firebase("TokenAsync was canceled.", LogType.Error);
                // The handler queued for this request must not run on a later token.
                tokenHandlerQueue.Clear();
                // stateMachine may be null, and then the failure is only logged.
                if (stateMachine != null)
                {
                    stateMachine.QueueEvent("Fail");
                }
            }
            else if (task.IsFaulted)
            {
                Log.Firebase("TokenAsync encountered an error: " + task.Exception, LogType.Error);
                tokenHandlerQueue.Clear();
                if (stateMachine != null)
                {
                    stateMachine.QueueEvent("Fail");
                }
            }
            else if (task.IsCompleted)
            {
                idToken = task.Result;
                Log.Firebase("TokenAsync completed successfully.", LogType.Normal);
            }
        });
    }

    public void GetJellyUser(StateMachine stateMachine)
    {
        // The refresh is started before the handler is queued; the handler does nothing until
        // UpdateTokenHandlers sees the token.
        RefreshToken(stateMachine);

        tokenHandlerQueue.Enqueue((idToken) =>
        {
            string url = GetRootUrl() + "users/" + FirebaseSystem.CurrentUser.UserId + GetQuerySuffix(idToken);
            Log.Firebase("GetJellyUser (REST)...", LogType.Normal);
            RestClient.Get(url).Then(response => {
                Log.Firebase("GetJellyUser (REST) status code: " + response.StatusCode, LogType.Normal);
                Log.Firebase("GetJellyUser (REST) JSON: " + response.Text, LogType.Normal);
                stateMachine.Args.Add("JellyUserJson", response.Text);
                stateMachine.QueueEvent("Success");
            }).Catch(error => {
                Log.Firebase("GetJellyUser (REST) error: " + error.Message, LogType.Error);
                stateMachine.QueueEvent("Fail");
            });
        });
    }

    public void PutJellyUser(StateMachine stateMachine)
    {
        RefreshToken(stateMachine);
        
        tokenHandlerQueue.Enqueue((idToken) =>
        {
            string url = GetRootUrl() + "users/" + FirebaseSystem.CurrentUser.UserId + GetQuerySuffix(idToken);
            Log.Firebase("PostJellyUser (REST)...", LogType.Normal);

            GameInfo.playerUser.email = FirebaseSystem.CurrentUser.Email;
            string body = JsonUtility.ToJson(GameInfo.playerUser);
            // PUT replaces this user's whole node; neither success nor failure queues an event on
            // stateMachine.
            RestClient.Put(url, body).Then(response => {
                Log.Firebase("PostJellyUser (REST) status code: " + response.StatusCode, LogType.Normal);
            });
        });
    }

    public void GetGameRecord(StateMachine stateMachine, GameRecordDatabaseRef gameRecordDatabaseRef)
    {
        RefreshToken(stateMachine);
        
        tokenHandlerQueue.Enqueue((idToken) =>
        {
            string url = GetRootUrl() + "gameRecords/" + gameRecordDatabaseRef.Date + "/" + gameRecordDatabaseRef.GameMode + "/" + 
                gameRecordDatabaseRef.Key + GetQuerySuffix(idToken);

            Log.Firebase("GetGameRecord (REST)...", LogType.Normal);
            RestClient.Get(url).Then(response => {
                Log.Firebase("GetGameRecord (REST) status code: " + response.StatusCode, LogType.Normal);

                stateMachine.Args.Add("GameRecordJson", response.Text);
                stateMachine.QueueEvent("Success");
            }).Catch(error => {
                Log.Firebase("GetGameRecord (REST) error: " + error.Message, LogType.Error);
                stateMachine.QueueEvent("Fail");
            });
        });
    }

    public void SaveLoadout(StateMachine stateMachine)
    {
        RefreshToken(stateMachine);

        tokenHandlerQueue.Enqueue((idToken) =>
        {
            // This is a POST with a PATCH override, so only the loadouts key is merged into the
            // user node and its other fields stay; the Database server under stubs treats the
            // override the same way.
            string url = GetRootUrl() + "users/" + FirebaseSystem.CurrentUser.UserId + GetQuerySuffix(idToken, "PATCH");
            string body = "{\"loadouts\":" + GameInfo.playerUser.GetLoadoutJson() + "}";
            RestClient.Post(url, body).Then(response => {
                Log.Firebase("SaveLoadout (REST) status code: " + response.StatusCode, LogType.Normal);
            });
        });
    }

    /// <summary>
    /// Empty means there is no token yet; RefreshToken sets it, and UpdateTokenHandlers clears it
    /// once its queue is empty.
    /// </summary>
    private string idToken = string.Empty;
    /// <summary>
    /// Requests waiting for a token, run first in, first out.
    /// </summary>
    Queue<TokenHandler> tokenHandlerQueue = new Queue<TokenHandler>();

    delegate void TokenHandler(string token);
}
