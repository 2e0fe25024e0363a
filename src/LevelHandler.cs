/*
 * Sets up one level button on a level selection map and handles taps on it. SetData stores the
 * package and level and sets the closed-episode sign, the level number label and the treasure box.
 * It then calls DoDataExchange, which picks the button and icon sprites, stars and shadow from the
 * level record. OnClick_Self sends a tap to the LevelSceneHandler at the scene root.
 * coTresureAnimation plays the box opening as a coroutine.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class LevelHandler : BMRecycler {
	public tk2dSprite btnSprite;
	public tk2dSprite iconSprite;
	public GameObject shadow;

	public TMPro.TextMeshPro levelnum;
	public Data.Package package;
	public Data.Level level;

	public int themeIndex;

	/// <summary>
	/// Both loops index emptyStar by star.Length, so emptyStar needs at least as many entries as
	/// star.
	/// </summary>
	public GameObject[] star;
	public GameObject[] emptyStar;

	public tk2dSprite box;
	public ParticleSystem particle;

	public tk2dSprite sign;
	public TMPro.TextMeshPro signText;

	public float splinePos;
	

	/// <summary>
	/// Must run before DoDataExchange, OnClick_Self or coTresureAnimation, since all of them read
	/// level or package.
	/// </summary>
	public void SetData(int _themeIndex, Data.Package _package, Data.Level _level) {
		themeIndex = _themeIndex;
		package = _package;
		level = _level;

		shadow.SetActive(false);

		//에피소드 closed sign setting
		if (level.num == 0 &&
			package.record.locked && 
			level.record.locked) {
			// With zero or fewer required stars the sign is hidden, so a reused button shows no old
			// sign.
			if (package.unLockStarCount > 0) {
				sign.gameObject.SetActive(true);
				signText.text = string.Format("{0}", package.unLockStarCount);
			} else {
				sign.gameObject.SetActive(false);
			}
		} else {
			sign.gameObject.SetActive(false);
		}

		// levelNumber counts from zero, so 0 is shown as "1".
		levelnum.text = string.Format("{0}", level.levelNumber + 1);

		// The box only appears on levels that reward coins. The sprite name ends in
		// package.boxState, so boxState 2 with a gained reward gives "img_treasure_open_2".
		if (level.boardCondition.rewardCoin > 0) {
			box.gameObject.SetActive(true);
			if (level.record.isGainReward) {
				box.spriteName = string.Format("img_treasure_open_{0}", package.boxState);
			} else {
				box.spriteName = string.Format("img_treasure_close_{0}", package.boxState);
			}
		} else {
			box.gameObject.SetActive(false);
		}

		DoDataExchange();
	}
	
	/// <summary>
	/// isKillWolf wins over isGetBaby, and each pair differs only in its "-off" or "-on" suffix,
	/// chosen by the locked flag.
	/// </summary>
	public void DoDataExchange() {
		if (level.record.locked) {
			if (level.clearCondition.isKillWolf) {
				btnSprite.spriteName = "btn_wolf-off";
				iconSprite.spriteName = "icon_hat-off";
			} else {
				btnSprite.spriteName = "btn_level-off";

				if (level.clearCondition.isGetBaby) {
					iconSprite.spriteName = "icon_baby-off";
				} else {
					iconSprite.spriteName = "icon_carrot-off";
				}
			}
		} else {
			if (level.clearCondition.isKillWolf) {
				btnSprite.spriteName = "btn_wolf-on";
				iconSprite.spriteName = "icon_hat-on";
			} else {
				btnSprite.spriteName = "btn_level-on";

				if (level.clearCondition.isGetBaby) {
					iconSprite.spriteName = "icon_baby-on";
				} else {
					iconSprite.spriteName = "icon_carrot-on";
				}
			}
		}
		
		// Hiding every star first keeps a reused button from showing the previous level's stars.
		for(int i = 0; i < star.Length; i++) {
			star[i].SetActive(false);
			emptyStar[i].SetActive(false);
		}
		
		// With three slots and starCount 2, slots 0 and 1 get filled stars and slot 2 gets an
		// empty star. An uncleared level shows no stars at all.
		for(int i = 0; i < star.Length; i++) {
			if (level.record.starCount > i) {
				star[i].SetActive(true);
			} else {
				if (level.record.isClear) {
					emptyStar[i].SetActive(true);
				}
			}
		}

		// The shadow marks levels that are playable but not yet cleared.
		shadow.SetActive(!level.record.locked && !level.record.isClear);
	}
	
	private void OnClick_Self() {	
		BMSoundHelper.Play("common_button", false);
		// Needs a parent transform, because the handler is found from the scene root of that
		// parent.
		LevelSceneHandler parent = Scene.FindSceneRoot(transform.parent.gameObject).GetComponent<LevelSceneHandler>();

		// Cheat mode skips all lock checks.
		if (PriveLio.Profile.IsEnableCheat) {
			parent.OnClickCheatLevel( package, level);
			return;
		}
		
		// Locked levels never reach OnClickLevel. Only the first level of a locked package can
		// open the unlock popup, and only when the previous package exists and is cleared. Any
		// other locked tap does nothing beyond the sound.
		if(level.record.locked) {
			if (level.num == 0 && package.record.locked) {
				Data.Package prevPackage = PackageInfo.PrevPackage(package);
				if (prevPackage != null && prevPackage.record.isClear) {
					Scene.QueuePopup("EpisodeUnlockPopup", package, (isOk) => {
						// Both records are unlocked and saved before the parent is told, so the
						// parent sees the saved state.
						if((bool)isOk) {
							package.record.locked = false;
							package.SaveContext();
							level.record.locked = false;
							level.SaveContext();
							parent.OnEpisodeUnlock(package);
						}
					});
				}
			}

			return;
		}

		parent.OnClickLevel( package, level);
	}
	
	/// <summary>
	/// Steps: closed sprite, 0.5s wait, 0.4s bounce and shake, 0.2s grow to 1.2, open sprite, 0.1s
	/// wait, then particles and coin sound and a 1.5s hold. That is about 2.7 seconds for any
	/// caller that yields on it.
	/// </summary>
	public IEnumerator coTresureAnimation(int hintCount) {
		box.spriteName = string.Format("img_treasure_close_{0}", package.boxState);
		
		yield return new WaitForSeconds(0.5f);
		
		Sequence tw = new Sequence();
		tw.Insert(0, box.gameObject.Bounce(0.05f, 2, 0.2f));
		tw.Insert(0, box.gameObject.ShakeRot(2f, 7));
		// Rotation is reset before the sequence plays, so the shake starts from upright.
		box.transform.localRotation = Quaternion.identity;
		tw.Play();
		yield return new WaitForSeconds(0.4f);
		
		HOTween.To( box.transform, 0.2f, new TweenParms().Prop("localScale", new Vector3(1.2f, 1.2f, 1.2f)).Ease(EaseType.EaseInBack));
		yield return new WaitForSeconds(0.2f);
		
		// Scale snaps back to one at the same moment the sprite switches to open.
		box.transform.localScale = Vector3.one;
		box.spriteName = string.Format("img_treasure_open_{0}", package.boxState);
		
		yield return new WaitForSeconds(0.1f);
		
		particle.Play();
		BMSoundHelper.Play("common_getcoin", false);
		
		yield return new WaitForSeconds(1.5f);
	}
}
