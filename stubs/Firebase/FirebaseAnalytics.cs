// Stand-in for Firebase Analytics (Firebase.Analytics): events are only logged.
using UnityEngine;

namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        public const string EventSignUp = "sign_up";
        public const string ParameterSignUpMethod = "sign_up_method";
        public const string ParameterItemName = "item_name";
        public const string ParameterSource = "source";

        /// <summary>
        /// No name checks here; Firebase drops events whose names break its naming rules.
        /// </summary>
        public static void LogEvent(string name, string parameterName, int parameterValue)
        {
            Debug.Log("FirebaseAnalytics.LogEvent: " + name + " " + parameterName + "=" + parameterValue);
        }

        public static void LogEvent(string name, string parameterName, string parameterValue)
        {
            Debug.Log("FirebaseAnalytics.LogEvent: " + name + " " + parameterName + "=" + parameterValue);
        }
    }
}
