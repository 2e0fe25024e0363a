/*
 * Guards cloud saving and syncing of package clear info, purchases and user data behind a login
 * check, and handles Facebook login and logout. Each Save or Sync call forwards to
 * PlaytomicLeaderboard.Instance only when IsLogin is true, and IsLogin always returns false, so
 * saves do nothing and most syncs report failure at once. LogIn stores the player's Facebook id
 * under DATASYNC_FB_USERID from a Graph API call, and LogOut deletes it.
 */
using UnityEngine;

using Facebook.Unity;
using JsonFx.Json;

/// <summary>
/// JsonReader fills these fields by matching the Graph API "me" response keys, so the snake_case
/// names must stay equal to the JSON keys.
/// </summary>
public class MyInfo
{
	public string id;
	public string first_name;
	public string last_name;
	public Picture picture;

	public class Picture
	{
		public PictureInfo data;

		public class PictureInfo
		{
			public string url;
			public bool is_silhouette;
			public bool isSilhouette {
				get {
					return this.is_silhouette;
				}
			}
		}
	}
}
public static class FacebookSync {
	#region PACKAGE POINT
	public static void SaveAllPackageLevelClearInfo()
	{
		if (IsLogin ()) {
			PlaytomicLeaderboard.Instance.SaveAllPackageLevelClearInfo ();
		}
	}

	public static void SavePackageLevelClearInfo(Data.Package package)
	{
		if (IsLogin ()) {
			PlaytomicLeaderboard.Instance.SavePackageLevelClearInfo (package);
		}
	}

	/// <summary>
	/// Unlike the single-package sync, this one never invokes its callback when not logged in.
	/// </summary>
	public static void SyncAllPackageLevelClearInfo(System.Action<SYNC_MESSAGE, Data.Package> callback = null)
	{
		if (IsLogin ()) {
			PlaytomicLeaderboard.Instance.SyncAllPackageLevelClearInfo (callback);
		}
	}

	/// <summary>
	/// Without login the callback still runs, with FAIL and the same package.
	/// </summary>
	public static void SyncPackageLevelClearInfo(Data.Package package, System.Action<SYNC_MESSAGE, Data.Package> callback = null)
	{
		if (IsLogin ()) {
			PlaytomicLeaderboard.Instance.SyncPackageLevelClearInfo (package, callback);
		} else {
			if (callback != null) {
				callback (SYNC_MESSAGE.FAIL, package);
			}
		}
	}
	#endregion

	#region PURCHASED ITEM
	public static void SavePurchasedInfo()
	{
		if (IsLogin ()) {
			PlaytomicLeaderboard.Instance.SavePurchasedInfo ();
		}
	}

	public static void SyncPurchasedInfo(System.Action<bool> callback = null)
	{
		if (IsLogin ()) {
			PlaytomicLeaderboard.Instance.SyncPurchasedInfo (callback);
		} else {
			if (callback != null) {
				callback (false);
			}
		}
	}
	#endregion

	#region USER DATA
	public static void SaveUserDataInfo()
	{
		if (IsLogin ()) {
			PlaytomicLeaderboard.Instance.SaveUserDataInfo ();
		}
	}

	public static void SyncUserDataInfo(System.Action<bool> callback = null)
	{
		if (IsLogin ()) {
			PlaytomicLeaderboard.Instance.SyncUserDataInfo (callback);
		} else {
			if (callback != null) {
				callback (false);
			}
		}
	}
	#endregion

	public static bool IsLogin()
	{
		// The reachability is only logged; the result does not depend on it.
		Debug.Log ("dbg--FacebookSync--IsLogin判断网络状态："+Application.internetReachability);

        return false;
    }

	public static void LogOut()
	{
		FB.LogOut ();
		// The key is deleted and saved at once so a later read finds no stored id.
		PlayerPrefs.DeleteKey ("DATASYNC_FB_USERID");
		PlayerPrefs.Save ();
	}

	public static void LogIn(System.Action<bool> callback = null)
	{
		PriveLio.Platform.SetRecoverPoint ("facebooklogin");

        Debug.Log("dbg--FacebookSync--LogIn判断网络状态：" + Application.internetReachability);

        // When MyGameManager.isMyGame is set, login fails immediately, before any network check.
        if (MyGameManager.isMyGame)
        {
            if (callback != null)
            {
                callback(false);
            }
            return;
        }

        // Nothing here starts a Facebook login; SaveMyInfo only reads the profile of a session
        // that is already logged in and fails otherwise.
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            SaveMyInfo(callback);
        }
        else
        {
            if (callback != null)
            {
                callback(false);
            }
        }
    }

	private static void SaveMyInfo(System.Action<bool> callback = null)
	{
		if (FB.IsLoggedIn) {
			FB.API ("me?fields=id,first_name,last_name,picture", HttpMethod.GET, (IGraphResult meResponse) => {
				MyInfo myInfo = JsonReader.Deserialize<MyInfo> (meResponse.RawResult);

				PlayerPrefs.SetString ("DATASYNC_FB_USERID", myInfo.id);
				PlayerPrefs.Save ();

				// Success is judged by reading the stored id back, so an empty id from the
				// response counts as failure.
				if (PlayerPrefs.GetString ("DATASYNC_FB_USERID", string.Empty) == string.Empty) {
					if (callback != null) {
						callback (false);
					}
				} else {
					if (callback != null) {
						callback (true);
					}
				}
			});
		} else {
			if (callback != null) {
				callback (false);
			}
		}
	}
}
