/*
 * Fetches remote settings and, when the remote ApkVersion equals the installed bundle version,
 * makes sure a level data file in persistent storage matches the remote checksum, downloading it
 * otherwise. Init must run first to register defaults. FetchDataAsync then starts the fetch, and
 * FetchComplete runs as its continuation to activate the values and decide what to do. Results
 * come back through two events: OnFetchComplete once the fetch has been handled, and
 * OnDownloadComplete when a download ends: true with the file on disk, false when it failed.
 * Init reads the file path on the main thread (Unity's persistentDataPath may not be read on the
 * thread pool, where FetchComplete runs), and FetchComplete and DownloadFileAsync both use it, so
 * both refer to one file.
 */
using System;
using UnityEngine;
using System.Threading.Tasks;
using System.Threading;

public class RemoteConfigDataModel : MonoBehaviour {

    public static RemoteConfigDataModel s_Instance = new RemoteConfigDataModel();
    /// <summary>
    /// Raised only from the continuation in DownloadFileAsync: true when the file is on disk, false
    /// when the download failed or was canceled.
    /// </summary>
    public event Action<bool> OnDownloadComplete;
    //async fetch complete call back event
    public event Action<bool> OnFetchComplete;

    protected bool isFirebaseInitialized = false;

    protected CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();

    protected string dataFilePath;


    public void Init()
    {
        PriveLio.Diagnostics.Debugger.Log("RemoteConfig Init!");
        dataFilePath = Application.persistentDataPath + "/levelData.bin.bytes";

        // Firebase is set up only when this reports true; otherwise no defaults are registered and
        // only an error is logged.
        if (PriveLio.Platform.CheckAndFixedFirebase)
        {
            InitializeFirebase();
        }
        else
        {
            Debug.LogError("Could not resolve all Firebase dependencies: false");
            // Firebase Unity SDK is not safe to use here.
        }

        // Runs on both branches, whether or not Firebase was set up.
        System.Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");
    }


