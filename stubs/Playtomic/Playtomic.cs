// Stand-in for the Playtomic C# client for Unity (Playtomic, PRequest, PResponse, PDictionary,
// PlayerScore, PLeaderboardOptions, leaderboards and player vars). There is no Playtomic server:
// the client keeps player vars and leaderboard records in a JSON file,
// Application.persistentDataPath/playtomic.json, and answers through the callbacks it is given.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;

public class Playtomic : MonoBehaviour
{
    /// <summary>The client's object, a host for the callers' coroutines; set by Initialize.</summary>
    public static Playtomic API { get; private set; }
    public static PLeaderboards Leaderboards { get; } = new PLeaderboards();

    public static void Initialize(string publickey, string privatekey, string apiurl)
    {
        PRequest.PUBLICKEY = publickey;
        PRequest.PRIVATEKEY = privatekey;
        Debug.Log("Playtomic.Initialize " + publickey + " (stand-in: local file, " + apiurl + " is not used)");
        if (API == null)
        {
            var go = new GameObject("Playtomic");
            DontDestroyOnLoad(go);
            API = go.AddComponent<Playtomic>();
        }
    }
}

public class PDictionary : Dictionary<string, object> { }

public class PResponse
{
    public bool success;
    public string errormessage;
    public Dictionary<string, object> json = new Dictionary<string, object>();
}

public class PlayerScore
{
    public string playername, playerid, table;
    public long points;
    public PDictionary fields = new PDictionary();
    public bool allowduplicates;
}

public class PLeaderboardOptions
{
    public string table, playerid;
}

public class PLeaderboards
{
    /// <summary>Keeps one score per player and table unless duplicates are allowed; a lower score
    /// does not replace a higher one.</summary>
    public void Save(PlayerScore score, Action<PResponse> callback)
    {
        var store = PStore.Load();
        var rows = PStore.Rows(store, "leaderboards");
        var same = rows.Children<JObject>().Where(r => (string)r["publickey"] == PRequest.PUBLICKEY && (string)r["table"] == score.table && (string)r["playerid"] == score.playerid).ToList();
        var response = new PResponse { success = true };
        if (!score.allowduplicates && same.Any(r => (long)r["points"] > score.points))
            response = new PResponse { success = false, errormessage = "A better score is already saved" };
        else
        {
            if (!score.allowduplicates) same.ForEach(r => r.Remove());
            rows.Add(new JObject { ["publickey"] = PRequest.PUBLICKEY, ["table"] = score.table, ["playerid"] = score.playerid,
                ["playername"] = score.playername, ["points"] = score.points, ["fields"] = JObject.FromObject(score.fields ?? new PDictionary()) });
            PStore.Save(store);
        }
        callback?.Invoke(response);
    }

    public void List(PLeaderboardOptions options, Action<List<PlayerScore>, int, PResponse> callback)
    {
        var scores = PStore.Rows(PStore.Load(), "leaderboards").Children<JObject>()
            .Where(r => (string)r["publickey"] == PRequest.PUBLICKEY && (string)r["table"] == options.table
                && (string.IsNullOrEmpty(options.playerid) || (string)r["playerid"] == options.playerid))
            .OrderByDescending(r => (long)r["points"])
            .Select(r =>
            {
                var s = new PlayerScore { table = (string)r["table"], playerid = (string)r["playerid"], playername = (string)r["playername"], points = (long)r["points"] };
                foreach (var p in ((JObject)r["fields"]).Properties()) s.fields[p.Name] = PStore.Plain(p.Value);
                return s;
            }).ToList();
        callback?.Invoke(scores, scores.Count, new PResponse { success = true });
    }
}

public static class PRequest
{
    public static string PUBLICKEY, PRIVATEKEY;
    static readonly Dictionary<WWW, PResponse> answers = new Dictionary<WWW, PResponse>();

    /// <summary>Carries out the request on the local store at once; the WWW returned only reads
    /// the store file back, and Process hands out the answer kept for it.</summary>
    public static WWW Prepare(string section, string action, Dictionary<string, object> postdata)
    {
        var response = PStore.Handle(section, action, JObject.FromObject(postdata ?? new Dictionary<string, object>()));
        var www = new WWW(new Uri(PStore.FilePath).AbsoluteUri);
        answers[www] = response;
        return www;
    }

    public static PResponse Process(WWW www)
    {
        if (www != null && answers.Remove(www, out var response)) return response;
        return new PResponse { success = false, errormessage = "Unknown request" };
    }
}

static class PStore
{
    public static string FilePath => Path.Combine(Application.persistentDataPath, "playtomic.json");

    public static JObject Load() => File.Exists(FilePath) ? JObject.Parse(File.ReadAllText(FilePath)) : new JObject();

    public static void Save(JObject store)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
        File.WriteAllText(FilePath, store.ToString());
    }

    public static JArray Rows(JObject store, string name) => (JArray)(store[name] ??= new JArray());

    /// <summary>JSON as the client hands it out: objects as Dictionary, arrays as object[].</summary>
    public static object Plain(JToken t) => t switch
    {
        JObject o => o.Properties().ToDictionary(p => p.Name, p => Plain(p.Value)),
        JArray a => a.Select(Plain).ToArray(),
        JValue v => v.Value,
        _ => null
    };

    /// <summary>Player vars ("playervars" section): save, load/single, and query (select/update).</summary>
    public static PResponse Handle(string section, string action, JObject post)
    {
        if (section != "playervars") return new PResponse { success = false, errormessage = "Unknown section " + section };
        var store = Load();
        var rows = Rows(store, "playervars");
        var filter = action == "query" ? (JObject)post["filter"] ?? new JObject() : post;
        string name = (string)filter["name"], playerid = (string)filter["playerid"] ?? (string)post["playerid"];
        var row = rows.Children<JObject>().FirstOrDefault(r => (string)r["publickey"] == PRequest.PUBLICKEY && (string)r["name"] == name && (string)r["playerid"] == playerid);
        var response = new PResponse { success = true };

        if (action == "save" || (action == "query" && (string)post["method"] == "update"))
        {
            if (row == null) rows.Add(row = new JObject { ["publickey"] = PRequest.PUBLICKEY, ["playerid"] = playerid, ["name"] = name, ["value"] = new JObject() });
            if (action == "save") row["value"] = post["value"] ?? new JObject();
            else foreach (var set in ((JObject)post["doc"]?["$set"] ?? new JObject()).Properties())
                {
                    var keys = set.Name.Split('.');
                    JObject at = row;
                    foreach (var k in keys.Take(keys.Length - 1))
                        at = at[k] as JObject ?? (JObject)(at[k] = new JObject());
                    at[keys.Last()] = set.Value;
                }
            Save(store);
        }
        else if (action == "load" || action == "single" || action == "query")
        {
            // Nothing saved under that name: an answer without "playervars".
            if (row != null)
                response.json["playervars"] = new[] { (Dictionary<string, object>)Plain(new JObject { ["name"] = name, ["value"] = row["value"] }) };
        }
        else response = new PResponse { success = false, errormessage = "Unknown action " + action };
        return response;
    }
}
