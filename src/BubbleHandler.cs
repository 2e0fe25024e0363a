/*
 * Controls how one board bubble looks and how its pop, drop, clear and change animations play.
 * SetData stores the bubble record and calls DoDataExchange, which clears leftover visuals and
 * then picks a setup routine by the record's t value. Those routines set sprite names, show the
 * inner sprite or create Spine and tk2d animator clones, and DoDataExchange then caches the match
 * and drop scores from BubbleScore. The public Co* methods return IEnumerators that the caller
 * must run with StartCoroutine; they play tweens and pooled effects, then report a score through
 * the returnPoint callback. spineAnimator and spriteAnimator each hold at most one live clone, and
 * the same fields are read by the setup, animation and match code.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;
using SeltaVex;

public class BubbleHandler : MonoBehaviour, IWidget, IHandlerBase
{
	/// <summary>
	/// Fixed sprite names for special types, used by setup routines and by the fallback branch of
	/// DoDataExchange. If a type that reaches one of these lookups has no entry here, the lookup
	/// throws KeyNotFoundException.
	/// </summary>
	Dictionary<BubbleType, string> _bubbleName = new Dictionary<BubbleType, string> { 
		{ BubbleType.Carrot, "bbl_carrot" },
		{ BubbleType.Metal, "bbl_metal" },
		{ BubbleType.Ice, "bbl_ice" },
		{ BubbleType.Spike, "bbl_spike" },
		{ BubbleType.Morph, "bbl_mystery" },
		{ BubbleType.Lightning, "bbl_lightning" },
		{ BubbleType.Firecracker, "bbl_fire-cracker" },
		{ BubbleType.Fire, "bbl_fire" },
		{ BubbleType.Rainbow, "bbl_rainbow" },
		{ BubbleType.Wolf, "bbl_wolf" },
		{ BubbleType.Cloud, "bbl_cloud" },
		{ BubbleType.SpikeEnable, "bbl_switch-spike_attack" },
		{ BubbleType.SpikeDisable, "bbl_switch-spike_normal" },
		{ BubbleType.Plus, "bbl_plus" },
		{ BubbleType.Minus, "bbl_minus" },
		{ BubbleType.Paint, "bbl_rainbow-paint" },
	};

	/// <summary>
	/// Local offsets for animator clones parented under the bubble, read together with
	/// _animatorScale by the t value, so every type whose setup creates a clone needs an entry in
	/// both tables.
	/// </summary>
	Dictionary<BubbleType, Vector3> _animatorPosition = new Dictionary<BubbleType, Vector3> {
		{ BubbleType.Lightning, new Vector3(-0.008f, -0.03f, -0.1f) },
		{ BubbleType.Firecracker, new Vector3(-0.003f, -0.036f, -0.1f) },
		{ BubbleType.Rainbow, new Vector3(0, 0f, -0.1f) },
		{ BubbleType.Wolf, new Vector3(0, -0.047f, 0.1f) },
        { BubbleType.Baby, new Vector3(0, 0.065f, -0.1f) },
		{ BubbleType.Fire, new Vector3(-0.003f, -0.036f, -0.1f) },
	};

	/// <summary>
	/// Only Wolf is enlarged, to 1.7 times in x and y; every other entry keeps unit scale.
	/// </summary>
	Dictionary<BubbleType, Vector3> _animatorScale = new Dictionary<BubbleType, Vector3> {
        { BubbleType.Lightning, new Vector3(1f, 1f, 1f)},
        { BubbleType.Firecracker, new Vector3(1f, 1f, 1f) },
        { BubbleType.Rainbow, new Vector3(1f, 1f, 1f) },
        { BubbleType.Wolf, new Vector3(1.7f, 1.7f, 1f) },
        { BubbleType.Baby, new Vector3(1f, 1f, 1f) },
		{ BubbleType.Fire, new Vector3(1f, 1f, 1f) },
	};

	/// <summary>
	/// bubbleName, bubbleDuoName and bubbleGhostName are indexed by the same single-digit values,
	/// so their orders must stay aligned, and with seven entries only digits 0 to 6 are valid.
	/// </summary>
	string[] bubbleName = new string[] { "bbl_red", "bbl_green", "bbl_sky", "bbl_yellow", "bbl_violet", "bbl_orange", "bbl_pink" };
	string[] bubbleDuoName = new string[] { "bbl_duo_red", "bbl_duo_green", "bbl_duo_sky", "bbl_duo_yellow", "bbl_duo_violet", "bbl_duo_orange", "bbl_duo_pink" };
	string[] bubbleGhostName = new string[] { "bbl_ghost_red", "bbl_ghost_green", "bbl_ghost_blue",  "bbl_ghost_yellow", "bbl_ghost_violet", "bbl_ghost_orange", "bbl_ghost_pink" };
	/// <summary>
	/// SetWood indexes this table with c directly, so only 0 to 2 are valid.
	/// </summary>
	string[] bubbleWoodName = new string[] { "bbl_wood03", "bbl_wood02", "bbl_wood01" };

	/// <summary>
	/// Read by DoDataExchange. Several coroutines write its c or t back: the duo match, paint,
	/// morph, spike and ghost changes.
	/// </summary>
	public Data.Bubble bubbleInfo;
	/// <summary>
	/// Not assigned in this class; SetData's parameter with the same name hides it. The
	/// LightningMatch, FireMatch and FirecrackerMatch values add 40 to every match score computed
	/// below.
	/// </summary>
	public BubbleState state;
	/// <summary>
	/// StartTail replaces this reference with its clone, so a second StartTail clones the first
	/// clone, and StopTail reaches only the latest one.
	/// </summary>
	public ParticleSystem tailParticle;

	[HideInInspector]
	public Spine.Unity.SkeletonAnimation spineAnimator;

	[HideInInspector]
	public tk2dSpriteAnimator spriteAnimator;

	/// <summary>
	/// Main bubble sprite. It is shown again on every reset and hidden by the types that are drawn
	/// only through an animator clone.
	/// </summary>
	public tk2dSprite sprite;
	/// <summary>
	/// Second layer. It is shown only by SetNormal for two-digit c values and by SetDuo's 99 case.
	/// </summary>
	public tk2dSprite sprite2;

    /// <summary>
    /// Templates passed to Instantiate. The clone, not the template, is stored in spineAnimator or
    /// spriteAnimator and parented under this bubble.
    /// </summary>
    public Spine.Unity.SkeletonAnimation babyAnimator;
	public Spine.Unity.SkeletonAnimation wolfAnimator;
	/// <summary>
	/// Inner sprite. It is hidden on every reset and shown only by the Morph, Plus, Minus and Paint
	/// setups, which name it from c.
	/// </summary>
	public tk2dSprite bubbleIn;

	public tk2dSpriteAnimator fireAnimator;
	public Spine.Unity.SkeletonAnimation lightningSpineAnimator;
	public Spine.Unity.SkeletonAnimation rainbowSpineAnimator;
	public Spine.Unity.SkeletonAnimation firecrackerSpineAnimator;

	/// <summary>
	/// Created on first call by SetIceShine. It is destroyed by InitIceShineObj on each reset and
	/// again in OnDisable.
	/// </summary>
	public IceShineHandler iceShine;
	public bool isComboBubble;

	public ParticleSystem smokeParticle;
	public ParticleSystem ghostParticle;
	public ParticleSystem cloudDeathParticle;

	/// <summary>
	/// Cached in SetData. Effects go under parent or parent.parent, so the bubble must sit at least
	/// two levels deep before SetData and before any match coroutine runs.
	/// </summary>
	Transform parent;
	/// <summary>
	/// matchScore and dropScore are filled from the BubbleScore tables in DoDataExchange.
	/// CoAnimationDrop can overwrite dropScore with 50 or 0, and that value stays until the next
	/// DoDataExchange.
	/// </summary>
	int matchScore;
	int dropScore;

	public float effectTime;

	/// <summary>
	/// The key uses the component's instance ID plus "Cloud", which matches the Id given in
	/// CoCloudAnimation. The other coroutines use the game object's ID instead. The sequence loops
	/// forever, so it is completed and then killed here; otherwise it would keep running.
	/// </summary>
	void OnDisable()
	{
		int classInstanceID = this.GetInstanceID();
		HOTween.Complete(classInstanceID.ToString() + "Cloud");
		HOTween.Kill(this.GetInstanceID().ToString() + "Cloud");

		InitIceShineObj();
	}

	/// <summary>
	/// The state argument only chooses a one-off break effect placed 5 units back on z: Ice plays
	/// IceCracker, Wood plays WoodCrash with Play(false), and any other value plays nothing. It is
	/// never stored into the state field.
	/// </summary>
	public void SetData(Data.Bubble _bubbleInfo, BubbleState state = BubbleState.Stay)
	{
		PriveLio.Diagnostics.Debugger.Assert(_bubbleInfo != null, "BubbleHandler _bubbleInfo != null");
		PriveLio.Diagnostics.Debugger.Assert(this.gameObject != null, string.Format("bubble is null", "(SetData)"));
		if (this.gameObject == null)
			return;

		// Captured on every call, so later effects follow wherever the bubble was last set.
		parent = this.transform.parent;

		bubbleInfo = _bubbleInfo;

		DoDataExchange();

		if (state == BubbleState.Ice) {
			IceCrackerHandler ice = BMPool.GetItem<IceCrackerHandler> ("IceCracker", parent.transform);
			ice.transform.position = this.transform.position + Vector3.back * 5;
			ice.Play ();
		} else if (state == BubbleState.Wood) {
			WoodCrashHandler wood = BMPool.GetItem<WoodCrashHandler> ("WoodCrash", parent.transform);
			wood.transform.position = this.transform.position + Vector3.back * 5;
			wood.Play (false);
		}
	}

	Coroutine coBaby;
	Coroutine coWolf;

	/// <summary>
	/// Stops the baby and wolf idle coroutines first, because both drive spineAnimator, which
	/// InitBubble is about to destroy. The object is switched on for the rebuild because Unity
	/// refuses StartCoroutine on an inactive game object, and several setup routines start
	/// coroutines.
	/// </summary>
	public void DoDataExchange()
	{
		if (coBaby != null) {
			StopCoroutine (coBaby);
			coBaby = null;
		}

		if (coWolf != null) {
			StopCoroutine (coWolf);
			coWolf = null;
		}

		bool isActive = this.gameObject.activeSelf;
		this.gameObject.SetActive(true);

		InitBubble();

		if (bubbleInfo.t == BubbleType.Normal)
        {
			SetNormal();
        }
        else if (bubbleInfo.t == BubbleType.Duo)
        {
            SetDuo();
        }
        else if (bubbleInfo.t == BubbleType.Baby) // 젖병
		{
			SetNormal();
			SetBaby();
		}
        else if (bubbleInfo.t == BubbleType.Ghost || bubbleInfo.t == BubbleType.GhostNormal)
        {
            SetGhost();
        }
		else if (bubbleInfo.t == BubbleType.Wolf)
		{
			SetWolf();
		}
        else if (bubbleInfo.t == BubbleType.Morph)
        {
            SetMorph();
        }
        else if (bubbleInfo.t == BubbleType.Plus)
        {
            SetPlus();
        }
        else if (bubbleInfo.t == BubbleType.Minus)
        {
            SetMinus();
        }
        else if (bubbleInfo.t == BubbleType.Paint)
        {
            SetPaint();
        }
		else if (bubbleInfo.t == BubbleType.WolfNeighborBubble)
		{
			SetWolfNeighbor();
		}
        else if (bubbleInfo.t == BubbleType.Fire)
        {
            SetFire();
        }
        else if (bubbleInfo.t == BubbleType.Lightning)
        {
            SetLightning();
        }
        else if (bubbleInfo.t == BubbleType.Rainbow)
        {
            SetRainbow();
        }
        else if (bubbleInfo.t == BubbleType.Firecracker)
        {
            SetFirecracker();
        }
		else if (bubbleInfo.t == BubbleType.Wood)
		{
			SetWood();
		}
		else if (bubbleInfo.t == BubbleType.Cloud)
		{
			SetCloud();
		}
        else
		{
			sprite.spriteName = _bubbleName[(BubbleType)bubbleInfo.t];
		}

		// Scores are refreshed only here. A t changed later by CoChangeSpikeBubble or
		// CoChangeGhostBubble keeps the old scores until the next SetData or DoDataExchange.
		matchScore = BubbleScore.matchScore[(BubbleType)bubbleInfo.t];
		dropScore = BubbleScore.dropScore[(BubbleType)bubbleInfo.t];

		// When the object was inactive before, switching it off again stops the coroutines just
		// started and runs OnDisable, which kills the cloud tween and destroys the ice shine.
		this.gameObject.SetActive(isActive);
	}

	/// <summary>
	/// Does nothing while a shine already exists. The new one is parented under this bubble, so it
	/// moves with it, and placed 5 units back on z.
	/// </summary>
	public void SetIceShine()
	{
		if (iceShine == null)
		{
			iceShine = BMPool.GetItem<IceShineHandler>("IceShine", this.transform);
			iceShine.transform.position = this.transform.position + Vector3.back * 5;
		}
	}

	/// <summary>
	/// Only visibility, colour and rotation are reset here. The sprite's scale and local position
	/// keep whatever earlier tweens or SetCloud left.
	/// </summary>
	void InitBubble()
	{
		InitSpineObj();
		InitBubbleInObj();
		InitSpriteObj();
		InitFireObj();
		InitIceShineObj();

		sprite.color = new Color(1f, 1f, 1f);
		sprite.transform.eulerAngles = new Vector3(0, 0f, 0f);
		sprite2.gameObject.SetActive(false);
		sprite2.color = new Color(1f, 1f, 1f);
		sprite2.transform.eulerAngles = new Vector3(0, 0f, 0f);
	}

	void InitSpineObj()
	{
		PriveLio.Diagnostics.Debugger.Assert(this.gameObject != null, string.Format("{0} bubble is null", "(InitSpineObj)"));
		// Destroying the clone and setting the field to null together make the next setup's null
		// check build a new clone.
		if (spineAnimator != null)
		{
			Destroy(spineAnimator.gameObject);
			spineAnimator = null;
		}
	}

	void InitBubbleInObj()
	{
		PriveLio.Diagnostics.Debugger.Assert(this.gameObject != null , string.Format("{0} bubble is null", "(InitBubbleInObj)"));
		bubbleIn.gameObject.SetActive(false);
	}

	void InitSpriteObj()
	{
		PriveLio.Diagnostics.Debugger.Assert(this.gameObject != null , string.Format("{0} bubble is null", "(InitSpriteObj)"));
		sprite.gameObject.SetActive(true);
	}

	void InitFireObj()
	{
		PriveLio.Diagnostics.Debugger.Assert(this.gameObject != null, string.Format("{0} bubble is null", "(InitFireObj)"));
		if (spriteAnimator != null)
		{
			Destroy(spriteAnimator.gameObject);
			spriteAnimator = null;
		}
	}

	void InitIceShineObj()
	{
		PriveLio.Diagnostics.Debugger.Assert(this.gameObject != null, string.Format("{0} bubble is null", "(InitIceShineObj)"));
		if (iceShine != null)
		{
			Destroy(iceShine.gameObject);
			iceShine = null;
		}
	}

	/// <summary>
	/// Reads c as follows. Above 99 it asserts and keeps the sprite as it was. 99 uses "bubble_6".
	/// From 10 to 98 it splits the digits: for c = 42, sprite gets bubbleName[2] "bbl_sky" and
	/// sprite2 gets bubbleDuoName[4] "bbl_duo_violet". Below 10 it indexes bubbleName directly. Any
	/// digit above 6 indexes past the seven-entry arrays.
	/// </summary>
	void SetNormal()
	{
		if (bubbleInfo.c > 99) {
			PriveLio.Diagnostics.Debugger.Assert (false, "bubble color is not match - " + bubbleInfo.c);
		} else if(bubbleInfo.c == 99) {
			sprite.spriteName = string.Format("bubble_6");
		} else 	if (bubbleInfo.c > 9) {
			sprite.spriteName = bubbleName [bubbleInfo.c % 10];
			sprite2.spriteName = bubbleDuoName [bubbleInfo.c / 10];
			sprite2.gameObject.SetActive (true);
		} else {
			sprite.spriteName = bubbleName [bubbleInfo.c];
		}
	}
    
    /// <summary>
    /// Only c == 99 is handled, and it gives a fixed pink main sprite with a violet duo layer. Any
    /// other value asserts and leaves the reset sprite.
    /// </summary>
    void SetDuo()
    {
		if (bubbleInfo.c == 99) {
			sprite.spriteName = "bbl_pink";
			sprite2.spriteName = "bbl_duo_violet";
			sprite2.gameObject.SetActive (true);
		} else {
			PriveLio.Diagnostics.Debugger.Assert (false, "SetDuo color is error- " + bubbleInfo.c);
		}
    }

	/// <summary>
	/// Runs after SetNormal. The clone is placed from the tables, and the idle coroutine is stored
	/// in coBaby so DoDataExchange can stop it.
	/// </summary>
	void SetBaby()
    {
		if (spineAnimator == null)
		{
			spineAnimator = Instantiate(babyAnimator) as Spine.Unity.SkeletonAnimation;
		}

		spineAnimator.gameObject.SetActive(true);
		spineAnimator.transform.parent = this.transform;
		spineAnimator.transform.localPosition = _animatorPosition[(BubbleType)bubbleInfo.t];
		spineAnimator.transform.localScale = _animatorScale [(BubbleType)bubbleInfo.t];

		coBaby = StartCoroutine (CoBabyAnimation ());
	}

	/// <summary>
	/// The clone starts on a looping "idle". CoWolfAnimation, kept in coWolf, then inserts winks at
	/// random intervals.
	/// </summary>
	void SetWolf()
	{
		sprite.spriteName = _bubbleName[(BubbleType)bubbleInfo.t];

		if (spineAnimator == null)
		{
			spineAnimator = Instantiate(wolfAnimator) as Spine.Unity.SkeletonAnimation;
		}

		spineAnimator.gameObject.SetActive(true);
		spineAnimator.transform.parent = this.transform;
		spineAnimator.transform.localPosition = _animatorPosition[(BubbleType)bubbleInfo.t];
		spineAnimator.transform.localScale = _animatorScale [(BubbleType)bubbleInfo.t];

		spineAnimator.loop = true;
		spineAnimator.AnimationName = "idle";

		coWolf = StartCoroutine (CoWolfAnimation ());
	}

	/// <summary>
	/// Hides the main sprite so only the Spine clone is visible. SetRainbow and SetFirecracker
	/// below follow the same steps with their own templates.
	/// </summary>
	void SetLightning()
	{
		sprite.gameObject.SetActive(false);

		if (spineAnimator == null)
		{
			spineAnimator = Instantiate(lightningSpineAnimator) as Spine.Unity.SkeletonAnimation;
		}

		spineAnimator.gameObject.SetActive(true);
		spineAnimator.transform.parent = this.transform;
		spineAnimator.transform.localPosition = _animatorPosition[(BubbleType)bubbleInfo.t];
		spineAnimator.transform.localScale = _animatorScale [(BubbleType)bubbleInfo.t];
	}

	void SetRainbow()
	{
		sprite.gameObject.SetActive(false);

		if (spineAnimator == null)
		{
			spineAnimator = Instantiate(rainbowSpineAnimator) as Spine.Unity.SkeletonAnimation;
		}

		spineAnimator.gameObject.SetActive(true);
		spineAnimator.transform.parent = this.transform;
		spineAnimator.transform.localPosition = _animatorPosition[(BubbleType)bubbleInfo.t];
		spineAnimator.transform.localScale = _animatorScale [(BubbleType)bubbleInfo.t];
	}
	
	void SetFirecracker()
	{		
		sprite.gameObject.SetActive(false);

		if (spineAnimator == null)
		{
			spineAnimator = Instantiate(firecrackerSpineAnimator) as Spine.Unity.SkeletonAnimation;
		}

		spineAnimator.gameObject.SetActive(true);
		spineAnimator.transform.parent = this.transform;
		spineAnimator.transform.localPosition = _animatorPosition[(BubbleType)bubbleInfo.t];
		spineAnimator.transform.localScale = _animatorScale [(BubbleType)bubbleInfo.t];
	}

    /// <summary>
    /// Uses a tk2d animator instead of Spine and starts its "Fire" clip right away.
    /// </summary>
    void SetFire()
    {
        sprite.gameObject.SetActive(false);

        if (spriteAnimator == null)
        {
            spriteAnimator = Instantiate(fireAnimator) as tk2dSpriteAnimator;
        }

        spriteAnimator.gameObject.SetActive(true);
        spriteAnimator.transform.parent = this.transform;
        spriteAnimator.transform.localPosition = _animatorPosition[(BubbleType)bubbleInfo.t];
        spriteAnimator.transform.localScale = _animatorScale [(BubbleType)bubbleInfo.t];
        spriteAnimator.Play("Fire");
    }

    /// <summary>
    /// c == 99 uses the plain "ghost" sprite; other values index bubbleGhostName. Ghost is drawn at
    /// alpha 120/255 (about 0.47) and GhostNormal is opaque; CoChangeGhostBubble fades between
    /// these same two values.
    /// </summary>
    void SetGhost()
    {
		if (bubbleInfo.c == 99) {
			sprite.spriteName = "ghost";
		} else {
			sprite.spriteName = bubbleGhostName [bubbleInfo.c];
		}

		if (bubbleInfo.t == BubbleType.GhostNormal) {
			sprite.color = new Color (1f, 1f, 1f, 1f);
		} else {
			sprite.color = new Color (1f, 1f, 1f, 120f / 255f);
		}
    }

    /// <summary>
    /// The inner sprite shows the bubble from c, with 99 mapped to "bubble_6", and the outer sprite
    /// shows the type's fixed image. SetPlus, SetMinus and SetPaint below are identical apart from
    /// the type key.
    /// </summary>
    void SetMorph()
    {
        bubbleIn.gameObject.SetActive(true);
		if (bubbleInfo.c == 99) {
			bubbleIn.spriteName = string.Format("bubble_6");
		} else {
			bubbleIn.spriteName = bubbleName [bubbleInfo.c];
		}

		sprite.spriteName = _bubbleName[(BubbleType)bubbleInfo.t];
    }

    void SetPlus()
    {
        bubbleIn.gameObject.SetActive(true);
		if (bubbleInfo.c == 99) {
			bubbleIn.spriteName = string.Format("bubble_6");
		} else {
			bubbleIn.spriteName = bubbleName [bubbleInfo.c];
		}
		sprite.spriteName = _bubbleName[(BubbleType)bubbleInfo.t];
    }

	void SetMinus()
	{
		bubbleIn.gameObject.SetActive(true);
		if (bubbleInfo.c == 99) {
			bubbleIn.spriteName = string.Format("bubble_6");
		} else {
			bubbleIn.spriteName = bubbleName [bubbleInfo.c];
		}
		sprite.spriteName = _bubbleName[(BubbleType)bubbleInfo.t];
	}

	void SetPaint()
	{
		bubbleIn.gameObject.SetActive(true);
		if (bubbleInfo.c == 99) {
			bubbleIn.spriteName = string.Format("bubble_6");
		} else {
			bubbleIn.spriteName = bubbleName [bubbleInfo.c];
		}
		sprite.spriteName = _bubbleName[(BubbleType)bubbleInfo.t];
	}

	/// <summary>
	/// Sets no sprite name; it only hides the main sprite. Its scores are still looked up
	/// afterwards.
	/// </summary>
	void SetWolfNeighbor()
	{
		sprite.gameObject.SetActive (false);
	}

	void SetWood()
	{
		sprite.spriteName = bubbleWoodName[bubbleInfo.c];
	}

	/// <summary>
	/// The sprite is moved 0.1 toward negative z. The coroutine handle is not kept, so
	/// DoDataExchange does not stop it; the looping tween it starts is ended only through
	/// OnDisable's ID.
	/// </summary>
	void SetCloud()
	{
		sprite.spriteName = _bubbleName[(BubbleType)bubbleInfo.t];
		sprite.transform.localPosition = Vector3.back * 0.1f;

		StartCoroutine(CoCloudAnimation());
	}

	/// <summary>
	/// Every 1 to 3 seconds it switches to a random clip. Random.Range with int bounds excludes the
	/// upper bound, so indexes 0 to 2 can be picked.
	/// </summary>
	IEnumerator CoBabyAnimation()
	{
		string[] _animationNames = new string[] { "idle", "idle_wink", "crying_idle" };
		float duration;

		while (true) {
			duration = UnityEngine.Random.Range(1f, 3f);
			yield return new WaitForSeconds (duration);

			spineAnimator.AnimationName = _animationNames[UnityEngine.Random.Range(0, _animationNames.Length)];
		}
	}

	/// <summary>
	/// Every 3 to 5 seconds it subscribes EndWolfWink and plays a single "idle_wink". The handler
	/// restores looping idle when the wink completes. The removal in the handler works because
	/// delegates with the same target and method compare equal.
	/// </summary>
	IEnumerator CoWolfAnimation()
	{
		float duration;

		while (true) {
			duration = UnityEngine.Random.Range(3f, 5f);
			yield return new WaitForSeconds (duration);

			spineAnimator.state.Complete += new Spine.AnimationState.CompleteDelegate(EndWolfWink);
			spineAnimator.loop = false;
			spineAnimator.AnimationName = "idle_wink";
		}
	}

	/// <summary>
	/// Needs the wolf clone made by SetWolf; with no clone, spineAnimator is null here.
	/// EndWolfAttack returns the clone to looping idle after the attack.
	/// </summary>
	public void WolfAttack()
	{
		spineAnimator.state.Complete += new Spine.AnimationState.CompleteDelegate(EndWolfAttack);
		spineAnimator.loop = false;
		spineAnimator.AnimationName = "attack";
	}

	/// <summary>
	/// Unsubscribes itself, so the next completion does not reset the animation again.
	/// </summary>
	void EndWolfAttack(Spine.AnimationState state, int trackIndex, int loopCount)
	{
		spineAnimator.loop = true;
		spineAnimator.AnimationName = "idle";

		spineAnimator.state.Complete -= new Spine.AnimationState.CompleteDelegate(EndWolfAttack);
	}

	void EndWolfWink(Spine.AnimationState state, int trackIndex, int loopCount)
	{
		spineAnimator.loop = true;
		spineAnimator.AnimationName = "idle";

		spineAnimator.state.Complete -= new Spine.AnimationState.CompleteDelegate(EndWolfWink);
	}

	/// <summary>
	/// Finishes any tween registered under this game object's ID, then waits offsetTime so that a
	/// group of pops can be staggered. It shrinks and fades the bubble, spawns effects, waits 0.5
	/// seconds, shows the score and reports it after the end of the frame.
	/// </summary>
	public IEnumerator CoAnimationMatch(BubbleType hitType, float offsetTime, Point point, int soundIndex, bool isScore,  Action<BubbleHandler, int> returnPoint)
	{
		HOTween.Complete(this.gameObject.GetInstanceID().ToString());
		yield return new WaitForSeconds(offsetTime);

		if (soundIndex > 0)
		{
			// soundIndex values up to 2 choose their own clip and anything higher uses clip 3, so
			// 1 gives "bubble_pop1" and 5 gives "bubble_pop3". Zero or a negative value, such as
			// the -1 from CoAnimationDrop, plays no sound.
			BMSoundHelper.Play("bubble_pop" + (soundIndex < 3 ? soundIndex : 3), false);
		}

		// Moves the bubble 5 units back on z before the pop effects are spawned.
		this.transform.position = this.transform.position + Vector3.back * 5;

		if (spineAnimator != null)
		{
			Destroy(spineAnimator.gameObject);
		}

		if (bubbleInfo.t == BubbleType.Paint){
			PaintMatchEffectHandler effect = BMPool.GetItem<PaintMatchEffectHandler>("PaintMatchEffect", this.transform);
			effect.transform.localPosition = Vector3.zero + Vector3.back * 1;
			effect.StartAnimation();
		}
		else {
			// Timeline: from 0 to 0.11 seconds both sprites grow to 1.5x. From 0.11 to 0.41
			// seconds they shrink to zero and fade to alpha 76/255 (about 0.3), which fits inside
			// the 0.5-second wait below.
			Sequence mySequence = new Sequence();
			mySequence.Insert(0f, HOTween.To(sprite.transform, .11f, new TweenParms().Prop("localScale", Vector3.one * 1.5f)));
			mySequence.Insert(0f, HOTween.To(bubbleIn.transform, .11f, new TweenParms().Prop("localScale", Vector3.one * 1.5f)));

			mySequence.Insert(0.11f, HOTween.To(sprite.transform, .3f, new TweenParms().Prop("localScale", Vector3.zero)));
			mySequence.Insert(0.11f, HOTween.To(bubbleIn.transform, .3f, new TweenParms().Prop("localScale", Vector3.zero)));
			
			mySequence.Insert(0.11f, HOTween.To(sprite, .3f, new TweenParms().Prop("color", new Color(1f, 1f, 1f, 76f/255f))));
			mySequence.Insert(0.11f, HOTween.To(bubbleIn, .3f, new TweenParms().Prop("color", new Color(1f, 1f, 1f, 76f/255f))));

			mySequence.Play();

			var matchAnimation = BMPool.GetItem<MatchAnimationHandler>("MatchAnimation", this.transform);
			matchAnimation.transform.localPosition = Vector3.zero + Vector3.back * 1;
			// The wolf bubble is bigger on screen, so its burst is tripled.
			if (bubbleInfo.t == BubbleType.Wolf) {
				matchAnimation.transform.localScale = Vector3.one * 3;
			}

			// hitType only decides which burst variant is played; it does not change the score.
			if (hitType == BubbleType.Rainbow) {
				matchAnimation.StartRainbowAnimation ();
			} else {
				matchAnimation.StartAnimation ();
			}
		}


		// The plus or minus popup goes under parent.parent, 50 back on z and 0.5 up, so it is not
		// parented to the bubble.
		if (bubbleInfo.t == BubbleType.Minus || bubbleInfo.t == BubbleType.Plus)
		{
            PlusMinusHandler plusminus = BMPool.GetItem<PlusMinusHandler>("PlusMinus", this.parent.parent.transform);
			plusminus.transform.position = this.transform.position + Vector3.back * 50 + Vector3.up * 0.5f;
			plusminus.SetData ((BubbleType)bubbleInfo.t);
		}

		yield return new WaitForSeconds(0.5f);

		int score = matchScore;
		// With isScore false or matchScore at 0, the callback receives 0 and no popup is shown. In
		// the three *Match states the score gains 40, so 10 becomes 50.
		if (isScore && matchScore > 0)
		{
			if (this.state == BubbleState.LightningMatch || this.state == BubbleState.FireMatch || this.state == BubbleState.FirecrackerMatch) {
				score = matchScore + 40;
			}

			if (this != null)
			{
				var bubbleScore = BMPool.GetItem<BubbleScoreHandler>("BubbleScore", this.parent.parent.transform);
				bubbleScore.transform.position = this.transform.position + Vector3.back * 50;
				bubbleScore.SetData(score + string.Empty);
			}
		}
		else
		{
			score = 0;
		}
		// The callback runs one frame-end later, after the popup has been placed.
		yield return new WaitForEndOfFrame();

		if (returnPoint != null)
		{
			returnPoint(this, score);
		}
	}

	/// <summary>
	/// Pops only one half of a two-digit bubble, and the bubble stays on the board. There is no z
	/// push and no shrink tween; the remaining digit is rebuilt through SetData.
	/// </summary>
	public IEnumerator CoAnimationDuoMatch(BubbleType hitType, float offsetTime, Point point, int soundIndex, bool isScore, int matchColor, Action<BubbleHandler, int> returnPoint)
	{
		HOTween.Complete(this.gameObject.GetInstanceID().ToString());
		yield return new WaitForSeconds(offsetTime);

		if (soundIndex > 0)
		{
			BMSoundHelper.Play("bubble_pop" + (soundIndex < 3 ? soundIndex : 3), false);
		}

		if (spineAnimator != null)
		{
			Destroy(spineAnimator.gameObject);
		}

		var matchAnimation = BMPool.GetItem<MatchAnimationHandler>("MatchAnimation", this.transform);
		matchAnimation.transform.localPosition = Vector3.zero + Vector3.back * 1;

		if (hitType == BubbleType.Rainbow) {
			matchAnimation.StartRainbowAnimation ();
		} else {
			matchAnimation.StartDuoAnimation (matchColor);
		}

		// For c = 42 and matchColor 4 the tens digit matches, so c becomes 2. With matchColor 2 it
		// does not match, so c becomes 4. When neither digit matches, the tens digit is kept.
		if (this.bubbleInfo.c / 10 == matchColor) {
			this.bubbleInfo.c = this.bubbleInfo.c % 10;
		} else {
			this.bubbleInfo.c = this.bubbleInfo.c / 10;
		}
		// SetData runs DoDataExchange, which hides sprite2 for the new single-digit c and
		// refreshes matchScore before the score below is read.
		this.SetData (this.bubbleInfo, BubbleState.Stay);

		yield return new WaitForSeconds(0.5f);

		int score = matchScore;
		if (isScore && matchScore > 0)
		{
			if (this.state == BubbleState.LightningMatch || this.state == BubbleState.FireMatch || this.state == BubbleState.FirecrackerMatch) {
				score = matchScore + 40;
			}

			if (this != null)
			{
				var bubbleScore = BMPool.GetItem<BubbleScoreHandler>("BubbleScore", this.parent.parent.transform);
				bubbleScore.transform.position = this.transform.position + Vector3.back * 50;
				bubbleScore.SetData(score + string.Empty);
			}
		}
		else
		{
			score = 0;
		}
		yield return new WaitForEndOfFrame();

		if (returnPoint != null)
		{
			returnPoint(this, score);
		}
	}

	/// <summary>
	/// Has no isScore flag, so any positive matchScore is shown and reported. The death particle is
	/// a new Instantiate, not a pooled item, and goes under parent.parent.
	/// </summary>
	public IEnumerator CoAnimationCloud(float offsetTime, Point point, int soundIndex, Action<BubbleHandler, int> returnPoint)
	{
		HOTween.Complete(this.gameObject.GetInstanceID().ToString());
		yield return new WaitForSeconds(offsetTime);

		sprite.gameObject.SetActive(false);

		var deathEffect = GameObject.Instantiate(this.cloudDeathParticle) as ParticleSystem;
		deathEffect.transform.parent = this.parent.parent.transform;
		deathEffect.transform.position = this.transform.position + Vector3.back * 5;

		if (soundIndex > 0)
		{
			BMSoundHelper.Play("bubble_pop" + (soundIndex < 3 ? soundIndex : 3), false);
		}

		yield return new WaitForSeconds(0.5f);

		int score = this.matchScore;
		if (this.matchScore > 0)
		{
			var bubbleScore = BMPool.GetItem<BubbleScoreHandler>("BubbleScore", this.parent.parent.transform);
			bubbleScore.transform.position = this.transform.position + Vector3.back * 50;
			if (this.state == BubbleState.LightningMatch || this.state == BubbleState.FireMatch || this.state == BubbleState.FirecrackerMatch) {
				score = matchScore + 40;
			}
			bubbleScore.SetData(score + string.Empty);
		}
		else
		{
			score = 0;
		}
		yield return new WaitForEndOfFrame();

		if (returnPoint != null)
		{
			returnPoint(this, score);
		}
	}

	/// <summary>
	/// Has no offset wait and no 0.5-second pause; only the end-of-frame wait comes before the
	/// callback. WoodCrash is played with true here, and SetData plays it with false.
	/// </summary>
	public IEnumerator CoAnimationWood(Point point, int soundIndex, Action<BubbleHandler, int> returnPoint)
	{
		sprite.gameObject.SetActive(false);

		var effect = BMPool.GetItem<WoodCrashHandler>("WoodCrash", this.parent.transform);
		effect.transform.position = this.transform.position + Vector3.back * 5;
		effect.Play (true);

		if (soundIndex > 0)
		{
			BMSoundHelper.Play("bubble_pop" + (soundIndex < 3 ? soundIndex : 3), false);
		}

		int score = this.matchScore;
		if (this.matchScore > 0)
		{
			var bubbleScore = BMPool.GetItem<BubbleScoreHandler>("BubbleScore", this.parent.parent.transform);
			bubbleScore.transform.position = this.transform.position + Vector3.back * 50;
			if (this.state == BubbleState.LightningMatch || this.state == BubbleState.FireMatch || this.state == BubbleState.FirecrackerMatch) {
				score = matchScore + 40;
			}
			bubbleScore.SetData(score + string.Empty);
		}
		else
		{
			score = 0;
		}

		yield return new WaitForEndOfFrame();

		if (returnPoint != null)
		{
			returnPoint(this, score);
		}
	}

	/// <summary>
	/// Uses the same +40 rule as the coroutines but without their matchScore &gt; 0 gate. With
	/// matchScore 0 in LightningMatch it returns 40, while the coroutines report 0.
	/// </summary>
	public int GetPopScore() {
		int score = matchScore;
		if (this.state == BubbleState.LightningMatch || this.state == BubbleState.FireMatch || this.state == BubbleState.FirecrackerMatch) {
			score = matchScore + 40;
		}
		return score;
	}

	/// <summary>
	/// Plays the same shrink timeline as CoAnimationMatch, with no isScore check. It also shrinks
	/// and fades the fire clone through its tk2dSprite when one exists.
	/// </summary>
	public IEnumerator CoAnimationSpecialMatch(float offsetTime, Point point, Action<BubbleHandler, int> returnPoint)
	{
		HOTween.Complete(this.gameObject.GetInstanceID().ToString());
		yield return new WaitForSeconds(offsetTime);

		this.transform.position = this.transform.position + Vector3.back * 5;
		if (spineAnimator != null)
		{
			Destroy(spineAnimator.gameObject);
		}

		Sequence mySequence = new Sequence();
		mySequence.Insert(0f, HOTween.To(sprite.transform, .11f, new TweenParms().Prop("localScale", Vector3.one * 1.5f)));
		mySequence.Insert(0f, HOTween.To(bubbleIn.transform, .11f, new TweenParms().Prop("localScale", Vector3.one * 1.5f)));

		mySequence.Insert(0.11f, HOTween.To(sprite.transform, .3f, new TweenParms().Prop("localScale", Vector3.zero)));
		mySequence.Insert(0.11f, HOTween.To(bubbleIn.transform, .3f, new TweenParms().Prop("localScale", Vector3.zero)));

		mySequence.Insert(0.11f, HOTween.To(sprite, .3f, new TweenParms().Prop("color", new Color(1f, 1f, 1f, 76f/255f))));
		mySequence.Insert(0.11f, HOTween.To(bubbleIn, .3f, new TweenParms().Prop("color", new Color(1f, 1f, 1f, 76f/255f))));

		if (spriteAnimator != null)
		{
			mySequence.Insert(0, HOTween.To(spriteAnimator.transform, .11f, new TweenParms().Prop("localScale", Vector3.one * 1.5f)));
			mySequence.Insert(0.11f, HOTween.To(spriteAnimator.transform, .3f, new TweenParms().Prop("localScale", Vector3.zero)));
			mySequence.Insert(0.11f, HOTween.To(spriteAnimator.gameObject.GetComponent<tk2dSprite>(), .3f, new TweenParms().Prop("color", new Color(1f, 1f, 1f, 76f/255f))));
		}

		mySequence.Play();

		// Each state picks an effect placed 20 back on z. Fire, Firecracker and their Match states
		// all use the same BurningSmall effect at 0.3 scale.
		if (this.state == BubbleState.Lightning || this.state == BubbleState.LightningMatch)
		{
			var lightning = BMPool.GetItem<LightningHandler>("Lightning", this.transform);
			lightning.transform.localPosition = Vector3.zero + Vector3.back * 20;
			lightning.Play();
		}

		if (this.state == BubbleState.Fire || this.state == BubbleState.FireMatch)
		{
			var fire = BMPool.GetItem<BurningSmallHandler>("BurningSmall", this.transform);
			fire.transform.localPosition = Vector3.zero + Vector3.back * 20;
			fire.transform.localScale = Vector3.one * 0.3f;
			fire.Play();
		}

		if (this.state == BubbleState.Firecracker || this.state == BubbleState.FirecrackerMatch)
		{
			var fire = BMPool.GetItem<BurningSmallHandler>("BurningSmall", this.transform);
			fire.transform.localPosition = Vector3.zero + Vector3.back * 20;
			fire.transform.localScale = Vector3.one * 0.3f;
			fire.Play();
		}

		if (bubbleInfo.t == BubbleType.Minus || bubbleInfo.t == BubbleType.Plus)
		{
            PlusMinusHandler plusminus = BMPool.GetItem<PlusMinusHandler>("PlusMinus", this.parent.parent.transform);
			plusminus.transform.position = this.transform.position + Vector3.back * 50 + Vector3.up * 0.5f;
			plusminus.SetData ((BubbleType)bubbleInfo.t);
		}

		yield return new WaitForSeconds(0.5f);

		int score = matchScore;
		if (matchScore > 0)
		{
			var bubbleScore = BMPool.GetItem<BubbleScoreHandler>("BubbleScore", this.parent.parent.transform);
			bubbleScore.transform.position = this.transform.position + Vector3.back * 50;
			if (this.state == BubbleState.LightningMatch || this.state == BubbleState.FireMatch || this.state == BubbleState.FirecrackerMatch) {
				score = matchScore + 40;
			}
			bubbleScore.SetData(score + string.Empty);
		}
		else
		{
			score = 0;
		}
		yield return new WaitForEndOfFrame();

		if (returnPoint != null)
		{
			returnPoint(this, score);
		}
	}

	/// <summary>
	/// Uses Kill rather than Complete, so pending tweens under this ID stop where they are instead
	/// of jumping to their end values.
	/// </summary>
	public IEnumerator CoAnimationDrop(float offsetTime, float animationTime, Vector3 startPosition, Vector3 endPosition, Point point, Action<BubbleHandler, int> returnPoint)
	{
		HOTween.Kill(this.gameObject.GetInstanceID().ToString());

		// Ghost bubbles skip the offset and the fall. CoAnimationGhost runs alone and calls
		// returnPoint itself.
		if (bubbleInfo.t == BubbleType.Ghost || bubbleInfo.t == BubbleType.GhostNormal) {
			StartCoroutine (CoAnimationGhost (returnPoint));
			yield break;
		} else {
			yield return new WaitForSeconds (offsetTime);

			// A wolf is not dropped. It runs the match animation with a Normal hit, no sound and
			// scoring on, so it reports matchScore rather than dropScore, and it also plays
			// KillWolf.
			if (bubbleInfo.t == BubbleType.Wolf) {
				if (spineAnimator != null) {
					Destroy (spineAnimator.gameObject);
				}

				StartCoroutine (CoAnimationMatch (BubbleType.Normal, 0f, point, -1, true, returnPoint));
				var kill = BMPool.GetItem<KillWolfHandler> ("KillWolf", this.transform.parent);
				kill.transform.position = this.transform.position + Vector3.back * 50;
				kill.Play ();
				yield break;
			} else {
				//fallen bubble to board
				Vector3[] points = new Vector3[3];
				points[0] = startPosition;
				// The middle point lies halfway across and 0.5 below the start, so the curved path
				// dips before reaching endPosition.
				points[1] = new Vector3((startPosition.x + endPosition.x) / 2, startPosition.y - .5f, startPosition.z);
				points[2] = endPosition;

				Sequence mySequence = new Sequence();

				TweenParms myParms = new TweenParms().Prop(
					"position",
					new PlugVector3Path(points, PathType.Curved))
						.Ease(EaseType.EaseInSine)
						.OnComplete(
						delegate() {
							return;
						});

				mySequence.Insert(0f, HOTween.To(this.transform, animationTime, myParms));
				mySequence.Play();

				// The wait equals the tween length, so the sound and the fade start as the bubble
				// lands.
				yield return new WaitForSeconds(animationTime);

				BMSoundHelper.Play("bubble_fall", false);

				var tail = BMPool.GetItem<BMRecycler>("DropAnimation", this.transform);
				tail.gameObject.transform.localPosition = Vector3.zero;

				sprite.gameObject.FadeOut(0.3f);
				bubbleIn.gameObject.FadeOut(0.3f);
				sprite2.gameObject.FadeOut(0.3f);

				var mySequence2 = new Sequence();
				mySequence2.Play();
				yield return new WaitForSeconds(0.41f);
			}
		}

		// For a Normal bubble with c above 9 the drop score becomes 50, as long as the table value
		// is positive. The new value is written into dropScore, so GetDropScore returns it
		// afterwards.
		if (dropScore > 0)
		{
			var bubbleScore = BMPool.GetItem<BubbleScoreHandler>("BubbleScore", this.parent.parent.transform);
			bubbleScore.transform.position = this.transform.position + Vector3.back * 50;
			if (bubbleInfo.t == BubbleType.Normal && bubbleInfo.c > 9)
			{
				dropScore = 50;
			}
			bubbleScore.SetData(dropScore + string.Empty);
		}
		else
		{
			dropScore = 0;
		}
		yield return new WaitForEndOfFrame();


		if (returnPoint != null)
		{
			returnPoint(this, dropScore);
		}
	}

	/// <summary>
	/// The popup shows dropScore with no &gt; 0 check, so a zero score still shows a popup. The
	/// death particle is cloned, not pooled.
	/// </summary>
	public IEnumerator CoAnimationGhost(Action<BubbleHandler, int> returnPoint)
	{
		yield return new WaitForSeconds(0.01f);

		var bubbleScore = BMPool.GetItem<BubbleScoreHandler>("BubbleScore", this.parent.parent.transform);
		bubbleScore.transform.position = this.transform.position + Vector3.back * 50;
		bubbleScore.SetData(dropScore + string.Empty);

		var deathEffect = GameObject.Instantiate(this.ghostParticle) as ParticleSystem;
		deathEffect.transform.parent = this.parent.parent.transform;
		deathEffect.transform.position = this.transform.position + Vector3.back * 5;

		yield return new WaitForEndOfFrame();


		if (returnPoint != null)
		{
			returnPoint(this, dropScore);
		}
	}

	/// <summary>
	/// Works on a copy, so the caller's list is left as it was. Example: c = 42 with colors
	/// [1,2,4,5]. color1 4 is removed, leaving [1,2,5], and say 5 is picked and removed. Then
	/// color2 2 is removed, leaving [1], so color2 is 1 and c becomes 51. The larger digit always
	/// goes to the tens place. Each pick needs at least one candidate left after the removals.
	/// </summary>
	public IEnumerator CoChangePaintBubble(float offsetTime, List<int> _colors)
	{
		List<int> colors = new List<int>(_colors);

		yield return new WaitForSeconds(offsetTime);

		int color1 = this.bubbleInfo.c / 10;
		int color2 = this.bubbleInfo.c % 10;

		if (this.bubbleInfo.c > 9) 
		{
			if(colors.Count > 2)
				colors.Remove(color1);
			
			color1 = colors[UnityEngine.Random.Range(0, colors.Count)];
			colors.Remove(color1);
		}

		if (colors.Count > 1)
			colors.Remove(color2);
		
		color2 = colors[UnityEngine.Random.Range(0, colors.Count)];

		if (this.bubbleInfo.c < 10) 
		{
			this.bubbleInfo.c = color2;
		} 
		else 
		{
			if (color2 > color1)
				this.bubbleInfo.c = color2 * 10 + color1;
			else
				this.bubbleInfo.c = color1 * 10 + color2;
		}

        PaintChangeHandler paint = BMPool.GetItem<PaintChangeHandler>("PaintChange", this.transform);
        paint.transform.localPosition = Vector3.zero + Vector3.back * 1;
        paint.StartAnimation();

		// Calls SetNormal without a reset, so sprite2 stays in whatever state it had; a two-digit
		// value keeps it visible.
		this.SetNormal ();
	}

    /// <summary>
    /// The inner sprite shrinks to zero over 0.2 seconds, its name is swapped while it is
    /// invisible, and it grows back over 0.1 seconds. color indexes bubbleName directly, so it must
    /// be 0 to 6; the 99 case of SetMorph is not handled here.
    /// </summary>
    public IEnumerator CoChangeMorphBubble(float offsetTime, int color)
    {
        yield return new WaitForSeconds(offsetTime);

        HOTween.To(bubbleIn.transform, .2f, new TweenParms().Prop("localScale", Vector3.zero));
        yield return new WaitForSeconds(.2f);

        this.bubbleInfo.c = color;
        bubbleIn.spriteName = bubbleName[this.bubbleInfo.c];
        HOTween.To(bubbleIn.transform, .1f, new TweenParms().Prop("localScale", Vector3.one));
    }

	/// <summary>
	/// Disable to Enable squashes to 0.6, overshoots to 1.4, swaps the sprite and settles at 1.
	/// Enable to Disable grows to 1.4, swaps, squashes to 0.6 and settles at 1. Each takes about
	/// 0.3 seconds; any other type does nothing.
	/// </summary>
	public IEnumerator CoChangeSpikeBubble(float offsetTime)
	{
		yield return new WaitForSeconds(offsetTime);	

		if (this.bubbleInfo.t == BubbleType.SpikeDisable)
		{
			HOTween.To (this.sprite.transform, .1f, new TweenParms ().Prop ("localScale", Vector3.one * 0.6f));
			yield return new WaitForSeconds(.1f);

			HOTween.To (this.sprite.transform, .1f, new TweenParms ().Prop ("localScale", Vector3.one * 1.4f));
			yield return new WaitForSeconds(.1f);

			this.bubbleInfo.t = BubbleType.SpikeEnable;			
			this.sprite.spriteName = _bubbleName [(BubbleType)this.bubbleInfo.t];
			HOTween.To (this.sprite.transform, .1f, new TweenParms ().Prop ("localScale", Vector3.one));
		} 
		else if (this.bubbleInfo.t == BubbleType.SpikeEnable)
		{
			HOTween.To (this.sprite.transform, .1f, new TweenParms ().Prop ("localScale", Vector3.one * 1.4f));
			yield return new WaitForSeconds(.1f);

			this.bubbleInfo.t = BubbleType.SpikeDisable;
			this.sprite.spriteName = _bubbleName [(BubbleType)this.bubbleInfo.t];
			HOTween.To (this.sprite.transform, .1f, new TweenParms ().Prop ("localScale", Vector3.one * 0.6f));
			yield return new WaitForSeconds(.1f);

			HOTween.To (this.sprite.transform, .1f, new TweenParms ().Prop ("localScale", Vector3.one));
		}
	}

    public IEnumerator CoChangeGhostBubble(float offsetTime)
    {
        yield return new WaitForSeconds(offsetTime);

        // The start colour is set before each fade, so the fade always begins from the other
        // state's alpha, even if an earlier fade was cut short.
        if (this.bubbleInfo.t == BubbleType.GhostNormal)
        {
            this.bubbleInfo.t = BubbleType.Ghost;
			this.sprite.color = new Color (1f, 1f, 1f);
			HOTween.To (this.sprite, .3f, new TweenParms ().Prop ("color", new Color(1f, 1f, 1f, 120f / 255f)));
        }
        else if (this.bubbleInfo.t == BubbleType.Ghost)
        {
            this.bubbleInfo.t = BubbleType.GhostNormal;
			this.sprite.color = new Color (1f, 1f, 1f, 120f / 255f);
			HOTween.To (this.sprite, .3f, new TweenParms ().Prop ("color", new Color(1f, 1f, 1f)));
		}
    }

	/// <summary>
	/// Returns the value after any change CoAnimationDrop made, not necessarily the table value.
	/// </summary>
	public int GetDropScore() {
		return dropScore;
	}

	/// <summary>
	/// Flies the bubble over 0.7 seconds to a random local position, with x from -5 to 5, y from 4
	/// to 7 and z at -7. It then bursts and reports a fixed 500, whatever matchScore is.
	/// </summary>
	public IEnumerator CoClearAnimation(Action<BubbleHandler, int> returnPoint)
	{
		HOTween.Complete(this.gameObject.GetInstanceID().ToString());
		Sequence mySequence1 = new Sequence();

		float animationTime = .7f;
		Vector3 position = new Vector3(UnityEngine.Random.Range(-5f, 5f), UnityEngine.Random.Range(4f, 7f), -7);
		mySequence1.Insert(0f, HOTween.To(this.gameObject.transform, animationTime, new TweenParms().Prop("localPosition", position)));
		mySequence1.Play();
		yield return new WaitForSeconds(animationTime);

		sprite.gameObject.FadeOut(0.1f);
		sprite2.gameObject.FadeOut(0.1f);

		// The int overload excludes the upper bound, so one of the clips 1 to 6 is chosen.
		BMSoundHelper.Play("clear_bubbles" + UnityEngine.Random.Range(1, 7), false);

		var matchAnimation = BMPool.GetItem<MatchAnimationHandler>("MatchAnimation", this.transform);
		matchAnimation.transform.localPosition = Vector3.zero;
		matchAnimation.StartAnimation();
		yield return new WaitForSeconds(0.5f);

		var game = BMPool.GetItem<BubbleScoreHandler>("BubbleScore", this.parent.transform.parent);
		game.transform.position = this.transform.position + Vector3.back * 50;
		game.SetData(500 + string.Empty);

		yield return new WaitForEndOfFrame();

		if (returnPoint != null)
		{
			returnPoint(this, 500);
		}
	}

	/// <summary>
	/// Makes a new clone on each call, parented 5 units back under this bubble. Nothing in this
	/// method removes it.
	/// </summary>
	public void PlaySmoke()
	{
		ParticleSystem particle = Instantiate(smokeParticle) as ParticleSystem;
		particle.transform.parent = this.transform;
		particle.transform.localPosition = Vector3.zero + Vector3.back * 5;
		particle.Play();
	}

	/// <summary>
	/// Waits one frame and then a random 0.1 to 1.2 seconds, so clouds set up together do not sway
	/// in step.
	/// </summary>
	IEnumerator CoCloudAnimation()
	{
		Sequence mySequence;

		yield return null;
		yield return new WaitForSeconds(UnityEngine.Random.Range(0.1f, 1.2f));

		sprite.transform.localRotation = Quaternion.Euler(0, 0, 5);
		// The Id ties this sequence to OnDisable's Complete and Kill, and Loops(-1) repeats it
		// with no end.
		mySequence = new Sequence(new SequenceParms().Id(this.GetInstanceID().ToString() + "Cloud").Loops(-1, LoopType.Restart));
		// One 2.4-second cycle: the sprite rotates from +5 to -5 degrees and back, and its y scale
		// dips to 0.9 every 0.6 seconds. The cycle ends at its starting pose, so each restart
		// joins without a jump.
		mySequence.Insert(0f, HOTween.To(sprite.transform, 1.2f, new TweenParms().Prop("localRotation", Quaternion.Euler(0, 0, -5)).Ease(EaseType.EaseInOutQuad)));
		mySequence.Insert(1.2f, HOTween.To(sprite.transform, 1.2f, new TweenParms().Prop("localRotation", Quaternion.Euler(0, 0, 5)).Ease(EaseType.EaseInOutQuad)));
		mySequence.Insert(0f, HOTween.To(sprite.transform, 0.6f, new TweenParms().Prop("localScale", new Vector3(1f, 0.9f, 1f))));
		mySequence.Insert(0.6f, HOTween.To(sprite.transform, 0.6f, new TweenParms().Prop("localScale", new Vector3(1f, 1f, 1f))));
		mySequence.Insert(1.2f, HOTween.To(sprite.transform, 0.6f, new TweenParms().Prop("localScale", new Vector3(1f, 0.9f, 1f))));
		mySequence.Insert(1.8f, HOTween.To(sprite.transform, 0.6f, new TweenParms().Prop("localScale", new Vector3(1f, 1f, 1f))));
		mySequence.Play();	
	}

	public void StartTail()
	{
		// Clones the current reference and keeps the clone, parented under the bubble at z 0.1.
		tailParticle = Instantiate(tailParticle) as ParticleSystem;
		this.tailParticle.gameObject.transform.parent = this.transform;
		this.tailParticle.gameObject.transform.localPosition = new Vector3(0, 0, 0.1f);
		this.tailParticle.Play();
	}

	public void StopTail()
	{
		// Stops only the particle system most recently set by StartTail, or the original one if
		// StartTail has not run.
		this.tailParticle.Stop();
	}
}
