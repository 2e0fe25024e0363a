/*
 * Keeps an in-memory copy of the player's cloud save, which is the "gameData" record in the
 * playervars section, and exposes typed get and set accessors over it. LoadAllData fills localDict
 * and sets isLoaded, the accessors assert isLoaded, and SaveAllData uploads the whole dictionary.
 * SaveUserDataToCloud and LoadUserDataFromCloud move all contexts between local storage and that
 * record by swapping the JsonFx file system around ContextPoolAdapter calls, after an optional
 * confirmation naming the last saving device. LoadGameVariable and SaveGameVariable read or update
 * one shared record anonymously, using a dotted path. Every request runs as a coroutine on
 * Playtomic.API and reports through a callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using static PriveLio.Context;
using PriveLio.Diagnostics;

using JsonSerializer = JsonFx.Json.JsonWriter;
using JsonDeserializer = JsonFx.Json.JsonReader;

using Facebook.Unity;

public static class PlaytomicCloud
{
	/// <summary>
	/// The private key passed to Initialize is the app ID with this suffix appended.
	/// </summary>
	const string PRIVATE_KEY = "_private";
	const string API_URL = "http://playtomic.example:3000/";
	const string SECTION = "playervars";

	const string SAVE = "save";
	const string LOAD = "load";
	const string QUERY = "query";
	const string LOADSINGLE = "single";

	/// <summary>
	/// isLoaded becomes true only when a load succeeds and its record parses. isLoading is true
	/// while a LoadAllData request is in flight, and loadUserDataFromCloudInternal polls it.
	/// </summary>
	static bool isLoaded = false;
	static bool isLoading = false;
	/// <summary>
	/// Holds the "value" of the gameData record. A successful load replaces the whole object.
	/// </summary>
	static Dictionary<string,object> localDict = new Dictionary<string, object>();

	/// <summary>
	/// Runs once, before the first use of any member, so Playtomic is set up before any request
	/// starts.
	/// </summary>
	static PlaytomicCloud() {
		Playtomic.Initialize(BMPlatform.appID, BMPlatform.appID + PRIVATE_KEY, API_URL);
	}

	// Prepare Playtomic Server Request (save/load/query)
	static IEnumerator SendSaveLoadRequest(string section, string action, Dictionary<string, object> postdata, bool anonymousQuery, System.Action<Dictionary<string, object>, PResponse> callback)
	{
		// A non-anonymous request needs a Facebook login. This prompts once and yields a frame at
		// a time until the login callback fires. If the player is still not logged in, the
		// callback gets a null dict and success false.
		if(! anonymousQuery && !FB.IsLoggedIn)
		{
			bool answered = false;
			FB.LogInWithReadPermissions(new List<string>(){"public_profile", "email"},
				(r) => { Debug.Log(r); answered = true; }
			);
			while(! answered)
				yield return 0;
			if(! FB.IsLoggedIn) {
				callback(null, new PResponse { success = false, errormessage = "Facebook login failed" });
				yield break;
			}
		}

		// Dictionary.Add is used for "playerid", so a caller's postdata must not already contain
		// that key or the call throws.
		postdata = PreparePostData(postdata, anonymousQuery);

		WWW request = PRequest.Prepare( section, action, postdata );
		yield return request;

		PResponse response = PRequest.Process( request );
		// On failure dict stays null, so callbacks must check response.success before using it.
		Dictionary<string, object> dict = null;
		if (response.success) {
			dict = response.json;
		}

		callback(dict, response);
	}

	/// <summary>
	/// A null postdata becomes a new dictionary. Otherwise the caller's own dictionary is changed
	/// and returned. An anonymous request sends "admin" as playerid. Any other request sends the
	/// Facebook user ID stored in PlayerPrefs.
	/// </summary>
	static Dictionary<string,object> PreparePostData(Dictionary<string,object> postdata, bool anonymousQuery) {
		if (postdata == null)
			postdata = new Dictionary<string, object>();

		if(anonymousQuery) {
			postdata.Add("playerid", "admin");
		} else {
			Debugger.Assert(FB.IsLoggedIn, "Non anonymous playtomic api is call without FB userID");
			postdata.Add("playerid", PlayerPrefs.GetString("DATASYNC_FB_USERID"));
		}
		return postdata;
	}

	public static void LoadAllData(System.Action<Dictionary<string,object> , PResponse> callback)
	{
		// Cleared inside the callback, once the request has finished.
		isLoading = true;
		Dictionary<string, object> postdata = new Dictionary<string, object> {{ "name", "gameData" }};
		Playtomic.API.StartCoroutine(SendSaveLoadRequest(SECTION, LOADSINGLE, postdata, false, (dict, response) => {
			isLoading = false;
			isLoaded = response.success;

			if (isLoaded) {
				Debugger.Assert(dict.ContainsKey(SECTION));
				if (dict.ContainsKey(SECTION)) {
					// The section holds an array of records, and only the first record's "value"
					// becomes localDict. A missing section or an empty array turns a successful
					// request into a failure.
					var varrs = dict[SECTION] as Dictionary<string,object>[];
					if (varrs != null && varrs.Length > 0) {
						localDict = varrs[0]["value"] as Dictionary<string,object>;
					} else {
						response.success = false;
					}
				} else {
					response.success = false;
				}
			}
				
			if (!response.success) {
				isLoaded = false;
				Debug.LogError("PlaytomicCloud.Load fail : " + response.errormessage);
			}

			if (callback != null)
				callback(dict, response);
		}));
	}

	public static void SaveAllData(System.Action<bool> callback)
	{
		// Sends all of localDict as the record's value. The server's reply does not change
		// localDict.
		Debugger.Assert(isLoaded);

		Dictionary<string, object> postdata = new Dictionary<string, object> {{ "name", "gameData" }, { "value", localDict }};
		Playtomic.API.StartCoroutine(SendSaveLoadRequest(SECTION, SAVE, postdata, false, (dict, response) => {
			if(callback != null) {
				if (! response.success) {
					Debug.LogError("PlaytomicCloud.Save fail : " + response.errormessage);
				}
				callback(response.success);
			}
		}));
	}

	public static bool IsLoaded
	{
		get { return isLoaded; }
	}

	public static void RemoveObjectForKey(string aKey)
	{
		Debugger.Assert (isLoaded);
		localDict.Remove(aKey);
	}

	public static bool HasKey(string key)
	{
		Debugger.Assert (isLoaded);
		return localDict.ContainsKey(key);
	}

	public static string StringForKey(string key)
	{
		Debugger.Assert (isLoaded);
		// These getters use direct casts. A missing key throws KeyNotFoundException and a wrong
		// type throws InvalidCastException, so check HasKey first.
		return (string)localDict[key];
	}

	public static List<string> AllKeys()
	{
		Debugger.Assert (isLoaded);
		return new List<string>(localDict.Keys);
	}

	public static void RemoveAll()
	{
		Debugger.Assert (isLoaded);
		localDict.Clear();
	}

	public static void SetString(string aKey, string aString)
	{
		Debugger.Assert (isLoaded);
		Debugger.Assert(!string.IsNullOrEmpty(aKey), "SetString key is null : " + aKey);
		// An empty key is skipped rather than stored.
		if (!string.IsNullOrEmpty(aKey))
			localDict[aKey] = aString;
	}

	public static int IntForKey(string aKey)
	{
		Debugger.Assert (isLoaded);
		// Unboxing needs the stored object to be exactly an int. A boxed long, for example,
		// throws.
		return (int)localDict[aKey];
	}

	public static void SetInt(string aKey, int value)
	{
		Debugger.Assert (isLoaded);
		localDict[aKey] = value;
	}

	public static bool BoolForKey(string aKey)
	{
		Debugger.Assert (isLoaded);
		return (bool) localDict[aKey];
	}

	public static void SetBool(string aKey, bool value)
	{
		Debugger.Assert (isLoaded);
		localDict[aKey] = value;
	}

	public static object ObjectForKey(string aKey)
	{
		Debugger.Assert (isLoaded);
		return localDict[aKey];
	}

	public static void SetObject(string aKey, object value)
	{
		Debugger.Assert (isLoaded);
		localDict[aKey] = value;
	}

	/// <summary>
	/// SaveAllContext runs while PlaytomicFileSystem is installed, so contexts are written into
	/// localDict. The resource file system is restored before the upload. If the user declines, the
	/// callback gets false and nothing is sent.
	/// </summary>
	static void saveUserDataToCloudInternal(bool confirm, System.Action<bool> callback) {
		if (confirm)
		{
			// Save to remote
			ContextPoolAdapter.LoadAllContext();

			JsonFx.Json.JsonFileSystem.SetFileSystem(new PlaytomicFileSystem());

			ContextPoolAdapter.SaveAllContext();

			JsonFx.Json.JsonFileSystem.SetFileSystem(new ResourceFileSystem());

			// These two keys supply the device name and time shown in the next save or load
			// warning.
			SetString("lastSavedDevice", SystemInfo.deviceName);
			SetString("lastSavedTime", System.DateTime.Now.ToString());
			SaveAllData ((success) => {
				PriveLio.Platform.SafeCallback (callback, success);
			});
		} else {
			PriveLio.Platform.SafeCallback (callback, false);
		}
	}
		
	public static void SaveUserDataToCloud(System.Action<bool> callback)
	{
		if (!isLoaded) {
			// Load first, so that the warning below names the cloud save this one replaces.
			LoadAllData((dict, response) => {
				// isLoaded is set from the login state here. The retry therefore goes ahead
				// whenever the player is logged in, even after a failed load, using localDict as
				// it stood.
				isLoaded = FB.IsLoggedIn;
				if (isLoaded)
					SaveUserDataToCloud(callback);
				else
					PriveLio.Platform.SafeCallback(callback, false);
			});
			return;
		}

		if (HasKey("lastSavedDevice")) {
			// The localized text is formatted with {0} as the device name and {1} as the time.
			// Choosing cancel leads to callback(false) without an upload.
			string msg = string.Format (Locale.GetString ("cloud_save_warn"), StringForKey ("lastSavedDevice"), StringForKey ("lastSavedTime"));
			PriveLio.Platform.SystemAlert ("PlaytomicCloud", msg, "ok", "cancel", (ok) => {
				saveUserDataToCloudInternal(ok, callback);
			});
		}
		else {
			saveUserDataToCloudInternal (true, callback);
		}
	}
		
	/// <summary>
	/// This is the save order reversed. PlaytomicFileSystem is installed before LoadAllContext so
	/// contexts come from localDict, then the resource file system is restored so SaveAllContext
	/// stores them locally. The callback receives loadConfirmed, so a cancel reports false.
	/// </summary>
	static void loadUserDataFromCloudInternal2(bool loadConfirmed, System.Action<bool> callback) {
		if (loadConfirmed) {
			// we must load from remote
			JsonFx.Json.JsonFileSystem.SetFileSystem(new PlaytomicFileSystem());

			ContextPoolAdapter.LoadAllContext();

			JsonFx.Json.JsonFileSystem.SetFileSystem(new ResourceFileSystem());

			// Store into local file system
			ContextPoolAdapter.SaveAllContext();
		}
		PriveLio.Platform.SafeCallback(callback, loadConfirmed);
	}

	static IEnumerator loadUserDataFromCloudInternal(System.Action<bool> callback) {
		// Passes no callback and polls isLoading instead. LoadAllData sets isLoading before it
		// starts its coroutine, so the loop cannot end before the request begins.
		PlaytomicCloud.LoadAllData(null);

		while (isLoading)
			yield return 0;

		if (IsLoaded) {
			if (HasKey("lastSavedDevice")) {
				string msg = string.Format (Locale.GetString ("cloud_load_warn"), StringForKey ("lastSavedDevice"), StringForKey ("lastSavedTime"));
				PriveLio.Platform.SystemAlert ("PlaytomicCloud", msg, "ok", "cancel", (ok) => {
					loadUserDataFromCloudInternal2(ok, callback);
				});
			}
			else {
				loadUserDataFromCloudInternal2(true, callback);
			}
		}
		else {
			PriveLio.Platform.SafeCallback(callback, false);
		}
	}
		
	public static void LoadUserDataFromCloud (System.Action<bool> callback) {
		Playtomic.API.StartCoroutine (loadUserDataFromCloudInternal(callback));
	}

	/// <summary>
	/// Sent as the query filter. playerid is fixed to "admin", which matches the playerid sent for
	/// anonymous requests.
	/// </summary>
	private class QueryFilter
	{
		public string publickey;
		public string name;
		public string playerid = "admin";

		public QueryFilter(string _name) {
			publickey = PRequest.PUBLICKEY;
			name = _name;
		}
	}

	/// <summary>
	/// Example: "config.rewards.daily" filters on name "config", projects {"value.rewards.daily":
	/// 1}, and walks value, then rewards, then daily. Any missing step gives null. The request is
	/// anonymous, so no Facebook login is needed.
	/// </summary>
	public static void LoadGameVariable(string varName, System.Action<object> callback)
	{
		Dictionary<string, object> postdata = new Dictionary<string, object> ();
		postdata.Add ("method", "select");

		string[] fields = varName.Split ('.');

		postdata.Add("filter", new QueryFilter(fields[0]));

		if (fields.Length > 1) {
			Dictionary<string, object> _fields = new Dictionary<string, object> ();

			_fields ["value." + string.Join (".", fields.Skip (1).ToArray ())] = 1;

			postdata.Add ("fields", _fields);
		}
		Playtomic.API.StartCoroutine(SendSaveLoadRequest(SECTION, QUERY, postdata, true, (dict, response) => {
			object result = null;

			if (dict != null && dict.ContainsKey(SECTION)) {
				var varrs = dict[SECTION] as Dictionary<string,object>[];
				if (varrs != null && varrs.Length > 0)
				{
					result = varrs[0]["value"];

					if(fields.Length > 1) {
						for(int i = 1; i < fields.Length; ++i) {
							var _result = result as Dictionary<string,object>;
							result = _result != null && _result.ContainsKey(fields[i]) ? _result[fields[i]] : null;
						}
					}
				}
			}

			if (callback != null)
				callback(result);
		}));
	}

	public static void LoadGameVariable<T>(string varName, System.Action<T> callback) where T : class
	{
		// Round-trips the untyped result through JSON to map it onto T. A null result, including a
		// failed request, gives callback(null).
		LoadGameVariable(varName, (object dict) => {
			if (dict != null && callback != null) {
				string content = JsonSerializer.Serialize(dict);
				callback(JsonDeserializer.Deserialize<T>(content));
			}
			else if (callback != null)
				callback(null);
		});
	}

	/// <summary>
	/// Example: "config.rewards" becomes {"$set": {"value.rewards": val}}, while plain "config"
	/// sets "value" as a whole. The callback receives response.success boxed as an object.
	/// </summary>
	public static void SaveGameVariable(string varName, object val, System.Action<object> callback)
	{
		Dictionary<string, object> postdata = new Dictionary<string, object> ();
		postdata.Add ("method", "update");

		string[] fields = varName.Split ('.');
		Debugger.Assert (fields.Length > 0);
		postdata.Add("filter", new QueryFilter(fields[0]));

		if (fields.Length > 0) {
			Dictionary<string, object> _fields = new Dictionary<string, object> ();

			_fields[ string.Join (".", fields.Skip (1).Prepend ("value").ToArray ())] = val;
			Debug.Log(string.Join (".", fields.Skip (1).Prepend ("value").ToArray ()));
			Dictionary<string, object> _set = new Dictionary<string, object> ();
			_set ["$set"] = _fields;

			postdata.Add ("doc", _set);
		}
		Playtomic.API.StartCoroutine(SendSaveLoadRequest(SECTION, QUERY, postdata, true, (dict, response) => {
			if (!response.success) {
				Debug.LogError(response.errormessage);
			}
			if (callback != null)
				callback(response.success);
		}));
	}
}
