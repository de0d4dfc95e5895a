// Replacement for the Firebase Remote Config server: a JSON file named by REMOTE_CONFIG_FILE
// (key -> string value; an object or number value is taken as its JSON text) is what a fetch
// reads. Plain stand-in for Firebase Analytics: LogEvent logs a line. Tasks complete at once.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase
{
    public enum DependencyStatus { Available }

    public static class FirebaseApp
    {
        /// <summary>
        /// Always completes at once with Available; the Firebase SDK can also report a missing or
        /// outdated dependency status.
        /// </summary>
        public static Task<DependencyStatus> CheckAndFixDependenciesAsync() => Task.FromResult(DependencyStatus.Available);
    }
}

namespace Firebase.RemoteConfig
{
    public enum LastFetchStatus { Success, Failure, Pending }
    public enum FetchFailureReason { Invalid, Throttled, Error }

    public struct ConfigValue
    {
        public string StringValue { get; internal set; }
    }

    public class ConfigInfo
    {
        public LastFetchStatus LastFetchStatus { get; internal set; } = LastFetchStatus.Pending;
        public FetchFailureReason LastFetchFailureReason { get; internal set; } = FetchFailureReason.Invalid;
        public DateTime FetchTime { get; internal set; }
        public DateTime ThrottledEndTime { get; internal set; }
    }

    public static class FirebaseRemoteConfig
    {
        // Each dictionary is built whole and then published, so the continuations of the game's
        // tasks (thread pool) and the main thread may read them at any time.
        static Dictionary<string, string> defaults, fetched, active;
        public static ConfigInfo Info { get; private set; } = new ConfigInfo();

        static FirebaseRemoteConfig()
        {
            Engine.Resetting += () => { defaults = fetched = active = null; Info = new ConfigInfo(); };
        }

        public static void SetDefaults(IDictionary<string, object> values)
        {
            var d = new Dictionary<string, string>();
            foreach (var p in values) d[p.Key] = p.Value?.ToString();
            defaults = d;
        }

        /// <summary>
        /// cacheExpiration is ignored and the file is read again on every call. Firebase instead
        /// keeps serving cached values younger than that span and can report a throttled fetch,
        /// which never happens here.
        /// </summary>
        public static Task FetchAsync(TimeSpan cacheExpiration)
        {
            var info = new ConfigInfo();
            try
            {
                var d = new Dictionary<string, string>();
                using var doc = JsonDocument.Parse(File.ReadAllText(Environment.GetEnvironmentVariable("REMOTE_CONFIG_FILE")));
                foreach (var p in doc.RootElement.EnumerateObject())
                    d[p.Name] = p.Value.ValueKind == JsonValueKind.String ? p.Value.GetString() : p.Value.GetRawText();
                fetched = d;
                info.LastFetchStatus = LastFetchStatus.Success;
                info.FetchTime = DateTime.Now;
                Info = info;
                return Task.CompletedTask;
            }
            catch (Exception e)
            {
                info.LastFetchStatus = LastFetchStatus.Failure;
                info.LastFetchFailureReason = FetchFailureReason.Error;
                info.FetchTime = Info.FetchTime;
                Info = info;
                return Task.FromException(e);
            }
        }

        public static bool ActivateFetched()
        {
            var f = fetched;
            if (f == null) return false;
            active = f;
            fetched = null;
            return true;
        }

        public static ConfigValue GetValue(string key)
        {
            string v = null;
            if (active == null || !active.TryGetValue(key, out v)) defaults?.TryGetValue(key, out v);
            return new ConfigValue { StringValue = v ?? string.Empty };
        }
    }
}

namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        public static void LogEvent(string name, string parameterName, long parameterValue) => Log(name, parameterName, parameterValue);
        public static void LogEvent(string name, string parameterName, string parameterValue) => Log(name, parameterName, parameterValue);
        static void Log(string name, string parameterName, object value) => Debug.Log("[Analytics] " + name + " " + parameterName + "=" + value);
    }
}
