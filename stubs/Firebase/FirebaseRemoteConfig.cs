// Stand-in for Firebase Remote Config (Firebase.RemoteConfig: FirebaseRemoteConfig, ConfigValue,
// ConfigInfo, LastFetchStatus, FetchFailureReason). The config server is a plain HTTP server on this
// machine: FetchAsync GETs <GAME_HTTP_BASE>/remoteconfig.json (default base http://127.0.0.1:8080),
// one JSON object of key -> string value, and keeps it as the fetched values. ActivateFetched makes
// the fetched values the active ones; GetValue reads the active values, then the defaults.
// The task completes on a worker thread (as the SDK's do), so a ContinueWith on it runs on the
// thread pool; it faults on a connection error, an HTTP error or a body that is not such an object
// (Info then says Failure: Throttled for HTTP 429, Error otherwise).
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text.Json;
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
        /// <summary>The path under GAME_HTTP_BASE that FetchAsync asks for.</summary>
        public const string Path = "/remoteconfig.json";

        static readonly HttpClient client = new HttpClient();
        static readonly object gate = new object();
        static readonly Dictionary<string, object> defaults = new Dictionary<string, object>();
        static Dictionary<string, string> fetched, active = new Dictionary<string, string>();
        public static ConfigInfo Info { get; } = new ConfigInfo();

        public static void SetDefaults(IDictionary<string, object> defaultsMap)
        {
            lock (gate) foreach (var kv in defaultsMap) defaults[kv.Key] = kv.Value;
            UnityEngine.Debug.Log("FirebaseRemoteConfig.SetDefaults " + defaultsMap.Count + " keys");
        }

        public static Task FetchAsync()
        {
            string url = UnityEngine.Application.httpBase + Path;
            UnityEngine.Debug.Log("FirebaseRemoteConfig.FetchAsync " + url);
            return Task.Run(async () =>
            {
                DateTime? throttledUntil = null;
                try
                {
                    using (var res = await client.GetAsync(url))
                    {
                        if ((int)res.StatusCode == 429)
                        {
                            throttledUntil = DateTime.Now + (res.Headers.RetryAfter?.Delta ?? TimeSpan.Zero);
                            throw new InvalidOperationException("Remote Config: fetch throttled");
                        }
                        res.EnsureSuccessStatusCode();
                        var values = new Dictionary<string, string>();
                        using (var doc = JsonDocument.Parse(await res.Content.ReadAsStringAsync()))
                            foreach (var p in doc.RootElement.EnumerateObject())
                                values[p.Name] = p.Value.ValueKind == JsonValueKind.String ? p.Value.GetString() : p.Value.GetRawText();
                        lock (gate) { fetched = values; Info.LastFetchStatus = LastFetchStatus.Success; }
                    }
                }
                catch (Exception e)
                {
                    lock (gate)
                    {
                        Info.LastFetchStatus = LastFetchStatus.Failure;
                        Info.LastFetchFailureReason = throttledUntil.HasValue ? FetchFailureReason.Throttled : FetchFailureReason.Error;
                        if (throttledUntil.HasValue) Info.ThrottledEndTime = throttledUntil.Value;
                    }
                    UnityEngine.Debug.Log("FirebaseRemoteConfig.FetchAsync failed: " + e.Message);
                    throw;
                }
            });
        }

        /// <summary>Makes the last fetched values the active ones; false when there was nothing new to activate.</summary>
        public static bool ActivateFetched()
        {
            lock (gate)
            {
                if (fetched == null) return false;
                active = fetched;
                fetched = null;
                return true;
            }
        }

        public static ConfigValue GetValue(string key)
        {
            lock (gate)
                return new ConfigValue(active.TryGetValue(key, out var s) ? s : defaults.TryGetValue(key, out var v) ? v : null);
        }
    }
}
