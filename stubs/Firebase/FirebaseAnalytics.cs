// Stand-in for Firebase Analytics (Firebase.Analytics.FirebaseAnalytics, Parameter).
// Logs each call and keeps the user id and user properties it was given.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Firebase.Analytics
{
    public class Parameter
    {
        public string Name { get; }
        public string Value { get; }
        public Parameter(string parameterName, string parameterValue) { Name = parameterName; Value = parameterValue; }
        public override string ToString() => Name + "=" + Value;
    }

    public static class FirebaseAnalytics
    {
        public static string UserId { get; private set; }
        public static readonly Dictionary<string, string> UserProperties = new Dictionary<string, string>();

        public static void SetUserId(string userId)
        {
            UserId = userId;
            Debug.Log("FirebaseAnalytics.SetUserId " + userId);
        }

        public static void SetUserProperty(string name, string property)
        {
            UserProperties[name] = property;
            Debug.Log("FirebaseAnalytics.SetUserProperty " + name + "=" + property);
        }

        public static void LogEvent(string name, params Parameter[] parameters)
            => Debug.Log("FirebaseAnalytics.LogEvent " + name + " " + string.Join(", ", (parameters ?? new Parameter[0]).Select(p => p?.ToString())));
    }
}
