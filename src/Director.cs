/*
 * Bootstraps the app from a single scene object and owns the game-wide helpers around it. Awake
 * selects the level dataset and initialises the platform, Facebook, Playtomic, level numbering and
 * reward-ad state, in that order. Start then adjusts the stored sound options, opens MainScene,
 * unlocks any earned episode, starts music, and subscribes to wallet changes so the ad banner
 * follows purchases. Static helpers cover the once-or-twice-a-day review popup, the banner and
 * episode unlocking. Alarms are registered when the app is paused or quits.
 */
using System;
using System.Collections;
using UnityEngine;


using PriveLio;
using static PriveLio.Context;
using PriveLio.Diagnostics;
using Data;

using SeltaVex;




public class Director : SingletonMonoBehaviour<Director> 
{
	static bool sendTokenToAppsFlyer = false;
	
	/// <summary>
	/// Maximum number of times IsValidReviewPopup returns true within one calendar day.
	/// </summary>
	public static int TOTAL_REVIEW = 2;
	public static bool isShowReviewPopup = false;
	
	/// <summary>
	/// Taken from this same GameObject at the end of Awake, so it is null until Awake has run.
	/// </summary>
	public static TextMeshEx textMeshEx;
	
	public static bool iosMode;
	
	[HideInInspector]
	public string bgmName = "bg_maintheme";
	
	protected override void Awake() 
	{
		base.Awake();
		
		// When IsValid() is false, all of the setup below is skipped.
		if (!IsValid()) {
			return;
		}		
		
		Input.multiTouchEnabled = false;

		// Sets the level-set postfix before InitLevelNumber reads the level data further down.
		SingletonMonoBehaviour<LevelSetRoot>.Instance.SetDataset();

		

		PriveLio.Platform.Init();
		




		// If the SDK is already initialised, the activation is logged at once; otherwise it is
		// deferred to the Init callback.
		if( Facebook.Unity.FB.IsInitialized )
		{
			Facebook.Unity.FB.ActivateApp();
		}
		else
		{
			Facebook.Unity.InitDelegate initFbDel = () =>
			{	
				Facebook.Unity.FB.ActivateApp();
			};
			
			Facebook.Unity.FB.Init( initFbDel );
		}
		



		// With ISADD set, the second app ID passed to Playtomic.Initialize gets "_private"
		// appended.
		string postfix = ( IngameDefine.ISADD == true )?"_private":"";

		string server = "http://playtomic.example:3000/";
		
		Playtomic.Initialize(Context.BMPlatform.appID, Context.BMPlatform.appID+postfix, server);
		InitLevelNumber();
		
		RewardVideoAd.Init();
		
		textMeshEx = this.gameObject.GetComponent<TextMeshEx>();
	}
	
	static void HideBanner()
	{
		// Hides only when the ad manager is running, a banner instance exists and that banner is
		// visible.
		if( !Context.AdManager.Running ) return;
		if( AdManager.BannerInst == null ) return;
		
		if ( AdManager.BannerInst.IsVisible ) 
		{
			Context.AdManager.HideBanner ();
		}
	}

	void Start() 
	{	
		
		// Runs before BGMSetting, because the migration may switch background music off.
		DataMigration();
		Application.targetFrameRate = 60;
		Scene.EnableAndroidEscapeEvent = true;

		Scene.ChangeTo("MainScene", null);

		CheckUnlockEpisode();
		bgmName = "bg_maintheme";
		BGMSetting();
		

		
		Handheld.StopActivityIndicator();
		
		DWATTLight.logEvent("LoadCompleteTime", Time.realtimeSinceStartup.ToString(), "OUT" );
		
		
		Wallet.itemChangedCallback += OnChangedItem;
		
		
		// A banner is created only for players who are not IsRich and own no "adfree" item.
		if( !PriveLio.Store.UncleBill.IsRich && Wallet.GetItemCount("adfree") <= 0 )
		{
			BannerCreate();
		}
		

		// Started by name, so StopCoroutine("CoWarmUpLevel") can stop it; it warms 5, 10, … 30
		// pooled "Level" items, one call per frame.
		StartCoroutine("CoWarmUpLevel");
	}
	
