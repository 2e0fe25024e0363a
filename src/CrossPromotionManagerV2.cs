/*
 * Downloads a cross-promotion list and its asset files, builds promotion objects from them, and
 * shows them either as one main video item or as a scrolling lineup of icons. Awake sets the local
 * cache folder. After its own checks, Start runs one coroutine that requests the list, downloads
 * each asset, sizes the scroll content, instantiates the objects and places them, stopping at the
 * first step that clears isValid. Show and Hide only log until that chain sets isInitialized.
 * While the lineup is shown, Update tracks scroll speed for click filtering and keeps the ad
 * banner hidden.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Collections.Generic;
using PriveLio;
using static PriveLio.Context;
using PriveLio.Diagnostics;
using static PriveLio.Platform;
using MKGlowSystem;
using UnityEngine.Networking;
using JsonFx.Json;
using Data;

public class CrossPromotionManagerV2 : MonoBehaviour {
	/// <summary>
	/// FormatVersion is sent as the fv query parameter, and CP_REQUEST_DATE_KEY names the
	/// PlayerPrefs entry holding the date of the last successful list request.
	/// </summary>
	private const string FormatVersion = "2";
	private const string CP_REQUEST_DATE_KEY = "CP_REQUEST_2";
	/// <summary>
	/// Reads return an empty string when nothing is stored, which never equals today's date string,
	/// so the first start always requests. Writes call PlayerPrefs.Save at once so the date is
	/// persisted immediately.
	/// </summary>
	public string CP_REQUSET_DATE {
		get { return PlayerPrefs.GetString (CP_REQUEST_DATE_KEY, string.Empty); }
		set {
			PlayerPrefs.SetString (CP_REQUEST_DATE_KEY, value);
			PlayerPrefs.Save ();
		}
	}

	//CrossPromotion Asset
	private string _localDirPath;
	public string LocalDirPath {
		get { return _localDirPath; }
	}

	/// <summary>
	/// Every downloaded or read file lives directly in the cache folder, keyed only by file name.
	/// The folder is set in Awake, so this needs Awake to have run first.
	/// </summary>
	public string GetLocalFilePath (string filename) {
		return Path.Combine (LocalDirPath, filename);
	}
	#region [ INITIALIZE ]
	/// <summary>
	/// Creates the folder under persistentDataPath if it is absent, so later File.WriteAllBytes
	/// calls have a directory to write into.
	/// </summary>
	private void InitDirPath () {
		string path = Application.persistentDataPath + "/CrossPromotion";
		if (!Directory.Exists (path))
			Directory.CreateDirectory (path);
		_localDirPath = path;
	}

	/// <summary>
	/// isValid starts true and any step may clear it. Each later step runs only while it is still
	/// true, and isInitialized is set last, after the objects exist.
	/// </summary>
	private IEnumerator CoInitCrossPromotion () {
		isInitialized = false;
		isValid = true;

		yield return CoRequestCrossPromotionInfo ();

		if (isValid) {
			yield return CoDownloadAssets ();
		}

		// Content size is computed before objects are placed because InitPosition reads
		// content_iconWidth and content_iconHeight.
		if (isValid) {
			InitContentSize ();
			CreateCrossPromotionObj ();
			InitPosition ();
			isInitialized = true;
			yield return null;
		}
	}
	#endregion
	#region [ CrossPromotion ]
	public Camera cam_lineup;
	public Camera cam_main;

	public CP_Mode mode;
	public CP_State state;

	string curZone;

	CrossPromotionInfo[] cpInfoList_main;
	CrossPromotionInfo[] cpInfoList_lineup;

	CrossPromotion cp_main;
	List<CrossPromotion> cpList_lineup;

	List<CrossPromotionButton> cpBtn_lineupList;
	List<CrossPromotionFrame> frame_lineupList;

	CP_BtnMain cpBtn_main;
	CrossPromotionFrame frame_main;

	public GameObject canvas;
	public GameObject content;
	RectTransform _contentRect;
	/// <summary>
	/// Looked up once and cached on first use.
	/// </summary>
	RectTransform contentRect {
		get {
			if (_contentRect == null)
				_contentRect = content.GetComponent<RectTransform> ();
			return _contentRect;
		}
	}
	public GameObject cpBtn_lineup_prefab;
	public GameObject frame_lineup_prefab;
	public GameObject cpBtn_main_object;
	public GameObject frame_main_object;
	[SerializeField]
	SpriteRenderer renderer_main;
	public GameObject cpMain_prefab;

	/// <summary>
	/// Returns 0 while the list is null, that is before a successful read or when the JSON lacked
	/// the key.
	/// </summary>
	public int LineupCount {
		get {
			if (cpInfoList_lineup == null)
				return 0;
			return cpInfoList_lineup.Length;
		}
	}

	public int MainCount {
		get {
			if (cpInfoList_main == null)
				return 0;
			return cpInfoList_main.Length;
		}
	}

	/// <summary>
	/// isCoOnClickRunning is true during the click delay in CoOnClick. scrollMoving is refreshed
	/// every frame by UpdateScrollMoving while the lineup is shown.
	/// </summary>
	[HideInInspector]
	public bool isCoOnClickRunning = false;
	Coroutine co_onClick;
	public bool scrollMoving = false;

	private void CreateCrossPromotionObj () {
		#region [ MAIN ]
		// The main item is built only when the list has an entry and all three scene references
		// are assigned. Otherwise cpBtn_main stays null, which Show and Hide check before using
		// main mode.
		if ( MainCount != 0 && cpBtn_main_object != null && frame_main_object != null && renderer_main != null) {
			cpBtn_main = cpBtn_main_object.GetComponent<CP_BtnMain>();
			frame_main = frame_main_object.GetComponent<CP_FrameMain>();

			GameObject obj = Instantiate (cpMain_prefab, Vector3.zero, Quaternion.identity);
			obj.transform.parent = transform;
			cp_main = obj.GetComponent<CrossPromotion> ();
			// Only the first main entry is used; the request step trims the list to one.
			CrossPromotionInfo cpInfo = cpInfoList_main[0];
			cp_main.Repo_id = cpInfo.repo_id;
			// Af_ad is the asset URL's file name without extension and FileName is the name with
			// it. Show later uses FileName to find the video file in the cache folder.
			cp_main.Af_ad = Path.GetFileNameWithoutExtension (cpInfo.asset_url);
			cp_main.Store_Url = cpInfo.store_url;
			cp_main.Desc = cpInfo.desc;
			cp_main.CPI = cpInfo.cpi;
			cp_main.CPM = cpInfo.cpm;
			cp_main.FileName = Path.GetFileName (cpInfo.asset_url);

			cpBtn_main.Frame = frame_main;
			cpBtn_main.CurCP = cp_main;
			cpBtn_main.SetDestText (cpInfo.desc);

			frame_main.CurCP = cp_main;
		}
		#endregion

		#region [ LINEUP ]
		if (LineupCount == 0) {
			return;
		}

		cpList_lineup = new List<CrossPromotion> ();
		frame_lineupList = new List<CrossPromotionFrame> ();
		cpBtn_lineupList = new List<CrossPromotionButton> ();

		// For each entry, a button goes under the scroll content, a frame under the button, and
		// the bundle's first asset under the button. Buttons start inactive and are switched on
		// only by Show.
		for (int i = 0; i < LineupCount; i++) {
			GameObject cpBtnObj = Instantiate (cpBtn_lineup_prefab, Vector3.zero, Quaternion.identity);
			cpBtnObj.transform.parent = content.transform;
			cpBtnObj.transform.localScale = Vector3.one;
			cpBtnObj.transform.localPosition = Vector3.zero;

			CrossPromotionButton cpBtn = cpBtnObj.GetComponent<CrossPromotionButton> ();
			cpBtn.gameObject.SetActive (false);
			cpBtn_lineupList.Add (cpBtn);

			GameObject frameObj = Instantiate (frame_lineup_prefab, Vector3.zero, Quaternion.identity);
			frameObj.transform.parent = cpBtnObj.transform;
			frameObj.transform.localScale = Vector3.one;
			frameObj.transform.localPosition = Vector3.zero;

			CP_FrameLineup frame = frameObj.GetComponent<CP_FrameLineup> ();
			frame_lineupList.Add (frame);

			string filename = Path.GetFileName (cpInfoList_lineup [i].asset_url);
			string file_path = GetLocalFilePath (filename);

			// The bundle was written by CoDownloadAssets under the URL's file name. The first
			// asset name listed in it is taken as the object to instantiate.
			AssetBundle bundle = AssetBundle.LoadFromFile (file_path);
			string assetName = bundle.GetAllAssetNames () [0];
			GameObject asset = Instantiate (bundle.LoadAsset (assetName) as GameObject, Vector3.zero, Quaternion.identity);
			asset.transform.parent = cpBtnObj.transform;

			CrossPromotion cp = asset.GetComponent<CrossPromotion> ();
			// Assets without a CrossPromotion component get one added, so the button and frame
			// always have a target.
			if (cp == null) {
				cp = asset.AddComponent<CrossPromotion> ();
			}

			CrossPromotionInfo cpInfo = cpInfoList_lineup [i];

			cp.Repo_id = cpInfo.repo_id;
			cp.Af_ad = Path.GetFileNameWithoutExtension (cpInfo.asset_url);
			cp.Store_Url = cpInfo.store_url;
			cp.CPI = cpInfo.cpi;
			cp.CPM = cpInfo.cpm;
			cp.FileName = filename;

			cpBtn.CurCP = cp;
			cpBtn.Frame = frame;
			frame.CurCP = cp;

			cpList_lineup.Add (cp);
		}
		#endregion
	}

	float content_iconWidth;
	float content_iconHeight;

	private void InitPosition () {
		if (cpBtn_main != null) {
			//MAIN
			cpBtn_main.SetLocalScale (cpBtn_main_object.transform.localScale);
		}

		//LINEUP
		for (int i = 0; i < LineupCount; i++) {
			//clear
			if (cpList_lineup[i].transform.parent != cpBtn_lineupList[i].transform) {
				cpList_lineup[i].transform.parent = cpBtn_lineupList[i].transform;
			}
			//CrossPromotionButton
			cpBtn_lineupList[i].SetLocalScale (new Vector3(content_iconWidth, content_iconHeight , 1f));
			// Each asset sits at its own depth: item 0 at z 25, item 2 at z 75. Its scale is 0.625
			// of the icon size, so a 189 icon gives 118.125.
			cpList_lineup [i].transform.localPosition = new Vector3 (0f, 0f, (i + 1) * 25f);
			cpList_lineup [i].transform.localRotation = Quaternion.identity;
			//CrossPromotion
			cpList_lineup[i].transform.localScale = new Vector3 (content_iconWidth * 0.625f, content_iconHeight * 0.625f, 1f);
		}
	}

	/// <summary>
	/// Static, so shared by every instance and filled in Start from cam_lineup. standardCamAspect
	/// is the reference aspect used by InitContentSize.
	/// </summary>
	static float orthographicHeight;
	static float orthographicWidth;
	static float standardCamAspect;

	private void InitContentSize () {
		float canvasWidth = canvas.GetComponent<RectTransform>().rect.width;
		float canvasHeight = canvas.GetComponent<RectTransform>().rect.height;
		float contentWidth = canvasWidth;

		scrollSensitivity = (int)(canvasWidth*0.005f);
		// When the camera is narrower than the reference aspect, the icon size comes from canvas
		// height times that aspect, otherwise from width. For example, width 1080 gives an icon of
		// 189 and scrollSensitivity (int)5.4 = 5.
		if(cam_lineup.aspect < standardCamAspect){
			content_iconWidth = content_iconHeight = canvasHeight * standardCamAspect * 0.175f;
		}else{
			content_iconWidth = content_iconHeight = canvasWidth * 0.175f;
		}
		// With five or more items, the content is widened so about four and a quarter icons fill
		// the canvas. Width 1080 and icon 189 give a gap of (1080 − 803.25) / 5 = 55.35, and six
		// items give 6 × 189 + 7 × 55.35 = 1521.45. Fewer items keep the canvas width.
		if (LineupCount >= 5) {
			float icon_gap = (canvasWidth - content_iconWidth*4.25f) / 5;
			contentWidth = (content_iconWidth * LineupCount) + (LineupCount + 1) * icon_gap;
		}
		contentRect.sizeDelta = new Vector2 (contentWidth, 0f);
	}

	int scrollSensitivity;
	int content_lastX;

	/// <summary>
	/// Compares the content's whole-pixel x with last frame's. With sensitivity 5, a 6-pixel step
	/// in one frame sets scrollMoving and a 5-pixel step clears it.
	/// </summary>
	private void UpdateScrollMoving () {
		int cur = (int)contentRect.anchoredPosition3D.x;

		int diffX = Mathf.Abs (content_lastX - cur);
		if (diffX > scrollSensitivity) {
			scrollMoving = true;
		} else {
			scrollMoving = false;
		}
		content_lastX = cur;
	}

	/// <summary>
	/// Only the latest coroutine handle is kept, and StopOnClickCo uses it.
	/// </summary>
	public void StartOnClickCo (CrossPromotion cp) {
		co_onClick = StartCoroutine(CoOnClick (cp));
	}

	public void StopOnClickCo () {
		StopCoroutine (co_onClick);
		isCoOnClickRunning = false;
	}

	/// <summary>
	/// A click that starts while the content is scrolling is dropped. Otherwise OnClick runs after
	/// 0.3 seconds, and StopOnClickCo within that window cancels it.
	/// </summary>
	IEnumerator CoOnClick (CrossPromotion cp) {
		if (scrollMoving) {
			yield break;
		}
		isCoOnClickRunning = true;
		yield return new WaitForSeconds (0.3f);
		cp.OnClick ();
		isCoOnClickRunning = false;
	}
	#endregion

	#region [ DOWNLOAD ]
	/// <summary>
	/// Static flag checked first in Start and Update; when it is true the manager does nothing.
	/// </summary>
	public static bool forbiddenIOS;

	IEnumerator CoRequestCrossPromotionInfo () {
		// The lowercased locale and an app id built from the platform's publisher and app IDs go
		// into the query string.
		string curLocale = NativeInterface.GetCurrentLocaleID ().ToLower ();
		string app_id = string.Format ("com.{0}.go.{1}", BMPlatform.pubID, BMPlatform.appID);
		string requestUrl = string.Format ("https://ad.promo-server.example/api/v1/data?appid={0}&geo={1}&fv={2}", app_id, curLocale,
			FormatVersion);
		Debugger.Log ("CrossPromotionManager.CoRequestCrossPromotionInfo - requestUrl : " + requestUrl);

		string fileName = "cpinfo.json";
		// The request is skipped if one already succeeded today. The date is saved only after a
		// successful download, so a failed request is made again at the next start. A failed
		// download leaves any earlier cpinfo.json in place; it is still read, but isValid stays
		// false and initialization stops after this step.
		string today = System.DateTime.Today.ToString ();
		if (today != CP_REQUSET_DATE) {
			yield return CoDownloadFile (fileName, requestUrl, true);
			if (isValid)
				CP_REQUSET_DATE = today;
		}

		// The file is read whether or not a request was made, so a list cached earlier the same
		// day is reused.
		string json;
		try {
			json = System.IO.File.ReadAllText(GetLocalFilePath(fileName));
		}
		catch (FileNotFoundException) {
			Debugger.Log("FileNotFoundException at CrossPromotionManager.CoRequestCrossPromotionInfo");
			isValid = false;
			yield break;
		}
		System.Collections.Generic.Dictionary<string, CrossPromotionInfo[]> cpInfo;
		try {
			cpInfo = JsonReader.Deserialize<System.Collections.Generic.Dictionary<string,CrossPromotionInfo[]>>(json);
		}
		catch(JsonDeserializationException) {
			Debugger.Log("JsonDeserializationExceptio at CrossPromotionManager.CoRequestCrossPromotionInfo");
			isValid = false;
			yield break;
		}
		
		// The "video" key fills the main list and "banner" the lineup list. An absent key leaves
		// that list as it was.
		string shortsKey = "video";
		string bannerKey = "banner";
		if (cpInfo.ContainsKey (shortsKey))
			cpInfoList_main = cpInfo [shortsKey];
		if (cpInfo.ContainsKey (bannerKey))
			cpInfoList_lineup = cpInfo [bannerKey];
		
		#region FOR BAND AD
		int MAX_MAIN_COUNT = 1;
		int MAX_LINEUP_COUNT = 10;

		// Main is capped at one entry and lineup at ten, so 12 banners keep the first 10.
		if (cpInfoList_main != null)
			if (cpInfoList_main.Length > MAX_MAIN_COUNT)
				System.Array.Resize (ref cpInfoList_main, MAX_MAIN_COUNT);

		if (cpInfoList_lineup != null)
			if (cpInfoList_lineup.Length > MAX_LINEUP_COUNT)
				System.Array.Resize (ref cpInfoList_lineup, MAX_LINEUP_COUNT);
		#endregion

		yield return null;
	}

	/// <summary>
	/// With isOverwrite false, an existing file of that name is kept and its URL is not fetched, so
	/// assets are cached across starts by file name alone. The loop polls each frame until both the
	/// request and its handler report done.
	/// </summary>
	IEnumerator CoDownloadFile (string outputName, string downloadUrl, bool isOverwrite = true) {
		if (!isOverwrite && File.Exists (GetLocalFilePath(outputName))) {
			Debugger.Log (outputName + " already exsists!");
			yield break;
		}
		Debugger.Log ("CoDownloadFile... " + outputName);

		UnityWebRequest request = UnityWebRequest.Get(downloadUrl);
		request.Send ();

		while (!(request.isDone && request.downloadHandler.isDone)) {
			yield return null;  //need this to wait for download to be completely done
		}


		// An error or HTTP status of 400 or more clears isValid and writes nothing. Otherwise the
		// response body replaces the local file.
		if (request.isError || request.responseCode >= 400) {
			Debugger.Log (request.error);
			isValid = false;
			request.Dispose ();
			yield break;
		} else {
			File.WriteAllBytes (GetLocalFilePath (outputName), request.downloadHandler.data);
		}
		request.Dispose ();

		Debugger.Log ("Download Complete..." + outputName);

	}

	/// <summary>
	/// Main assets are fetched before lineup assets, one at a time. The first failure stops the
	/// rest, and initialization then stops too.
	/// </summary>
	IEnumerator CoDownloadAssets () {
		if (cpInfoList_main != null) {
			for (int i = 0; i < cpInfoList_main.Length; i++) {
				CrossPromotionInfo info = cpInfoList_main [i];
				string filename = Path.GetFileName (info.asset_url);
				yield return CoDownloadFile (filename, info.asset_url,false);
				if (!isValid) {
					yield break;
				}
			}
		}
		if (cpInfoList_lineup != null) {
			for (int i = 0; i < cpInfoList_lineup.Length; i++) {
				CrossPromotionInfo info = cpInfoList_lineup [i];
				string filename = Path.GetFileName (info.asset_url);
				yield return CoDownloadFile (filename, info.asset_url, false);
				if (!isValid) {
					yield break;
				}
			}
		}
	}
	#endregion

	bool isValid;
	/// <summary>
	/// The checks run in order, and any early return leaves isInitialized false, so Show and Hide
	/// only log.
	/// </summary>
	private void Start () {
		if (forbiddenIOS) {
			return;
		}
		orthographicHeight = cam_lineup.orthographicSize * 2f;
		orthographicWidth = orthographicHeight * cam_lineup.aspect;
		standardCamAspect = 0.5633803f;

		// The lineup camera stays off until Show in lineup mode.
		cam_lineup.gameObject.SetActive (false);
		//AmazonStore is banned!
		if (BMPlatform.storeType == PlatformContext.StoreType.AmazonStore) {
			Debugger.Log ("CrossPromotionManager : Can't use in AmazonStore");
			return;
		}
		if (Application.internetReachability == NetworkReachability.NotReachable) {
			Debugger.Log ("CrossPromotionManager : Error. Check internet connection!");
			return;
		}

		//마이게임인데 메세지 팝업떳을때 csv를 못받아옴. 마이게임에서는 받아오면 안되는거니까... 워낙 초기화하다가 오류떠서 csv받기에서 프로그램 터짐.
		if (MyGameManager.isMyGame) {
			Debug.Log ("dev--设置网络为关闭状态：");
			return;
		}

		StartCoroutine (CoInitCrossPromotion ());
	}

	private void Update () {
		if (forbiddenIOS) {
			return;
		}
		if (state == CP_State.SHOW && mode == CP_Mode.LINEUP) {
			UpdateScrollMoving ();
			HideBanner ();
		}
	}

	public bool IsInitialized {
		get { return isInitialized; }
	}
	bool isInitialized = false;

	private static CrossPromotionManagerV2 _instance;

	/// <summary>
	/// Found in the scene on first access and cached; null when no instance exists.
	/// </summary>
	public static CrossPromotionManagerV2 Instance {
		get {
			if(_instance == null){
				_instance = FindObjectOfType(typeof(CrossPromotionManagerV2)) as CrossPromotionManagerV2;
			}
			return _instance;
		}
	}

	private void Awake() {
		// Kept across scene loads. The cache folder is set here, before Start begins downloading,
		// and state starts as HIDE so Hide does nothing until something is shown.
		DontDestroyOnLoad(transform.gameObject);
		InitDirPath ();
		state = CP_State.HIDE;
	}


	private void HideBanner () {
		/// 빌드 전 에셋 설치시 AdManager에 접근시 리소스가 없다며 에러 
		/// AdManager실행 여부로 체크추가.
		if (!AdManager.Running)
			return;
		
		if (AdManager.BannerInst == null)
			return;
		if (AdManager.BannerInst.IsVisible) {
			AdManager.HideBanner ();
		}
	}

	#region [ EXPOSED METHODS ]
	/// <summary>
	/// Mode, state and zone change only after all checks pass. Main mode plays the video from its
	/// cached file. Lineup mode resets the scroll to zero and content_lastX with it, so the first
	/// frame does not register as scrolling.
	/// </summary>
	public void Show (string zone, CP_Mode _mode = CP_Mode.LINEUP) {
		if (!IsInitialized) {
			Debugger.Log ("CrossPromotionManager is not initialized yet");
			return;
		}
		//BAND AD일때 CP 출력을 막음
		if (AdManager.Running == false) {
			Debugger.Log ("AdsFree users don't see CP");
			return;
		}
		if (_mode == CP_Mode.MAIN) {
			if (MainCount == 0 || cpBtn_main == null) {
				return;
			}
		}
		else if (LineupCount == 0) {
			return;
		}

		mode = _mode;
		state = CP_State.SHOW;
		curZone = zone;

		if (mode == CP_Mode.MAIN) {
			cp_main.Zone = curZone;
			cpBtn_main.gameObject.SetActive (true);
			cp_main.PlayVideo (renderer_main, GetLocalFilePath (cp_main.FileName));
		} else if (mode == CP_Mode.LINEUP) {
			contentRect.anchoredPosition3D = Vector3.zero;
			content_lastX = 0;

			for (int i = 0; i < LineupCount; i++) {
				cpList_lineup[i].Zone = curZone;
				cpBtn_lineupList[i].gameObject.SetActive (true);
			}
			cam_lineup.gameObject.SetActive (true);
		}
	}

	/// <summary>
	/// Hiding the lineup stops every item, rotates the order by two and shows the ad banner again.
	/// </summary>
	public void Hide () {
		if (!IsInitialized) {
			Debugger.Log ("CrossPromotionManager is not initialized yet");
			return;
		}
		if (state == CP_State.HIDE) {
			return;
		}
		state = CP_State.HIDE;
		curZone = string.Empty;
		if (mode == CP_Mode.MAIN) {
			if (MainCount == 0 || cpBtn_main == null) {
				return;
			}
			cpBtn_main.gameObject.SetActive (false);
			cp_main.Stop ();
		} else if (mode == CP_Mode.LINEUP) {
			for (int i = 0; i < LineupCount; i++) {
				cpBtn_lineupList[i].gameObject.SetActive (false);
				cpList_lineup[i].Stop ();
			}
			RotateOrder (2);
			if (AdManager.Running == true) {
				AdManager.ShowBanner ();
			}
		}
		
		cam_lineup.gameObject.SetActive (false);
	}
	#endregion

	/// <summary>
	/// Moves the first button to the end cnt times, in both the list and the sibling order under
	/// content. For example, A, B, C, D with cnt 2 becomes C, D, A, B. It does nothing with one
	/// item or none.
	/// </summary>
	void RotateOrder (int cnt) {
		if (LineupCount <= 1) {
			return;
		}
		while (cnt-- > 0) {
			CrossPromotionButton first = cpBtn_lineupList [0];
			first.transform.SetAsLastSibling ();
			cpBtn_lineupList.Remove (first);
			cpBtn_lineupList.Add (first);
		}
	}
}