    void InitializeFirebase()
    {
        // These key strings are the ones read back through GetValue in FetchComplete, DisplayData
        // and DownloadFileAsync.
        System.Collections.Generic.Dictionary<string, object> defaults =
        new System.Collections.Generic.Dictionary<string, object>();

        // These are the values that are used if we haven't fetched data from the
        // server
        // yet, or if we ask for values that the server doesn't have:
		defaults.Add("DataURL", "default local string");
        defaults.Add("ApkVersion", "default local string");
        defaults.Add("DataVersion", "default local string");
        defaults.Add("checksum", "default local string");
        defaults.Add("AndroidURL", "default local string");


        Firebase.RemoteConfig.FirebaseRemoteConfig.SetDefaults(defaults);


        PriveLio.Diagnostics.Debugger.Log("RemoteConfig configured and ready!");
        isFirebaseInitialized = true;


    }
    /// <summary>
    /// calling FirebaseRemoteConfig's async method
    /// </summary>
    /// <returns></returns>
	public Task FetchDataAsync()
    {
        Debug.Log("Fetching data...");
        System.Threading.Tasks.Task fetchTask =
        Firebase.RemoteConfig.FirebaseRemoteConfig.FetchAsync();
        // ContinueWith without options runs FetchComplete whether the fetch succeeded, faulted or
        // was canceled, and the returned task completes only after FetchComplete returns.
        return fetchTask.ContinueWith(FetchComplete);
    }
    /// <summary>
    /// firebase async process calls that method
    /// </summary>
    /// <param name="fetchTask"></param>
    void FetchComplete(Task fetchTask)
    {
        // These branches only log; what happens next depends on LastFetchStatus below, not on the
        // task state.
        if (fetchTask.IsCanceled)
        {
            Debug.Log("Fetch canceled.");
        }
        else if (fetchTask.IsFaulted)
        {
            Debug.Log("Fetch encountered an error.");
        }
        else if (fetchTask.IsCompleted)
        {
            Debug.Log("Fetch completed successfully!");
        }
     

        var info = Firebase.RemoteConfig.FirebaseRemoteConfig.Info;
        switch (info.LastFetchStatus)
        {
            case Firebase.RemoteConfig.LastFetchStatus.Success:
                // Activation must come before the GetValue calls below, otherwise they return the
                // previously active values or the defaults.
                Firebase.RemoteConfig.FirebaseRemoteConfig.ActivateFetched();
                Debug.Log("Remote data loaded and ready to download url : " + Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue("DataURL").StringValue);
                DisplayData();
                Firebase.RemoteConfig.ConfigValue versionResult = Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue("ApkVersion");

                // An exact string comparison; on a mismatch the code only logs and raises neither
                // event.
                if (VersionCheck(versionResult.StringValue, PriveLio.NativeInterface.GetBundleVersion()))
                {
                //             check local resource binary file
                   
                    string filePath = dataFilePath;

                    if (System.IO.File.Exists(filePath))
                    {
                        Debug.Log("file already exist");
                        string localChecksum = CalculateMD5(filePath);
                        Debug.Log("download file md5 checksum : " + localChecksum);
                        // A match means the stored file is current: DataVersion is appended to
                        // DWATTHelper.Version, success is reported and no download starts.
                        if (localChecksum == Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue("checksum").StringValue)
                        {
                        DWATTHelper.Version += Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue("DataVersion").StringValue;
                        if (OnFetchComplete != null) PriveLio.Platform.SafeCallback(OnFetchComplete, true);
                            return;
                        }
                            
                        else
                        {
                            Debug.Log("start download file");
                            // OnFetchComplete(true) is raised right after the download starts, not
                            // when it ends; a finished download is signalled separately by
                            // OnDownloadComplete.
                            DownloadFileAsync();
                            if (OnFetchComplete != null) PriveLio.Platform.SafeCallback(OnFetchComplete, true);
                        }
                    }
                    else
                    {
                        Debug.Log("start download file");
                       
                        DownloadFileAsync();
                        if (OnFetchComplete != null) PriveLio.Platform.SafeCallback(OnFetchComplete, true);

                    }
                }
                else
                {
                    Debug.Log("ApkVersion check failed");
                }
             

                break;
            case Firebase.RemoteConfig.LastFetchStatus.Failure:
                // Listeners get false before the reason is logged; failure reasons other than the
                // two cases below are not logged.
                if (OnFetchComplete != null) this.OnFetchComplete(false);

                switch (info.LastFetchFailureReason)
                {
                    case Firebase.RemoteConfig.FetchFailureReason.Error:
                        Debug.Log("Fetch failed for unknown reason");
                        break;
                    case Firebase.RemoteConfig.FetchFailureReason.Throttled:
                        Debug.Log("Fetch throttled until " + info.ThrottledEndTime);
                        break;
                }
                break;
            // No event is raised while a fetch is still pending.
            case Firebase.RemoteConfig.LastFetchStatus.Pending:
                Debug.Log("Latest Fetch call still pending.");
                break;
        }
       

    }
    /// <summary>
    /// Unity polls keepWaiting every frame while a coroutine yields on this object. Polling stops
    /// once the task completes in any state, and the exception is logged first if the task faulted.
    /// </summary>
    private class WaitForTaskCompletion : CustomYieldInstruction
    {
        private Task task;
        private bool operationInProgress;

        public WaitForTaskCompletion(Task task)
        {
            operationInProgress = true;
            this.task = task;
        }

        protected void DisplayStorageException(System.Exception exception)
        {
            // Storage errors are logged with their error code, HTTP result and recoverable flag;
            // any other exception is logged as plain text.
            Firebase.Storage.StorageException storageException = exception as Firebase.Storage.StorageException;
            if (storageException != null)
            {
                Debug.Log(String.Format("Error Code: {0}", storageException.ErrorCode));
                Debug.Log(String.Format("HTTP Result Code: {0}", storageException.HttpResultCode));
                Debug.Log(String.Format("Recoverable: {0}", storageException.IsRecoverableException));
                Debug.Log(storageException.ToString());
            }
            else
            {
                Debug.Log(exception.ToString());
            }
        }

