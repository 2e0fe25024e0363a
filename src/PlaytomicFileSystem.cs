/*
 * Backs JsonFx context loading and saving with PlaytomicCloud's local dictionary, storing each
 * context under its key as a parsed object, while Read still loads text files from the application
 * data folder.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class PlaytomicFileSystem : JsonFx.Json.IJsonFileSystem {

	public PlaytomicFileSystem ()
	{
		if (!PlaytomicCloud.IsLoaded)
			Debug.LogError ("PlaytomicCloud is not loaded yet.");
	}

	public string LoadContext (string key)
	{
		if (PlaytomicCloud.HasKey (key)) {
			// Returns the stored object re-serialized to JSON, or null when there is no such key.
			string content = JsonFx.Json.JsonWriter.Serialize (PlaytomicCloud.ObjectForKey (key));
			return content;
		}
		return null;
	}

	public void SaveContext (string key, string content)
	{
			if (PlayerPrefs.HasKey (key)) {
				var dict = JsonFx.Json.JsonReader.Deserialize<Dictionary<string, object>>(content);
				PlaytomicCloud.SetObject (key, dict);
			}
	}

	public string Read (string path)
	{
		return File.ReadAllText(Application.dataPath + "/Data/text/" + path + ".txt");
	}

	public void Write (string path, string content)
	{
		Debug.LogWarning ("PlaytomicFileSystem.Write not Implemented");
	}
}
