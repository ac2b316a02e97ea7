/*
 * Turns log output into per-tag chat logs. Init subscribes to Log.OnLog and registers a FriendData
 * for each fixed tag. Each message logged under a registered tag is then appended to that tag's
 * chat, and errors are also copied into the "Error#LOGD" chat. Each FriendData keeps a rolling
 * window of formatted lines.
 */
using System;
using System.Collections.Generic;

// Generic enough for the scope of this project.
// Acts as a System, but is not internally initialized.

public static class FriendSystem
{
    public static Dictionary<string, FriendData> Friends { get; private set; }
    public static SystemStatus Status { get; private set; }
    
    // Keep only 50 lines in 'chat' on any given friend.
    
    static FriendSystem()
    {
        Friends = new Dictionary<string, FriendData>();
        Status = new SystemStatus();
    }

    public static void Init()
    {
        // The guard runs the subscription once, even if Init is called again. Without it, each
        // message would be recorded twice.
        if (Status.IsUninitialized())
        {
            Log.OnLog += Log_OnLog;
            AddFriend("Error#LOGD");
            AddFriend("Launcher#LOGD");
            AddFriend("Facebook#LOGD");
            AddFriend("Firebase#LOGD");
            AddFriend("Storage#LOGD");
            AddFriend("StateMachine#LOGD");
            AddFriend("GameDirector#LOGD");
            AddFriend("ComputerAI#LOGD");

            Status.SetReady();
        }
    }

    private static void Log_OnLog(string tag, string message, LogType logType)
    {
        // Tags that were never registered are ignored here; only their errors reach a chat,
        // through the copy below.
        if (Friends.ContainsKey(tag))
        {
            Friends[tag].AddMessageFromSelf(message);
        }
        // An error logged under the "Error#LOGD" tag itself is already in that chat.
        if (logType == LogType.Error && tag != "Error#LOGD")
        {
            Friends["Error#LOGD"].AddMessageFromSelf(message);
        }
    }

    private static void AddFriend(string jellyTag)
    {
        // Dictionary.Add throws on a duplicate key, so a tag can be registered only once.
        Friends.Add(jellyTag, new FriendData(jellyTag));
    }
}

public class FriendData
{
    public string jellyTag = "JELLY#TAG";
    public string status = "Online";
    private List<string> chatLogLines = new List<string>();
    private int ChatLogLinesMax = 50;
    
    public FriendData(string jTag)
    {
        jellyTag = jTag;
    }

    public void AddMessageFromSelf(string message)
    {
        AddMessage(jellyTag, message);
    }

    public void AddMessage(string sender, string message)
    {
        // At the cap, the oldest line is removed first, so the count never goes above 50; the 51st
        // message evicts the first.
        if (chatLogLines.Count >= ChatLogLinesMax)
        {
            chatLogLines.RemoveAt(0);
        }
        chatLogLines.Add(String.Format("<color=#00aaffff>{0} - {1}:</color>\n{2}", GetTimestamp(), sender, message));
    }

    public string GetTimestamp()
    {
        // Uses a 24-hour hour together with an AM/PM designator, for example "14:05 PM".
        return DateTime.Now.ToString("HH:mm tt");
    }

    public string GetChatLog()
    {
        string result = string.Empty;
        foreach (string line in chatLogLines)
        {
            // Each line ends with a newline, and an empty log returns an empty string.
            result += line + "\n";
        }
        return result;
    }
}