        public override bool keepWaiting
        {
            get
            {
                if (task.IsCompleted)
                {
                    operationInProgress = false;

                    if (task.IsFaulted)
                    {
                        DisplayStorageException(task.Exception);
                    }

                    return false;
                }

                return true;
            }
        }

    }

    /// <summary>
    /// display Remote Config value
    /// Only used for verification purposes in this Script
    /// </summary>
    public void DisplayData()
    {
        // Only logs the active values, which are the fetched ones after ActivateFetched and the
        // registered defaults before it.
        Debug.Log("Remote Data:");
        Debug.Log("DataURL: " +
        Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue("DataURL").StringValue);
        Debug.Log("ApkVersion: " +
        Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue("ApkVersion").StringValue);
        Debug.Log("DataVersion: " +
        Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue("DataVersion").StringValue);
        Debug.Log("checksum: " +
        Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue("checksum").StringValue);
        Debug.Log("AndroidURL: " +
        Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue("AndroidURL").StringValue);
    }
    /// <summary>
    /// File download from provided download URL 
    /// </summary>
	public void DownloadFileAsync()
    {
        // The download writes to the same path that FetchComplete checksums.
        string localPath = dataFilePath;

		Firebase.Storage.FirebaseStorage firebaseStorage = Firebase.Storage.FirebaseStorage.DefaultInstance;
		// The source is the AndroidURL value; DataURL is only logged in this class.
		Firebase.Storage.StorageReference storageReference = firebaseStorage.GetReferenceFromUrl
			(Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue("AndroidURL").StringValue);

		Task task = storageReference.GetFileAsync(localPath,
		new Firebase.Storage.StorageProgress<Firebase.Storage.DownloadState>(
		(Firebase.Storage.DownloadState state) =>
		{                
				// called periodically during the download
				Debug.Log(String.Format("Progress : {0} of {1} bytes transferred.", state.BytesTransferred, state.TotalByteCount));
          }
		),
		CancellationToken.None);

		// On a fault or cancellation the reason is logged and false is raised. The task is not
		// returned, so callers learn the result only through OnDownloadComplete.
		task.ContinueWith(resultTask =>
		{
			if (!resultTask.IsFaulted && !resultTask.IsCanceled)
			{
				Debug.Log("Download finished.");
				if (System.IO.File.Exists(localPath))
				{
					Debug.Log("Data Download Test Succeed");
					PriveLio.Platform.SafeCallback(this.OnDownloadComplete, true);
					return;
				}
			}
			Debug.Log("Download failed. " + resultTask.Exception);
			PriveLio.Platform.SafeCallback(this.OnDownloadComplete, false);
		});         
    }
    /// <summary>
    ///check file's md5 checksum 
    /// </summary>
    /// <param name="filename"></param>
    /// <returns></returns>
    public static string CalculateMD5(string filename)
    {
        // Hash bytes 0xAB, 0x01 become "AB-01" and then "ab01"; a 16-byte MD5 gives 32 lowercase
        // hex characters, so the remote checksum must use the same form to pass the == test.
        // OpenRead throws if the file is missing, which is why callers check File.Exists first.
        using (var md5 = System.Security.Cryptography.MD5.Create())
        {
            using (var stream = System.IO.File.OpenRead(filename))
            {
                var hash = md5.ComputeHash(stream);
                return BitConverter.ToString(hash).Replace("-", string.Empty).ToLowerInvariant();
            }
        }
    }
    /// <summary>
    /// check application's apk version 
    /// </summary>
    /// <param name="newVersion">FirebaseRemoteConfig.ApkVersion</param>
    /// <param name="currentVersion">Local app version</param>
    /// <returns></returns>
    static bool VersionCheck(string newVersion, string currentVersion)
    {
        Debug.Log("Version Check A : " + newVersion + " , B : " + currentVersion);
        // Plain string equality: "1.2" and "1.2.0" do not match, and there is no ordering, so a
        // newer installed version also fails.
        if (newVersion == currentVersion)
        {
            Debug.Log("Version Check passed");
            return true;
        }
        else
        {
            Debug.Log("Version Check failed");
            return false;
        }




    }



}
