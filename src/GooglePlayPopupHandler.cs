/*
 * Lets the player sign in to the social platform and open achievements and leaderboards. SetBtn
 * shows the "on" buttons only when the network is reachable and UnityEngine.Social reports the
 * local user as authenticated, otherwise it shows their "off" counterparts. Each authentication
 * attempt locks scene input and unlocks it in the callback. Achievements and leaderboard sync
 * first, then show the platform UI, authenticating beforehand if needed.
 */
using PriveLio;
using UnityEngine;

public class GooglePlayPopupHandler : MonoBehaviour, IPopupWnd, IHandlerBase
{
	[SerializeField]
	private Camera cam;
	[SerializeField]
	private GameObject curtain;

	public GameObject achievement;

	public GameObject achievementOff;

	public GameObject leaderboard;

	public GameObject leaderboardOff;

	public GameObject signIn;

	public GameObject signOut;

	public void DoDataExchange()
	{
	}

	public void OnEnterPopup(object param)
	{
		BMSoundHelper.Play("popup_in");
		SetBtn();
	}

	public void OnLeavePopup()
	{
		BMSoundHelper.Play("popup_out");
	}

	private void OnClickSignIn()
	{
        Debug.Log("dev--根据网络状态设置google弹窗--OnClickSignIn：" + Application.internetReachability);
        BMSoundHelper.Play("common_button");
        // Sign-in does nothing offline or when MyGameManager.isMyGame is set.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            return;
        }
        if (MyGameManager.isMyGame)
        {
            return;
        }
        // Unlock runs in the callback whether or not authentication succeeded, and SetBtn then
        // shows the resulting state.
        Scene.Lock();
		Context.SocialPlatformBase.Authenticate(delegate(bool success)
		{
			Scene.Unlock();
			SetBtn();
		});
	}

	private void OnClickSignOut()
	{
		BMSoundHelper.Play("common_button");
		Context.SocialPlatformBase.UnAuthenticate();
		SetBtn();
	}

	private void OnClickClose()
	{
		BMSoundHelper.Play("common_button");
		Scene.ClosePopup("GooglePlayPopup", false);
	}

	private void OnClickAchieve()
	{
		BMSoundHelper.Play("common_button");
		// When already authenticated, the reporters sync and the UI opens at once, with no lock.
		if (Context.SocialPlatformBase.Authenticated)
		{
			AchievementReporter.SyncSocial();
			AchievementReporter.SyncLeader();
			Context.SocialPlatformBase.ShowAchievementsUI();
			return;
		}
		Scene.Lock();
		Context.SocialPlatformBase.Authenticate(delegate(bool success)
		{
			Scene.Unlock();
			// On failure, only a warning is logged and the buttons are left as they were.
			if (success)
			{
				SetBtn();
				AchievementReporter.SyncSocial();
				AchievementReporter.SyncLeader();
				Context.SocialPlatformBase.ShowAchievementsUI();
				Context.SocialPlatformBase.Authenticate(null);
			}
			else
			{
				UnityEngine.Debug.LogWarning("SocialInit Fail");
			}
		});
	}

	private void OnClickLeader()
	{
		BMSoundHelper.Play("common_button");
		if (Context.SocialPlatformBase.Authenticated)
		{
			AchievementReporter.SyncSocial();
			AchievementReporter.SyncLeader();
			Context.SocialPlatformBase.ShowLeaderboardUI();
			return;
		}
		Scene.Lock();
		Context.SocialPlatformBase.Authenticate(delegate(bool success)
		{
			Scene.Unlock();
			if (success)
			{
				SetBtn();
				AchievementReporter.SyncSocial();
				AchievementReporter.SyncLeader();
				Context.SocialPlatformBase.ShowLeaderboardUI();
				Context.SocialPlatformBase.Authenticate(null);
			}
			else
			{
				UnityEngine.Debug.LogWarning("SocialInit Fail");
			}
		});
	}

	private void SetBtn()
	{
        Debug.Log("dev--根据网络状态设置google弹窗--SetBtn："+Application.internetReachability);
        // Both conditions must hold: a signed-in user with no network still sees the off buttons.
        if (Application.internetReachability != NetworkReachability.NotReachable && UnityEngine.Social.localUser.authenticated)
		{
			achievement.SetActive(true);
			achievementOff.gameObject.SetActive(false);
			leaderboard.SetActive(true);
			leaderboardOff.SetActive(false);
			signIn.SetActive(false);
			signOut.SetActive(true);
		}
		else
		{
			achievement.SetActive(false);
			achievementOff.SetActive(true);
			leaderboard.SetActive(false);
			leaderboardOff.SetActive(true);
			signIn.SetActive(true);
			signOut.SetActive(false);
		}
	}

	private void OnEscape()
	{
		Scene.ClosePopup("GooglePlayPopup", false);
	}
}
