/*
 * Persists two JSON files in Unity's persistentDataPath: save.jly with the stone loadout, and
 * user.jly with sign-in details. Init runs once; it loads both files, writes the loadout back in
 * the current format and marks the system ready. Credentials are not written directly. QueuedSave
 * stores one pending entry, and CheckQueue, which the launcher calls every frame, writes it. Files
 * whose version differs or that fail to parse are deleted on load, and the getters return empty
 * strings until user data exists.
 */
using System;
using System.IO;
using UnityEngine;

public class StorageSystem
{
	/// <summary>
	/// Version written into save.jly and required when loading it.
	/// </summary>
	public const int SaveVersion = 2;
	/// <summary>
	/// Version written into user.jly and required when loading it.
	/// </summary>
	public const int UserVersion = 3;

    /// <summary>
    /// Holds at most one pending credential write; a newer QueuedSave replaces one not yet written.
    /// </summary>
    private static QueuedSaveInfo queuedSaveInfo = new QueuedSaveInfo();
    public static SystemStatus Status { get; private set; }
    /// <summary>
    /// Null until a valid user file is loaded or a queued save is written; DeleteData sets it back
    /// to null.
    /// </summary>
    private static MyUserData userData;

    static StorageSystem()
	{
        Status = new SystemStatus();
    }

    public static void Init()
    {
        if (Status.IsUninitialized())
        {
            // Load runs before Save, so an existing loadout is read into the player before being
            // written back, and a rejected save file is replaced by the current loadout.
            Load();
            Save();

            Log.Storage("Ready.");
            Status.SetReady();
            // Any entry queued before initialization is dropped here.
            queuedSaveInfo.Clear();
        }
    }

    public static void CheckQueue()
    {
        string queuedEmail = queuedSaveInfo.email;
        string queuedPassword = queuedSaveInfo.password;
        string queuedFBToken = queuedSaveInfo.facebookAccessToken;
        // The entry is cleared before writing, so each queued entry is written at most once.
        queuedSaveInfo.Clear();

        // A Facebook token takes priority over email and password; the email is stored with it and
        // the password is left empty.
        if (!string.IsNullOrEmpty(queuedFBToken))
        {
            SaveUserWithFacebook(queuedEmail, queuedFBToken);
            return;
        }

        // An email login is written only when both fields are present. An entry with neither is a
        // no-op, which is the usual case each frame.
        if (!string.IsNullOrEmpty(queuedEmail) && !string.IsNullOrEmpty(queuedPassword))
        {
            SaveUserWithEmail(queuedEmail, queuedPassword);
            return;
        }
    }

    private static string GetSavePath()
    {
        return Application.persistentDataPath + "/save.jly";
    }

    private static string GetUserPath()
    {
        return Application.persistentDataPath + "/user.jly";
    }

    // Main StoneLoadout save/load. Does not use email & password.
    public static void Save()
    {
        Log.Storage("Saving data...");
        try
        {
            // The version field comes from its initializer, so every written file passes Load's
            // version check.
            MySaveData data = new MySaveData();
            data.stoneLoadout = GameInfo.playerUser.GetLoadoutArray();
            File.WriteAllText(GetSavePath(), JsonUtility.ToJson(data));
        }
        catch (Exception e)
        {
            Log.Storage("Exception: " + e.Message);
        }
    }

    private static void SaveUserWithEmail(string newEmail, string newPassword)
    {
        Log.Storage("Saving user with email...");

        // A fresh object replaces the cached data, so the getters reflect the write at once, and
        // the unused credential is stored as empty.
        userData = new MyUserData();
        userData.email = newEmail;
        userData.password = newPassword;
        userData.facebookAccessToken = string.Empty;

        File.WriteAllText(GetUserPath(), JsonUtility.ToJson(userData));
    }

    private static void SaveUserWithFacebook(string newEmail, string accessToken)
    {
        Log.Storage("Saving user with Facebook...");

        userData = new MyUserData();
        userData.email = newEmail;
        userData.password = string.Empty;
        userData.facebookAccessToken = accessToken;

        File.WriteAllText(GetUserPath(), JsonUtility.ToJson(userData));
    }

