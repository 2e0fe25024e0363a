// Stands in for the MiniJSON JSON helpers the game calls: Prime31's `MiniJSON.jsonEncode` with the
// string extension `arrayListFromJson()`. The work is handed on to Newtonsoft.Json.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class MiniJSON
{
	public static string jsonEncode(object json) => JsonConvert.SerializeObject(json);

	/// <summary>Objects become Dictionary&lt;string, object&gt;, arrays List&lt;object&gt;, numbers long or double; null on bad input.</summary>
	public static object jsonDecode(string json)
	{
		try { return string.IsNullOrEmpty(json) ? null : Plain(JToken.Parse(json)); } catch (JsonException) { return null; }
	}

	static object Plain(JToken j) => j switch
	{
		JObject o => o.Properties().ToDictionary(p => p.Name, p => Plain(p.Value)),
		JArray a => a.Select(Plain).ToList(),
		JValue v => v.Value,
		_ => null
	};
}

public static class MiniJsonExtensions
{
	/// <summary>The JSON array in the string as an ArrayList, or null when it is not one.</summary>
	public static ArrayList arrayListFromJson(this string json) => MiniJSON.jsonDecode(json) is List<object> l ? new ArrayList(l) : null;
}
