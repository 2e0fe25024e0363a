// Stand-in for Firebase Remote Config (Firebase.RemoteConfig: FirebaseRemoteConfig, ConfigValue,
// ConfigInfo, LastFetchStatus, FetchFailureReason). Keeps the defaults it is given; with no server a
// fetch fails (the task faults, Info says Failure/Error) and the values stay the defaults.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Firebase.RemoteConfig
{
    public enum LastFetchStatus { Success, Failure, Pending }
    public enum FetchFailureReason { Invalid, Throttled, Error }

    public struct ConfigValue
    {
        readonly object value;
        internal ConfigValue(object v) { value = v; }
        /// <summary>The value as text; "" for a key that has no value.</summary>
        public string StringValue => value == null ? "" : Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
    }

    public class ConfigInfo
    {
        public LastFetchStatus LastFetchStatus { get; internal set; } = LastFetchStatus.Pending;
        public FetchFailureReason LastFetchFailureReason { get; internal set; } = FetchFailureReason.Invalid;
        public DateTime ThrottledEndTime { get; internal set; }
    }

    public static class FirebaseRemoteConfig
    {
        static readonly Dictionary<string, object> defaults = new Dictionary<string, object>();
        public static ConfigInfo Info { get; } = new ConfigInfo();

        public static void SetDefaults(IDictionary<string, object> defaultsMap)
        {
            foreach (var kv in defaultsMap) defaults[kv.Key] = kv.Value;
            UnityEngine.Debug.Log("FirebaseRemoteConfig.SetDefaults " + defaultsMap.Count + " keys");
        }

        public static Task FetchAsync()
        {
            UnityEngine.Debug.Log("FirebaseRemoteConfig.FetchAsync: no server, fetch fails");
            Info.LastFetchStatus = LastFetchStatus.Failure;
            Info.LastFetchFailureReason = FetchFailureReason.Error;
            return Task.FromException(new InvalidOperationException("Remote Config: no server to fetch from"));
        }

        /// <summary>Nothing was ever fetched, so there is nothing to activate.</summary>
        public static bool ActivateFetched() => false;

        public static ConfigValue GetValue(string key) => new ConfigValue(defaults.TryGetValue(key, out var v) ? v : null);
    }
}