	IEnumerator CoWarmUpLevel()
	{
		for( int i=0;i<6;i++ )
		{
			BMPool.WarmUpItem("Level", (i+1)*5);
			yield return null;
		}
	}
	
	void DataMigration()
	{
		// A stored false is moved into BMSoundHelper and the record is then set back to true, so
		// each conversion happens only once.
		if( !DataContainer<Root>.Data.options.record.bgm )
		{
			BMSoundHelper.EnableBGM = false;
			DataContainer<Data.Root>.Data.options.record.bgm = true;
			DataContainer<Data.Root>.Data.options.SaveContext();
		}
			
		if( !DataContainer<Root>.Data.options.record.sfx )
		{
			BMSoundHelper.EnableSFX = false;
			DataContainer<Data.Root>.Data.options.record.sfx = true;
			DataContainer<Data.Root>.Data.options.SaveContext();
		}		
	}
	
	/// <summary>
	/// Writes each package's array index and numbers every level consecutively across packages,
	/// e.g. packages of 3 and 4 levels give levels 0–2 and 3–6.
	/// </summary>
	public static void InitLevelNumber()
	{
		
		int levelNumber = 0;
		
		for( int i = 0 ; i < DataContainer<Data.Root>.Data.packages.Length ; i++ )
		{
			DataContainer<Data.Root>.Data.packages[i].index = i;
			for( int j = 0 ; j < DataContainer<Data.Root>.Data.packages[i].levels.Length ; j++ )
			{
				DataContainer<Data.Root>.Data.packages[i].levels[j].levelNumber = levelNumber++ ;
			}
		}
		
		if( PlayerPrefs.HasKey("xmas") ) {
			PlayerPrefs.DeleteKey("xmas");
		}
	}
	
	/// <summary>
	/// The first call ever stores today and a count of 1. Later calls on the same day count up to
	/// TOTAL_REVIEW: with 2, the second call is true and the third is false. The date is stored
	/// without a time, so it parses to midnight, and on any later calendar day Days is above 0 and
	/// the count restarts at 1.
	/// </summary>
	public static bool IsValidReviewPopup()
	{
		bool isOk = false;

		string reviewTime = PlayerPrefs.GetString("REVIEW_TIME", "NONE");
		int reviewTotal = PlayerPrefs.GetInt("REVIEW_COUNT", 0);

		if( reviewTime.Equals("NONE") )
		{
			PlayerPrefs.SetString("REVIEW_TIME", System.DateTime.Now.ToString( "yyyy/MM/dd" ) );
			PlayerPrefs.SetInt("REVIEW_COUNT", 1 );
			PlayerPrefs.Save();
			
			isOk = true;
		}
		else
		{
			System.TimeSpan diffDays = System.DateTime.Now - System.DateTime.Parse( reviewTime );
			
			if( diffDays.Days > 0 )
			{
				PlayerPrefs.SetString("REVIEW_TIME", System.DateTime.Now.ToString( "yyyy/MM/dd" ) );
				PlayerPrefs.SetInt("REVIEW_COUNT", 1 );
				PlayerPrefs.Save();
					
				isOk = true;
			}
			else
			{
				if( reviewTotal < Director.TOTAL_REVIEW )
				{
					PlayerPrefs.SetInt("REVIEW_COUNT", ++reviewTotal );
					PlayerPrefs.Save();
					
					isOk = true;
				}
			}
		}
		
		return isOk;
	}
	
	public void BGMSetting()
	{
		if( BMSoundHelper.EnableBGM ) {
			// The music is left playing when this track is already on, so calling this again does
			// not restart it.
			if( !BMSoundHelper.IsPlaying(bgmName) ) {
				BMSoundHelper.PlayBGM(bgmName);
			}
		}
		else {
			BMSoundHelper.StopBGM();
		}		
	}