    public static void Load()
    {
        if (File.Exists(GetUserPath()))
        {
            Log.Storage("Loading user data.");
            bool isError = false;

            try
            {
                MyUserData data = JsonUtility.FromJson<MyUserData>(File.ReadAllText(GetUserPath()));

                // A null result or a different version counts as bad format.
                if (data != null && data.version == UserVersion)
                {
                    Log.Storage("User data has good format.");
                    userData = data;
                }
                else
                {
                    Log.Storage("User data has bad format.");
                    isError = true;
                }
            }
            catch (Exception e)
            {
                Log.Storage("Exception: " + e.Message);
                isError = true;
            }

            if (isError)
            {
                // Rejected files are deleted, and userData keeps whatever value it had before.
                File.Delete(GetUserPath());
            }
        }
        else
        {
            Log.Storage("No user data found.");
        }

        if (File.Exists(GetSavePath()))
        {
            Log.Storage("Loading save data.");
            bool isError = false;

            try
            {
                MySaveData data = JsonUtility.FromJson<MySaveData>(File.ReadAllText(GetSavePath()));

                if (data != null && data.version == SaveVersion)
                {
                    Log.Storage("Save data has good format.");
                    // A good save file replaces the current user's loadout.
                    GameInfo.playerUser.SetLoadout(data.stoneLoadout);
                }
                else
                {
                    Log.Storage("Save data has bad format.");
                    isError = true;
                }
            }
            catch (Exception e)
            {
                Log.Storage("Exception: " + e.Message);
                isError = true;
            }

            if (isError)
            {
                File.Delete(GetSavePath());
            }
        }
    }

    public static void DeleteData()
    {
        if (File.Exists(GetUserPath()))
        {
            Log.Storage("Deleting user data.");
            File.Delete(GetUserPath());
            // Only removing the user file clears the cached data; if that file is absent, userData
            // is left unchanged.
            userData = null;
        }

        if (File.Exists(GetSavePath()))
        {
            Log.Storage("Deleting save data.");
            File.Delete(GetSavePath());
        }
    }

    public static bool IsUserDataLoaded()
    {
        return userData != null;
    }

    public static string GetUserEmail()
    {
        return IsUserDataLoaded() ? userData.email : string.Empty;
    }

    public static string GetUserPassword()
    {
        return IsUserDataLoaded() ? userData.password : string.Empty;
    }

    public static string GetUserFacebookAccessToken()
    {
        return IsUserDataLoaded() ? userData.facebookAccessToken : string.Empty;
    }

    public static void QueuedSave(QueuedSaveInfo info)
    {
        // The log shows the email but masks a present password or token as ****; absent ones print
        // as empty.
        Log.Storage(String.Format("Queueing save: {0}, {1}, {2}", info.email,
            string.IsNullOrEmpty(info.password) ? string.Empty : "****",
            string.IsNullOrEmpty(info.facebookAccessToken) ? string.Empty : "****"));
        queuedSaveInfo = info;
    }
}

public struct QueuedSaveInfo
{
    public string email;
    public string password;
    public string facebookAccessToken;

    public QueuedSaveInfo(string email, string password,
        string facebookAccessToken)
    {
        this.email = email;
        this.password = password;
        this.facebookAccessToken = facebookAccessToken;
    }

    /// <summary>
    /// Sets empty strings rather than null; CheckQueue's IsNullOrEmpty treats both the same.
    /// </summary>
    public void Clear()
    {
        email = string.Empty;
        password = string.Empty;
        facebookAccessToken = string.Empty;
    }
}

public class SystemStatus
{
    /// <summary>
    /// Uninitialized is the first member, so a new SystemStatus starts uninitialized.
    /// </summary>
    private enum SystemStatusCode { Uninitialized, Ready, Error }
    private SystemStatusCode status;

    public bool IsUninitialized() => status == SystemStatusCode.Uninitialized;

    public bool IsReady() => status == SystemStatusCode.Ready;

    public bool IsError() => status == SystemStatusCode.Error;

    public void SetReady() => status = SystemStatusCode.Ready;

    public void SetError() => status = SystemStatusCode.Error;

    public void SetUninitialized() => status = SystemStatusCode.Uninitialized;
}

[Serializable]
class MySaveData
{
    /// <summary>
    /// Defaults to the current constant, so newly created objects serialize with a version that
    /// Load accepts.
    /// </summary>
    public int version = StorageSystem.SaveVersion;
    public StoneType[] stoneLoadout = new StoneType[] { StoneType.AxeLeft,
        StoneType.AxeRight, StoneType.Bomb, StoneType.Weight };
}

[Serializable]
class MyUserData
{
    public string email;
    public string password;
    public string facebookAccessToken;
    public int version = StorageSystem.UserVersion;
}
