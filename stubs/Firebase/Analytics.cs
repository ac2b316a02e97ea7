// Stand-in for Firebase.Analytics: each event goes to the log.
using UnityEngine;

namespace Firebase.Analytics
{
    /// <summary>
    /// Writes each event and parameters to Unity's log; unlike Firebase Analytics, which records
    /// events for upload, this stub sends nothing.
    /// </summary>
    public class Parameter
    {
        readonly string name;
        readonly long value;

        public Parameter(string parameterName, long parameterValue)
        {
            name = parameterName;
            value = parameterValue;
        }

        public override string ToString() => name + "=" + value;
    }

    public static class FirebaseAnalytics
    {
        public static string EventLevelStart => "level_start";
        public static string EventLevelEnd => "level_end";
        public static string ParameterLevelName => "level_name";
        public static string ParameterSuccess => "success";

        public static void LogEvent(string name, params Parameter[] parameters)
        {
            Debug.Log("Analytics: " + name + " " + string.Join(", ", (object[])parameters));
        }

        public static void LogEvent(string name, string parameterName, long parameterValue)
        {
            Debug.Log("Analytics: " + name + " " + parameterName + "=" + parameterValue);
        }

        public static void LogEvent(string name, string parameterName, string parameterValue)
        {
            Debug.Log("Analytics: " + name + " " + parameterName + "=" + parameterValue);
        }
    }
}
