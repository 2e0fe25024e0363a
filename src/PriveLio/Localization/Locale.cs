/*
 * Localized strings by key from Resources "Locale" (a JSON object of key to text); a key with no
 * text comes back as itself. Callers name it from the global namespace.
 */
using System.Collections.Generic;
using UnityEngine;

public static class Locale
{
	static Dictionary<string, string> _strings;

	public static string GetString(string key)
	{
		if (_strings == null)
		{
			var asset = Resources.Load<TextAsset>("Locale");
			_strings = asset != null ? JsonFx.Json.JsonReader.Deserialize<Dictionary<string, string>>(asset.text) : new Dictionary<string, string>();
		}
		string text;
		return _strings.TryGetValue(key, out text) ? text : key;
	}
}