	void OnChangedItem( InventoryItem item, int count )
	{
		// Only non-consumable changes start a Facebook purchase sync, and the purchase info is
		// saved only when that sync reports success.
		if( !item.consumable )
		{
			Action<bool> onSynced = (sync) =>
			{	
				if ( sync ) {
					FacebookSync.SavePurchasedInfo();
				}
			};
			
			FacebookSync.SyncPurchasedInfo(onSynced);
		}

		// Ad-free status either destroys the banner or flags BannerActive; this method never
		// creates a banner.
		if ( PriveLio.Store.UncleBill.IsRich || Wallet.GetItemCount("adfree") > 0 ) 
		{
			BannerDestroy();
			if( BannerAnchor.BannerActive ) {
				BannerAnchor.BannerActive = false;
			}
		}
		else 
		{
			if( !BannerAnchor.BannerActive ) {
				BannerAnchor.BannerActive = true;
			}
		}
	}
	
	public static void BannerCreate()
	{
		if (iosMode) 
		{
			Context.AdManager.Run( PriveLio.Definitions.AD_ORDER_ID.BANNER_BASE );
		} 
		else 
		{
			Context.AdManager.Run( PriveLio.Definitions.AD_ORDER_ID.BANNER_TEST );
		}
	}
	
	/// <summary>
	/// Walks adjacent package pairs (an unlocked one followed by a locked one). The next package
	/// unlocks when the last level of the first is cleared and the total stars reach
	/// p2.unLockStarCount: with 40 needed, 38 stars leaves rest 2 and nothing happens, while 40
	/// gives 0 and unlocks it. With fewer than two packages the loop does not run.
	/// </summary>
	static public void CheckUnlockEpisode()
	{
		for( int i = 0 ; i < DataContainer<Data.Root>.Data.packages.Length-1 ; i++ )
		{
			Data.Package p1 = DataContainer<Data.Root>.Data.packages[i];
			Data.Package p2 = DataContainer<Data.Root>.Data.packages[i+1];

			if( !p1.record.locked && p2.record.locked )
			{
				int idx = DataContainer<Data.Root>.Data.packages[i].levels.Length-1;
				if( DataContainer<Data.Root>.Data.packages[i].levels[ idx ].record.isClear )
				{
					int rest = p2.unLockStarCount - DataContainer<Data.Root>.Data.StarCount();
					if( rest <= 0 )
					{
						// Unlocking the package also unlocks its first level and marks the
						// previous package clear, and each record is saved on its own.
						p2.record.locked = false;
						p2.SaveContext();

						p2.levels[0].record.locked = false;
						p2.levels[0].SaveContext();
						
						p1.record.isClear = true;
						p1.SaveContext();
						
						AchievementReporter.ClearPackage();
					}
				}
			}
		}
	}
	

	void Update()
	{
		// Releasing "a" marks every level of the first two packages unlocked and cleared with 1
		// star, except the last level of the second package. This needs at least two packages.
		if(UnityEngine.Input.GetKeyUp("a"))
		{
			for( int i = 0 ; i < 2 ; i++ )
			{
				for( int j = 0 ; j < DataContainer<Data.Root>.Data.packages[i].levels.Length ; j++ )
				{
					if ( i == 1 && j + 1 == DataContainer<Data.Root>.Data.packages[i].levels.Length )
					{
						continue;
					}
					
					DataContainer<Data.Root>.Data.packages[i].levels[j].record.locked = false;
					DataContainer<Data.Root>.Data.packages[i].levels[j].record.starCount = 1;
					DataContainer<Data.Root>.Data.packages[i].levels[j].record.isClear = true;
					
					DataContainer<Data.Root>.Data.packages[i].levels[j].SaveContext();
				}
			}
		}
	}
	

	
	static public void BannerDestroy()
	{
		
		Context.AdManager.Stop();
	}
	
	void OnApplicationPause(bool paused) {
		// The alarm is registered only when the app goes into the background, not when it resumes.
		if ( paused ) {
			BunnyPopAlarm.RegisterAlarm();
		}
	}

	void OnApplicationQuit()
	{
		BunnyPopAlarm.RegisterAlarm();		
	}
}
