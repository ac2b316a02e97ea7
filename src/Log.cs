/*
 * Static logging front end: each category method passes a fixed tag and that category's switch to
 * Output. Every call raises OnLog whatever the switches say, so listeners see all messages. The
 * Unity console gets the line only when its category is enabled or the entry is an error. Types
 * other than Normal go to Debug.LogError and also to a custom Firebase event carrying the message.
 */
using UnityEngine;

public static class Log
{
    public delegate void LogHandler(string tag, string message, LogType logType);
    /// <summary>
    /// Starts with an empty handler, so raising it needs no null check.
    /// </summary>
    public static event LogHandler OnLog = delegate (string a, string b, LogType c) { };

    // Modular logging on and off.
    private static bool isLoggingAI = false;
    private static bool isLoggingUI = false;
    private static bool isLoggingGD = false;
    private static bool isLoggingJU = true;
    private static bool isLoggingFirebase = true;
    private static bool isLoggingFacebook = true;
    private static bool isLoggingLauncher = true;
    private static bool isLoggingState = true;
    private static bool isLoggingNet = true;

    public static void AI(string log, LogType logType = LogType.Normal) { Output("ComputerAI#LOGD", log, isLoggingAI, logType); }

    public static void UI(string log, LogType logType = LogType.Normal) { Output("UI", log, isLoggingUI, logType); }

    public static void GD(string log, LogType logType = LogType.Normal) { Output("GameDirector#LOGD", log, isLoggingGD, logType); }

    public static void JU(string log, LogType logType = LogType.Normal) { Output("JellyUnit", log, isLoggingJU, logType); }

    /// <summary>
    /// Storage has no switch and always prints.
    /// </summary>
    public static void Storage(string log, LogType logType = LogType.Normal) { Output("Storage#LOGD", log, true, logType); }

    public static void Firebase(string log, LogType logType = LogType.Normal) { Output("Firebase#LOGD", log, isLoggingFirebase, logType); }

    public static void Facebook(string log, LogType logType = LogType.Normal) { Output("Facebook#LOGD", log, isLoggingFacebook, logType); }

    public static void Launcher(string log, LogType logType = LogType.Normal) { Output("Launcher", log, isLoggingLauncher, logType); }

    public static void SM(string log, LogType logType = LogType.Normal) { Output("StateMachine#LOGD", log, isLoggingState, logType); }
    
    public static void Net(string log, LogType logType = LogType.Normal) { Output("Net#LOGD", log, isLoggingNet, logType); }

    private static void Output(string tag, string message, bool isEnabled, LogType logType = LogType.Normal)
    {
        OnLog(tag, message, logType);
        // Errors print even when their category is off.
        if (isEnabled || logType == LogType.Error)
        {
            switch (logType)
            {
                case LogType.Normal:
                    Debug.Log(tag + ": " + message);
                    break;

                // Any non-Normal type that reaches this branch is written as an error and
                // reported; the Firebase event holds only the message, without the tag.
                default:
                    Debug.LogError(tag + ": " + message);
                    FirebaseSystem.LogEvent("custom_error_event", "message", message);
                    break;
            }
        }
    }
}
