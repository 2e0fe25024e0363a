/*
 * Runs one level of a bubble-shooter puzzle. It builds the board from level data, lets the player
 * aim with the pointer, flies the shot along a traced path, and then works out every effect of the
 * landed bubble before input returns. Update drives a state machine on shooterState: Stay reads
 * input, Move starts the flight tween, and that tween's completion sets Park. Park starts
 * CoParking, which runs matches, special blasts, clouds, wood, drops, morph, ghost and spike
 * changes, the shooter refill, the board scroll and the win or fail check in a fixed order. Score
 * and combo data in scoreInfo, plus remainCount and moveCount, are shared by all these steps, and
 * the public Action fields report them to listeners. LoadLevel must run first, and GameStart opens
 * input.
 */
using PriveLio.Diagnostics;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using Holoville.HOTween.Plugins;
using Spine.Unity;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class PuzzleCtrl : MonoBehaviour
{
	/// <summary>
	/// Invoked with moveCount at the end of every CoBoardPosition run, including the scroll at
	/// level start, when it reports 0.
	/// </summary>
	public Action<int> onMoveCount;

	/// <summary>
	/// Receives remainCount after a shot uses a move, again after Plus/Minus effects and clamping,
	/// and from InitAddMove and AddMove.
	/// </summary>
	public Action<int> onRemainCount;

	/// <summary>
	/// Called once per shot in CoParking, after the remaining moves have been clamped at zero.
	/// </summary>
	public Action<int> onMoveLeft;

	/// <summary>
	/// During the clear bonus, receives the number of bonus bubbles still to launch after the
	/// current one, so it counts down to 0.
	/// </summary>
	public Action<int> onClearRemainCount;

	public Action onPuzzleClearStart;

	/// <summary>
	/// Receives the final scoreInfo one second after the bonus bubble animation finishes.
	/// </summary>
	public Action<ScoreInfo> onPuzzleClear;

	/// <summary>
	/// Receives an item name and whether it came from the combo gauge: "SuperGuide" with false on
	/// the first aim after the full guide is enabled, or the bubble type name when a special or
	/// Rainbow shot is fired.
	/// </summary>
	public Action<string, bool> onUseItem;

	/// <summary>
	/// Fired when a shot ends without clearing and no moves remain. CoParking still sets
	/// shooterState back to Stay afterwards, so a listener must stop further play itself.
	/// </summary>
	public Action onPuzzleFail;

	public Action onPuzzleReady;

	public Action onItemReset;

	/// <summary>
	/// minX and maxX are the side walls in world x. InitInfo recalculates them from Coordinate, so
	/// these starting values only matter before a level loads. For example, sizeX 1 and width 11
	/// give walls at 11 / 2 - 0.5 = ±5.
	/// </summary>
	private float minX = -5f;

	private float maxX = 5f;

	/// <summary>
	/// Unit aim vector. SetShooterDirection only assigns it for angles from 10 to 170 degrees, so
	/// it always points upward.
	/// </summary>
	private Vector3 shooterDirection = Vector3.zero;

	public Camera viewCamera;

	public GameObject playCurtain;

	public BubbleGrid grid;

	public GameObject shooterBoard;

	public GameObject dropPosition;

	/// <summary>
	/// Pool of guide dots. Only the first directionCount are shown, and directions[0].activeSelf is
	/// used throughout as the flag that an aim is on screen.
	/// </summary>
	public List<GameObject> directions;

	public TextMeshPro scoreText;

	public GameObject shooterObj;

	public GameObject comboShooter;

	public BubbleProgress scoreProgress;

	public ComboProgress comboProgress;

	public BubbleMission missionCtrl;

	public ChangeShine changeShine;

	public GameObject currentPosition;

	public GameObject nextPosition;

	public GameObject changePathPosition;

	public GameObject babyPosition;

	public SkeletonAnimation bunnyAnimator;

	public GameObject remainObj;

	public GameObject shootEffect;

	public Animator animator;

	/// <summary>
	/// Combo features start at levelNumber minComboLevel - 1, which is level 20 with the default of
	/// 21.
	/// </summary>
	[HideInInspector]
	public int minComboLevel = 21;

	public ShooterState shooterState;

	/// <summary>
	/// Set to Change while a shooter swap tween runs. Update ignores all input until that tween's
	/// OnComplete sets it back to None.
	/// </summary>
	private BallChangeState ballChangeState;

	/// <summary>
	/// Counts wall bounces while SetDestPosition traces a shot. The trace ends once this exceeds
	/// 20.
	/// </summary>
	private int reflectCount;

	/// <summary>
	/// Phase of the moving guide dots. It rises by 0.04 per aiming frame and wraps to 0 after
	/// passing 1.
	/// </summary>
	private float offset;

	/// <summary>
	/// The loaded bubble at currentPosition. GenerateShooter replaces it by promoting nextShooter.
	/// </summary>
	private BubbleHandler shooter;

	/// <summary>
	/// The waiting bubble at nextPosition. BallChange swaps it with shooter.
	/// </summary>
	private BubbleHandler nextShooter;

	/// <summary>
	/// The bubble that was fired. The parking steps read its grid coordinates and type until the
	/// next shot replaces it.
	/// </summary>
	private BubbleHandler moveShooter;

	/// <summary>
	/// Waypoints of the traced shot, one per half-cell step. The waypoint count also sets the
	/// flight time at 60 points per second.
	/// </summary>
	private List<Vector3> movePaths = new List<Vector3>();

	/// <summary>
	/// Direction at each waypoint, kept the same length as movePaths so both are trimmed together
	/// when the landing cell is chosen.
	/// </summary>
	private List<Vector3> moveDirections = new List<Vector3>();

	/// <summary>
	/// The last two randomly chosen shooter colors, oldest first. GenerateShooter reads it to avoid
	/// a third identical color in a row.
	/// </summary>
	private List<int> colorList = new List<int>();

	private ScoreInfo scoreInfo = new ScoreInfo();

	/// <summary>
	/// Landing cell and world position computed by SetDestPosition. The flight tween,
	/// BounceBubbles, CoWoodBubble and the spike and special checks all read them.
	/// </summary>
	private ParkingStateInfo parkingStateInfo = new ParkingStateInfo();

	private Data.Level currentLevel;

	public int MoveCount => moveCount;

	public int RemainCount => remainCount;

	/// <summary>
	/// Bonus bubbles created by the clear animation. They are destroyed when the next level loads.
	/// </summary>
	private List<BubbleHandler> clearBubbles = new List<BubbleHandler>();

	/// <summary>
	/// isFullGuide is the super guide switch set by FullGuide. useFullGuide records that its use
	/// has already been reported this level, so onUseItem fires only once.
	/// </summary>
	public bool isFullGuide;

	public bool useFullGuide;

	/// <summary>
	/// Reusable markers for a special shot's blast area. ShowGuideArea grows or trims the list to
	/// match the current area.
	/// </summary>
	private List<GuideArea> guideAreas = new List<GuideArea>();

	/// <summary>
	/// Passed to grid.GetRemainColor in every call here, so all color choices use the same scan
	/// setting.
	/// </summary>
	private int calculateColorLineCount = 10;

	public int tryCount;

	private int remainCount;

	private int moveCount;

	/// <summary>
	/// Index into the level's startColor list. It is shared by the shooter and next shooter, so
	/// scripted colors are used in order across both slots.
	/// </summary>
	private int shooterBubbleCreateCount;

	/// <summary>
	/// Number of guide dots shown. DirectionMove sets it, and it also advances with each dot-phase
	/// wrap of a Rainbow shooter, which shifts the rainbow colors along the dots.
	/// </summary>
	private int directionCount;

	private Vector3 prevShooterDirection;

	/// <summary>
	/// Indexed directly by a Normal shooter's color value, so color 0 uses the first name. The
	/// super guide array below follows the same order.
	/// </summary>
	private string[] normalSpriteNames = new string[6] { "dots_guide-red", "dots_guide-green", "dots_guide-blue", "dots_guide-yellow", "dots_guide-violet", "dots_guide-orange" };

	private string[] superGuideSpriteNames = new string[6] { "dots_guide_superguide-red", "dots_guide_superguide-green", "dots_guide_superguide-blue", "dots_guide_superguide-yellow", "dots_guide_superguide-violet", "dots_guide_superguide-orange" };

	/// <summary>
	/// The rainbow arrays list colors in a different order from normalSpriteNames. DirectionActive
	/// cycles through them by dot index.
	/// </summary>
	private string[] rainbowSpriteNames = new string[6] { "dots_guide-red", "dots_guide-orange", "dots_guide-yellow", "dots_guide-green", "dots_guide-blue", "dots_guide-violet" };

	private string[] superGuideRainbowSpriteNames = new string[6] { "dots_guide_superguide-red", "dots_guide_superguide-orange", "dots_guide_superguide-yellow", "dots_guide_superguide-green", "dots_guide_superguide-blue", "dots_guide_superguide-violet" };

	/// <summary>
	/// Subscribes to the bunny's animation completion so one-shot animations can hand over to their
	/// looping follow-ups.
	/// </summary>
	private void Start()
	{
		bunnyAnimator.state.Complete += OnCompleteBunnyAnimator;
	}

	/// <summary>
	/// Does nothing once the grid is empty, while the curtain object is active, or during a shooter
	/// swap tween.
	/// </summary>
	private void Update()
	{
		if (grid.GetRemainCount() <= 0 || playCurtain.activeSelf || ballChangeState != BallChangeState.None)
		{
			return;
		}
		if (shooterState == ShooterState.Stay)
		{
			MouseTouch();
			SetShine();
		}
		else
		{
			if (shooterState == ShooterState.Move)
			{
				// Shoot clears shooterState right away, so the flight tween starts only once.
				Shoot();
				return;
			}
			if (shooterState == ShooterState.Park)
			{
				// Leaving Park before starting the coroutine keeps later frames from starting a
				// second resolution. CoParking restores Stay when it is done.
				shooterState = ShooterState.None;
				StartCoroutine(CoParking());
			}
		}
	}

	/// <summary>
	/// Resolves one landed shot. Each effect coroutine reports through a callback how long its
	/// animation needs, and returnPopTime keeps the largest value so later steps and the final wait
	/// cover every pop.
	/// </summary>
	private IEnumerator CoParking()
	{
		// The move is counted before any effects run. Plus and Minus pops can then change
		// remainCount, and preRemainCount keeps the value after this shot for the floating
		// difference shown later.
		moveCount++;
		remainCount--;
		if (onRemainCount != null)
		{
			onRemainCount(remainCount);
		}
		int preRemainCount = remainCount;
		// Only the per-shot pop and drop scores and positions are reset. The popCombo and
		// dropCombo streaks carry over between shots.
		InitComboScore();
		BounceBubbles();
		yield return new WaitForEndOfFrame();
		float returnPopTime = 0f;
		// States are marked in this order: color matches, then carrots, then adjacent clouds.
		// CoCloudBubble and CoMatchBubble act on these states.
		SetMatchState();
		SetCarrotState();
		SetCloudState();
		// First cloud pass, with no delay, for clouds the shot touched directly.
		yield return StartCoroutine(CoCloudBubble(0f, delegate(float _returnPopTime)
		{
			returnPopTime = ((!(_returnPopTime > returnPopTime)) ? returnPopTime : _returnPopTime);
		}));
		yield return StartCoroutine(CoMatchBubble(delegate(float _returnPopTime)
		{
			returnPopTime = ((!(_returnPopTime > returnPopTime)) ? returnPopTime : _returnPopTime);
		}));
		// Each pass of this loop detonates one wave. SetSpecialState returns the special bubbles
		// the wave reached, so a chain continues until a wave hits no further special. For
		// example, a Fire shot whose blast reaches a Firecracker produces a second wave for that
		// Firecracker.
		List<BubbleHandler> specialBubbles = GetSpecialBubbles();
		while (specialBubbles.Count > 0)
		{
			specialBubbles = SetSpecialState(specialBubbles);
			yield return StartCoroutine(CoSpecialBubble());
			yield return StartCoroutine(CoSpecialMatchBubble(delegate(float _returnPopTime)
			{
				returnPopTime = ((!(_returnPopTime > returnPopTime)) ? returnPopTime : _returnPopTime);
			}));
			// Before starting the next wave, waits for the longest pop recorded so far.
			yield return new WaitForSeconds(returnPopTime);
		}
		yield return StartCoroutine(CoWoodBubble(delegate(float _returnPopTime)
		{
			returnPopTime = ((!(_returnPopTime > returnPopTime)) ? returnPopTime : _returnPopTime);
		}));
		// IsSpikeBubble also switches the shot to Spike state, so CoSpikeBubble removes the shot.
		// Its animation then needs at least 0.5 s.
		if (IsSpikeBubble())
		{
			yield return StartCoroutine(CoSpikeBubble());
			returnPopTime = ((!(0.5f > returnPopTime)) ? returnPopTime : 0.5f);
		}
		// With the pops done, ghosts are updated and clouds no longer linked to the board are
		// marked. They pop in a second cloud pass delayed by the current returnPopTime.
		SetRemainGhost();
		SetRemainCloudState();
		yield return StartCoroutine(CoCloudBubble(returnPopTime, delegate(float _returnPopTime)
		{
			returnPopTime = ((!(_returnPopTime > returnPopTime)) ? returnPopTime : _returnPopTime);
		}));
		// The pop streak must be updated before the combo animation and CheckComboShooter read it.
		SetPopCombo();
		if (scoreInfo.popScore > 0 && scoreInfo.popCombo > 0)
		{
			StartCoroutine(CoPopComboAnimation(returnPopTime));
		}
		// Unlinked bubbles are found only after all pops, so everything cut loose by this shot
		// falls together.
		SetDropState();
		float returnDropTime = 0f;
		yield return StartCoroutine(CoDropBubble(delegate(float _returnDropTime)
		{
			returnDropTime = _returnDropTime;
		}));
		SetDropCombo();
		// A fixed copy of the delay, so the morph, ghost and spike changes all start together even
		// while returnPopTime keeps growing.
		float returnTime = returnPopTime;
		yield return StartCoroutine(CoChangeMorphBubble(returnTime, delegate(float _returnPopTime)
		{
			returnPopTime = ((!(_returnPopTime > returnPopTime)) ? returnPopTime : _returnPopTime);
		}));
		yield return StartCoroutine(CoChangeGhostBubble(returnTime, delegate(float _returnPopTime)
		{
			returnPopTime = ((!(_returnPopTime > returnPopTime)) ? returnPopTime : _returnPopTime);
		}));
		yield return StartCoroutine(CoChangeSpikeBubble(returnTime, delegate(float _returnPopTime)
		{
			returnPopTime = ((!(_returnPopTime > returnPopTime)) ? returnPopTime : _returnPopTime);
		}));
		// SetDropCombo sets dropCombo to -1 after a shot with no pop. The >= 0 check keeps that
		// value out of the dropComboMultiple index.
		if (scoreInfo.dropScore > 0 && scoreInfo.dropCombo >= 0)
		{
			StartCoroutine(CoDropComboAnimation(returnDropTime));
		}
		// The next bubble is promoted before CheckComboShooter runs, so a combo special replaces
		// the newly loaded shooter rather than the bubble that was shot.
		GenerateShooter();
		CheckComboShooter();
		comboProgress.SetGauge(scoreInfo.popCombo, shooter.bubbleInfo, currentLevel.levelNumber >= minComboLevel - 1);
		// Waits for the longer of the pop and drop timings before recounting the shooter colors
		// and moves.
		yield return new WaitForSeconds((!(returnPopTime > returnDropTime)) ? returnDropTime : returnPopTime);
		// After a full streak of 6 has shown on the gauge, the streak restarts. The next popping
		// shot moves it from 0 to 1.
		if (scoreInfo.popCombo == 6)
		{
			scoreInfo.popCombo = 0;
		}
		CheckRemainShooter();
		if (remainCount < 0)
		{
			remainCount = 0;
		}
		if (onRemainCount != null)
		{
			onRemainCount(remainCount);
		}
		// Shows the net Plus/Minus effect of this shot. For example, 10 moves drop to 9 when shot,
		// and one Plus pop makes 11, so the marker shows +2.
		if (preRemainCount != remainCount)
		{
			RemainPlusMinusHandler remainPlusMinus = BMPool.GetItem<RemainPlusMinusHandler>("RemainPlusMinus", remainObj.transform);
			remainPlusMinus.transform.localPosition = Vector3.zero + Vector3.back * 50f + Vector3.up * 1f;
			remainPlusMinus.SetData(remainCount - preRemainCount);
		}
		if (onMoveLeft != null)
		{
			onMoveLeft(remainCount);
		}
		// The board scrolls after every shot, whatever the outcome.
		yield return StartCoroutine(CoBoardPosition());
		DataContainer<Data.Root>.Data.userdata.SaveContext();
		AchievementReporter.UseItemCount();
		AchievementReporter.BubblePopCount();
		if (onItemReset != null)
		{
			onItemReset();
		}
		if (!IsClear())
		{
			if (remainCount <= 0 && onPuzzleFail != null)
			{
				onPuzzleFail();
			}
			// The wolf attacks every wolfTurn moves. With wolfTurn 3 it attacks after moves 3, 6,
			// 9 and so on, then scrolls the board again for the added bubbles.
			if (currentLevel.clearCondition.isKillWolf && moveCount % currentLevel.clearCondition.wolfTurn == 0)
			{
				yield return StartCoroutine(CoAttackWolf());
				yield return StartCoroutine(CoBoardPosition());
			}
			shooterState = ShooterState.Stay;
			scoreProgress.SetProgress(scoreInfo);
			yield break;
		}
		// Clear path: missions close, listeners are told, and the bonus animation spends the
		// remaining moves before onPuzzleClear reports the score.
		missionCtrl.Clear();
		if (onPuzzleClearStart != null)
		{
			onPuzzleClearStart();
		}
		comboProgress.ClearGauge();
		yield return StartCoroutine(CoClearAnimation());
		yield return new WaitForSeconds(1f);
		if (onPuzzleClear != null)
		{
			onPuzzleClear(scoreInfo);
		}
	}

	/// <summary>
	/// Checks only the first enabled flag, in the order isAllBurst, isGetBaby, isGetCarrot,
	/// isKillWolf. A level with several flags is judged by the earliest one alone.
	/// </summary>
	private bool IsClear()
	{
		if (currentLevel.clearCondition.isAllBurst)
		{
			if (grid.GetRemainCount() <= 0)
			{
				return true;
			}
		}
		else if (currentLevel.clearCondition.isGetBaby)
		{
			if (grid.GetRemainBabyCount() <= 0)
			{
				return true;
			}
		}
		else if (currentLevel.clearCondition.isGetCarrot)
		{
			// The carrots collected are the total minus those still on the board. With 10 total, 4
			// remaining and 5 required, 6 >= 5 clears the level.
			if (currentLevel.clearCondition.carrotTotalCount - grid.GetRemainCarrotCount() >= currentLevel.clearCondition.getCarrotCount)
			{
				return true;
			}
		}
		else if (currentLevel.clearCondition.isKillWolf && grid.GetRemainWolfCount() <= 0)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Entry point for a level. It asserts the data is present, then resets every counter and
	/// rebuilds board and shooters through InitInfo.
	/// </summary>
	public void LoadLevel(Data.Level _level)
	{
		Debugger.Assert(_level != null, "PuzzleCtrl _level != null");
		currentLevel = _level;
		InitInfo();
	}

	/// <summary>
	/// The order matters: the board is built before the shooters because shooter colors are drawn
	/// from the remaining bubbles. The opening CoBoardPosition leaves shooterState at None until
	/// GameStart.
	/// </summary>
	private void InitInfo()
	{
		bunnyAnimator.loop = true;
		bunnyAnimator.AnimationName = "idle";
		scoreInfo = new ScoreInfo();
		// The custom pattern "#,###" prints nothing for zero, so zero is written out as "0". Every
		// score update here uses the same expression.
		scoreText.text = ((scoreInfo.score != 0) ? $"{scoreInfo.score:#,###}" : "0");
		reflectCount = 0;
		moveCount = 0;
		tryCount = 0;
		shooterBubbleCreateCount = 0;
		remainCount = currentLevel.clearCondition.moveCount;
		isFullGuide = false;
		useFullGuide = false;
		comboShooter.SetActive(false);
		comboProgress.InitGauge();
		scoreProgress.Init(currentLevel.boardCondition.starScore);
		missionCtrl.Init(currentLevel.clearCondition);
		colorList.Clear();
		// Starts with the aim straight up, so a released first shot has a defined direction.
		SetShooterDirection(new Vector3(0f, 1f, 0f), new Vector3(0f, 0f, 0f));
		// The walls sit half a bubble inside the board edges, so a bubble center touching a wall
		// keeps the bubble inside the board.
		minX = -(Coordinate.sizeX * Coordinate.width / 2f - Coordinate.sizeX / 2f);
		maxX = Coordinate.sizeX * Coordinate.width / 2f - Coordinate.sizeX / 2f;
		GenerateBoard();
		InitShooter();
		GenerateShooter(startGame: true);
		grid.transform.localPosition = Vector3.zero;
		StartCoroutine(CoBoardPosition(isStart: true));
		DirectionActive(isActive: false);
		GuideAreaActive(isActive: false);
	}

	/// <summary>
	/// Clears leftover bonus bubbles and the grid, then creates every bubble listed in the level
	/// with the level's color set.
	/// </summary>
	private void GenerateBoard()
	{
		InitClearBubbles();
		grid.Init();
		for (int i = 0; i < currentLevel.bubbles.Length; i++)
		{
			grid.Create(currentLevel.bubbles[i], currentLevel.boardCondition.color, isEvent: false);
		}
	}

	private void InitClearBubbles()
	{
		for (int i = 0; i < clearBubbles.Count; i++)
		{
			if (clearBubbles[i] != null)
			{
				Destroy(clearBubbles[i].gameObject);
			}
		}
		clearBubbles.Clear();
	}

	/// <summary>
	/// Destroys shooter, next and flying bubbles left from a previous level, and hides the shot
	/// effect.
	/// </summary>
	private void InitShooter()
	{
		if (shooter != null)
		{
			Destroy(shooter.gameObject);
			shooter = null;
		}
		if (nextShooter != null)
		{
			Destroy(nextShooter.gameObject);
			nextShooter = null;
		}
		if (moveShooter != null)
		{
			Destroy(moveShooter.gameObject);
			moveShooter = null;
		}
		shootEffect.SetActive(false);
	}

	/// <summary>
	/// At game start it creates both bubbles. Otherwise it promotes nextShooter along a 0.3 s curve
	/// and creates a fresh next bubble. Colors come first from the level's startColor list in
	/// order, then at random from the colors still on the board.
	/// </summary>
	private void GenerateShooter(bool startGame = false)
	{
		if (grid.GetRemainCount() <= 0)
		{
			return;
		}
		// If the scan finds no colors, all level colors are used so a color can still be picked.
		List<int> remainColor = grid.GetRemainColor(calculateColorLineCount);
		if (remainColor.Count <= 0)
		{
			for (int i = 0; i < currentLevel.boardCondition.color.Length; i++)
			{
				remainColor.Add(currentLevel.boardCondition.color[i]);
			}
		}
		// Avoids three identical random colors in a row. For example, colorList [2, 2] with
		// remaining colors [1, 2, 3] removes 2, leaving [1, 3]. At least one color always stays.
		if (!startGame && colorList.Count == 2 && remainColor.Count > 1 && colorList[0] == colorList[1])
		{
			while (true)
			{
				int index = remainColor.FindIndex((int item) => item == colorList[0]);
				if (index < 0 || remainColor.Count <= 1)
				{
					break;
				}
				remainColor.RemoveAt(index);
			}
		}
		if (startGame)
		{
			Data.Bubble bubble = new Data.Bubble();
			if (currentLevel.boardCondition.startColor != null && shooterBubbleCreateCount < currentLevel.boardCondition.startColor.Length)
			{
				bubble.c = currentLevel.boardCondition.startColor[shooterBubbleCreateCount++];
			}
			else
			{
				bubble.c = remainColor[UnityEngine.Random.Range(0, remainColor.Count)];
				colorList.Add(bubble.c);
				if (colorList.Count > 2)
				{
					colorList.RemoveAt(0);
				}
			}
			shooter = Widget.Create<BubbleHandler>();
			shooter.transform.parent = shooterBoard.transform;
			shooter.transform.position = currentPosition.transform.position;
			shooter.transform.localScale = Vector3.one * Coordinate.sizeX;
			shooter.name = "shooter";
			shooter.SetData(bubble, BubbleState.Stay);
		}
		else
		{
			shooter = nextShooter;
			// Blocks input until the promotion tween completes. The OnComplete handler then snaps
			// the bubble exactly onto currentPosition.
			ballChangeState = BallChangeState.Change;
			Sequence sequence = new Sequence(new SequenceParms().OnComplete(delegate
			{
				shooter.transform.position = currentPosition.transform.position;
				ballChangeState = BallChangeState.None;
			}));
			Vector3[] wayPoints = new Vector3[3]
			{
				nextPosition.transform.position,
				changePathPosition.transform.position,
				currentPosition.transform.position
			};
			sequence.Insert(0f, HOTween.To(shooter.gameObject.transform, 0.3f, new TweenParms().Prop("position", new PlugVector3Path(wayPoints, PathType.Curved))));
			sequence.Play();
		}
		Data.Bubble nextBubble = new Data.Bubble();
		if (currentLevel.boardCondition.startColor != null && shooterBubbleCreateCount < currentLevel.boardCondition.startColor.Length)
		{
			nextBubble.c = currentLevel.boardCondition.startColor[shooterBubbleCreateCount++];
		}
		else
		{
			nextBubble.c = remainColor[UnityEngine.Random.Range(0, remainColor.Count)];
			colorList.Add(nextBubble.c);
			if (colorList.Count > 2)
			{
				colorList.RemoveAt(0);
			}
		}
		nextShooter = Widget.Create<BubbleHandler>();
		nextShooter.transform.parent = shooterBoard.transform;
		nextShooter.transform.position = nextPosition.transform.position;
		if (startGame)
		{
			nextShooter.transform.localScale = Vector3.one * Coordinate.sizeX;
		}
		else
		{
			// The new next bubble grows from zero scale over 0.15 s, except at game start.
			nextShooter.transform.localScale = Vector3.zero;
			HOTween.To(nextShooter.gameObject.transform, 0.15f, new TweenParms().Prop("localScale", Vector3.one * Coordinate.sizeX));
		}
		nextShooter.name = "shooter";
		nextShooter.SetData(nextBubble, BubbleState.Stay);
		// The shooter is hidden with no moves left and the next bubble with one or fewer. With
		// remainCount 1, only the current shooter shows.
		if (remainCount <= 0)
		{
			shooter.gameObject.SetActive(false);
		}
		else
		{
			shooter.gameObject.SetActive(true);
		}
		if (remainCount <= 1)
		{
			nextShooter.gameObject.SetActive(false);
		}
		else
		{
			nextShooter.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Recolors only plain (Normal) shooters whose color has left the board. Special and item
	/// bubbles keep their type.
	/// </summary>
	private void CheckRemainShooter()
	{
		if (grid.GetRemainCount() <= 0)
		{
			return;
		}
		List<int> remainColor = grid.GetRemainColor(calculateColorLineCount);
		if (remainColor.Count <= 0)
		{
			for (int i = 0; i < currentLevel.boardCondition.color.Length; i++)
			{
				remainColor.Add(currentLevel.boardCondition.color[i]);
			}
		}
		// Combo specials and items are not Normal, so this recolor never overwrites them.
		if (shooter.bubbleInfo.t == BubbleType.Normal && remainColor.FindIndex((int c) => c == shooter.bubbleInfo.c) < 0)
		{
			Data.Bubble bubble = new Data.Bubble();
			bubble.c = remainColor[UnityEngine.Random.Range(0, remainColor.Count)];
			colorList.Add(bubble.c);
			if (colorList.Count > 2)
			{
				colorList.RemoveAt(0);
			}
			shooter.SetData(bubble, BubbleState.Stay);
		}
		if (nextShooter.bubbleInfo.t == BubbleType.Normal && remainColor.FindIndex((int c) => c == nextShooter.bubbleInfo.c) < 0)
		{
			Data.Bubble nextBubble = new Data.Bubble();
			nextBubble.c = remainColor[UnityEngine.Random.Range(0, remainColor.Count)];
			colorList.Add(nextBubble.c);
			if (colorList.Count > 2)
			{
				colorList.RemoveAt(0);
			}
			nextShooter.SetData(nextBubble, BubbleState.Stay);
		}
	}

	private void CheckComboShooter()
	{
		// Grants a special bubble when the pop streak reaches 5, only from level minComboLevel - 1
		// upward. Random.Range(0, 99) gives 0..98: 0-42 gives Fire, 43-86 Firecracker, and 87-98
		// Lightning.
		if (grid.GetRemainCount() > 0 && scoreInfo.popCombo == 5 && currentLevel.levelNumber >= minComboLevel - 1)
		{
			Data.Bubble bubble = new Data.Bubble();
			int roll = UnityEngine.Random.Range(0, 99);
			if (roll < 43)
			{
				bubble.t = BubbleType.Fire;
			}
			else if (roll < 87)
			{
				bubble.t = BubbleType.Firecracker;
			}
			else
			{
				bubble.t = BubbleType.Lightning;
			}
			// The new bubble data replaces the shooter's color and type entirely.
			shooter.SetData(bubble, BubbleState.Stay);
			// Marks the bubble so Shoot reports it as a combo item and hides the combo indicator
			// when it is fired.
			shooter.isComboBubble = true;
			comboShooter.SetActive(true);
		}
	}

	private void MouseTouch()
	{
		// Input is read only while waiting to aim.
		if (shooterState != ShooterState.Stay)
		{
			return;
		}
		// Aiming counts only while the first ray hit carries the play-area tag. Leaving the area
		// with an aim shown cancels it.
		RaycastHit[] hits = Physics.RaycastAll(viewCamera.ScreenPointToRay(Input.mousePosition), 200f);
		if (hits.Length > 0 && hits[0].collider.gameObject.CompareTag("_PlayTouchArea"))
		{
			// Pressing inside the area with no aim shown starts the one-shot aim animation.
			// OnCompleteBunnyAnimator then loops "aim_idle".
			if (!directions[0].activeSelf && Input.GetMouseButton(0))
			{
				bunnyAnimator.loop = false;
				bunnyAnimator.AnimationName = "aim_start";
			}
		}
		else
		{
			if (directions[0].activeSelf)
			{
				bunnyAnimator.loop = true;
				bunnyAnimator.AnimationName = "idle";
				DirectionActive(isActive: false);
				GuideAreaActive(isActive: false);
			}
			return;
		}
		// A release fires only if guide dots were on screen, so a tap without aiming does nothing.
		if (Input.GetMouseButtonUp(0))
		{
			if (!directions[0].activeSelf)
			{
				return;
			}
			shooterState = ShooterState.Move;
			// Only Normal shots trace their path on release. Item shooters already traced it in
			// DirectionMove whenever the aim changed, to draw the blast area.
			if (shooter.bubbleInfo.t == BubbleType.Normal)
			{
				SetDestPosition();
			}
			bunnyAnimator.loop = true;
			bunnyAnimator.AnimationName = "idle";
			DirectionActive(isActive: false);
			GuideAreaActive(isActive: false);
		}
		else
		{
			if (!Input.GetMouseButton(0))
			{
				return;
			}
			// While the button is held, the aim follows the pointer and the dots animate each
			// frame.
			Vector3 touchPos = viewCamera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y));
			SetShooterDirection(touchPos, shooter.gameObject.transform.position);
			// The super guide is reported as used on the first aim after it is enabled, and the
			// item UI is refreshed.
			if (isFullGuide && !useFullGuide)
			{
				if (onUseItem != null)
				{
					onUseItem("SuperGuide", false);
				}
				useFullGuide = true;
				if (onItemReset != null)
				{
					onItemReset();
				}
			}
			DirectionMove();
		}
	}

	/// <summary>
	/// Stops the shine on the swap control while pressing and restarts it on release.
	/// </summary>
	private void SetShine()
	{
		if (Input.GetMouseButtonUp(0))
		{
			changeShine.StartAnimation();
		}
		else if (Input.GetMouseButtonDown(0))
		{
			changeShine.StopAnimation();
		}
	}

	/// <summary>
	/// Reports the item use, then flies moveShooter through movePaths. When the flight ends, the
	/// bubble joins the grid at the traced landing cell and parking begins.
	/// </summary>
	private void Shoot()
	{
		BMSoundHelper.Play("bubble_shoot");
		changeShine.StopAnimation();
		moveShooter = shooter;
		// Specials and Rainbow bought as items report with false. A combo-gauge bubble reports
		// with true and hides the combo indicator.
		if ((IsSpecialBubble(moveShooter.bubbleInfo.t) || moveShooter.bubbleInfo.t == BubbleType.Rainbow) && !moveShooter.isComboBubble && onUseItem != null)
		{
			onUseItem(((BubbleType)moveShooter.bubbleInfo.t).ToString(), false);
		}
		else if (moveShooter.isComboBubble && onUseItem != null)
		{
			onUseItem(((BubbleType)moveShooter.bubbleInfo.t).ToString(), true);
			comboShooter.SetActive(false);
		}
		// Constant speed of 60 waypoints per second. A 90-point path flies in 1.5 s.
		float duration = movePaths.Count / 60f;
		shooterState = ShooterState.None;
		HOTween.To(moveShooter.transform, duration, new TweenParms().Prop("position", new PlugVector3Path(movePaths.ToArray(), PathType.Curved)).Ease(EaseType.Linear).OnComplete(delegate
		{
			BMSoundHelper.Play("bubble_join");
			moveShooter.StopTail();
			shootEffect.SetActive(false);
			// The bubble enters the grid before Park is set, so every parking step finds it as a
			// grid member.
			grid.Set(parkingStateInfo.destPoint, moveShooter);
			shooterState = ShooterState.Park;
		})
			.OnStart(delegate
			{
				moveShooter.StartTail();
				shootEffect.SetActive(true);
				animator.Play("shooterfire", -1, 0f);
			}));
	}

	private void InitComboScore()
	{
		scoreInfo.popScore = 0;
		scoreInfo.dropScore = 0;
		scoreInfo.popComboPositions.Clear();
		scoreInfo.dropComboPositions.Clear();
	}

	/// <summary>
	/// The streak rises by one per popping shot, capped at 6. A shot with no pop resets it to -1,
	/// so the next popping shot brings it to 0. Missing right after a streak of 4 plays the fail
	/// animation from the combo level on.
	/// </summary>
	private void SetPopCombo()
	{
		if (scoreInfo.popScore > 0)
		{
			if (scoreInfo.popCombo < 6)
			{
				scoreInfo.popCombo++;
			}
		}
		else
		{
			if (scoreInfo.popCombo == 4 && currentLevel.levelNumber >= minComboLevel - 1)
			{
				bunnyAnimator.loop = false;
				bunnyAnimator.AnimationName = "fail_combo";
			}
			scoreInfo.popCombo = -1;
		}
	}

	/// <summary>
	/// The drop streak rises, capped at 2, only when a shot both pops and drops. A pop without
	/// drops keeps it, and a shot with no pop resets it to -1.
	/// </summary>
	private void SetDropCombo()
	{
		if (scoreInfo.popScore > 0 && scoreInfo.dropScore > 0)
		{
			if (scoreInfo.dropCombo < 2)
			{
				scoreInfo.dropCombo++;
			}
		}
		else if (scoreInfo.popScore <= 0)
		{
			scoreInfo.dropCombo = -1;
		}
	}

	private void SetMatchState()
	{
		// Special shots take no color match. Their blast is handled by SetSpecialState.
		if (IsSpecialBubble(moveShooter.bubbleInfo.t))
		{
			return;
		}
		// A rainbow matches every color group touching it and also takes adjacent ice bubbles.
		if (moveShooter.bubbleInfo.t == BubbleType.Rainbow)
		{
			List<BubbleHandler> list = new List<BubbleHandler>();
			list.Add(moveShooter);
			List<Point> neighborPoints = Coordinate.GetNeighborPoints(new Point(moveShooter.bubbleInfo.x, moveShooter.bubbleInfo.y));
			for (int i = 0; i < neighborPoints.Count; i++)
			{
				BubbleHandler bubbleHandler = grid.Get(neighborPoints[i]);
				if (bubbleHandler == null)
				{
					continue;
				}
				if (bubbleHandler.bubbleInfo.t == BubbleType.Ice)
				{
					list.Add(bubbleHandler);
					continue;
				}
				if (IsMatchType(bubbleHandler.bubbleInfo.t))
				{
					List<int> colors = new List<int>();
					// A Normal color above 9 holds two colors as digits, so 23 matches both color
					// 2 and color 3. Each color's group is collected separately.
					if (bubbleHandler.bubbleInfo.t == BubbleType.Normal && bubbleHandler.bubbleInfo.c > 9)
					{
						colors.Add(bubbleHandler.bubbleInfo.c / 10);
						colors.Add(bubbleHandler.bubbleInfo.c % 10);
					}
					else
					{
						colors.Add(bubbleHandler.bubbleInfo.c);
					}
					for (int j = 0; j < colors.Count; j++)
					{
						List<BubbleHandler> matchBubble = GetMatchBubble(bubbleHandler, colors[j]);
						for (int k = 0; k < matchBubble.Count; k++)
						{
							if (!list.Contains(matchBubble[k]))
							{
								list.Add(matchBubble[k]);
							}
						}
					}
				}
			}
			for (int l = 0; l < list.Count; l++)
			{
				list[l].state = BubbleState.Match;
			}
			return;
		}
		// A plain shot pops only when its same-color group, the shot included, has 3 or more
		// bubbles.
		List<BubbleHandler> matchGroup = GetMatchBubble(moveShooter, moveShooter.bubbleInfo.c);
		if (matchGroup.Count >= 3)
		{
			for (int m = 0; m < matchGroup.Count; m++)
			{
				matchGroup[m].state = BubbleState.Match;
			}
		}
	}

	/// <summary>
	/// A two-color Normal bubble matches when either digit equals matchColor. Every other type must
	/// equal the color exactly. For example, c = 45 matches 4 or 5.
	/// </summary>
	private bool IsMatchTarget(BubbleHandler targetBubble, int matchColor)
	{
		Data.Bubble bubbleInfo = targetBubble.bubbleInfo;
		bool result = false;
		if (bubbleInfo.t == BubbleType.Normal)
		{
			if (bubbleInfo.c > 9)
			{
				if (bubbleInfo.c / 10 == matchColor || bubbleInfo.c % 10 == matchColor)
				{
					result = true;
				}
			}
			else if (bubbleInfo.c == matchColor)
			{
				result = true;
			}
		}
		else if (bubbleInfo.c == matchColor)
		{
			result = true;
		}
		return result;
	}

	/// <summary>
	/// Flood fill from the start bubble. The list grows while it is walked, so each added bubble's
	/// neighbors are visited in turn. The start bubble is included without a color check, and
	/// duplicates are skipped.
	/// </summary>
	private List<BubbleHandler> GetMatchBubble(BubbleHandler bubble, int matchColor)
	{
		List<BubbleHandler> list = new List<BubbleHandler>();
		list.Add(bubble);
		for (int i = 0; i < list.Count; i++)
		{
			List<Point> neighborPoints = Coordinate.GetNeighborPoints(new Point(list[i].bubbleInfo.x, list[i].bubbleInfo.y));
			for (int j = 0; j < neighborPoints.Count; j++)
			{
				BubbleHandler bubbleHandler = grid.Get(neighborPoints[j]);
				if (bubbleHandler != null && !list.Contains(bubbleHandler) && IsMatchType(bubbleHandler.bubbleInfo.t) && IsMatchTarget(bubbleHandler, matchColor))
				{
					list.Add(bubbleHandler);
				}
			}
		}
		return list;
	}

	/// <summary>
	/// A carrot neighbor is matched along with the shot. A special shot removes itself here
	/// because its blast handles it.
	/// </summary>
	private void SetCarrotState()
	{
		// The shot seeds the list, so it is matched together with any carrot it touches.
		List<BubbleHandler> list = new List<BubbleHandler>();
		list.Add(moveShooter);
		List<Point> neighborPoints = Coordinate.GetNeighborPoints(new Point(list[0].bubbleInfo.x, list[0].bubbleInfo.y));
		for (int i = 0; i < neighborPoints.Count; i++)
		{
			BubbleHandler targetBubble = grid.Get(neighborPoints[i]);
			if (!(targetBubble == null) && list.FindIndex((BubbleHandler item) => item.gameObject == targetBubble.gameObject) < 0 && targetBubble.bubbleInfo.t == BubbleType.Carrot)
			{
				list.Add(targetBubble);
			}
		}
		if (IsSpecialBubble(moveShooter.bubbleInfo.t))
		{
			list.RemoveAt(0);
		}
		if (list.FindIndex((BubbleHandler item) => item.bubbleInfo.t == BubbleType.Carrot) >= 0)
		{
			for (int j = 0; j < list.Count; j++)
			{
				list[j].state = BubbleState.Match;
			}
		}
	}

	/// <summary>
	/// Marks each Cloud bubble next to the landed shot as Cloud, so the first CoCloudBubble pass
	/// pops it.
	/// </summary>
	private void SetCloudState()
	{
		List<BubbleHandler> list = new List<BubbleHandler>();
		List<Point> neighborPoints = Coordinate.GetNeighborPoints(new Point(moveShooter.bubbleInfo.x, moveShooter.bubbleInfo.y));
		for (int i = 0; i < neighborPoints.Count; i++)
		{
			BubbleHandler targetBubble = grid.Get(neighborPoints[i]);
			if (!(targetBubble == null) && list.FindIndex((BubbleHandler item) => item.gameObject == targetBubble.gameObject) < 0 && targetBubble.bubbleInfo.t == BubbleType.Cloud)
			{
				list.Add(targetBubble);
			}
		}
		if (list.FindIndex((BubbleHandler item) => item.bubbleInfo.t == BubbleType.Cloud) >= 0)
		{
			for (int j = 0; j < list.Count; j++)
			{
				list[j].state = BubbleState.Cloud;
			}
		}
	}

	/// <summary>
	/// Marks clouds that lost their link to the board after the pops, for the second cloud pass.
	/// </summary>
	private void SetRemainCloudState()
	{
		List<BubbleHandler> unLinkCloud = grid.GetUnLinkCloud();
		for (int i = 0; i < unLinkCloud.Count; i++)
		{
			unLinkCloud[i].state = BubbleState.Cloud;
		}
	}

	/// <summary>
	/// Applies one wave of blasts and returns the specials it reached for the next wave. sources is
	/// a snapshot of this wave, so a blast never re-targets a bubble detonating in the same wave.
	/// </summary>
	private List<BubbleHandler> SetSpecialState(List<BubbleHandler> _specialBubbles)
	{
		List<BubbleHandler> sources = new List<BubbleHandler>();
		for (int i = 0; i < _specialBubbles.Count; i++)
		{
			sources.Add(_specialBubbles[i]);
		}
		List<BubbleHandler> nextSpecialBubbles = new List<BubbleHandler>();
		for (int j = 0; j < _specialBubbles.Count; j++)
		{
			if (_specialBubbles[j].bubbleInfo.t == BubbleType.Fire)
			{
				_specialBubbles[j].state = BubbleState.Fire;
				// Fire covers a radius-2 neighborhood plus its own cell.
				List<Point> neighbor2Points = Coordinate.GetNeighbor2Points(new Point(_specialBubbles[j].bubbleInfo.x, _specialBubbles[j].bubbleInfo.y), 2);
				neighbor2Points.Add(new Point(_specialBubbles[j].bubbleInfo.x, _specialBubbles[j].bubbleInfo.y));
				for (int k = 0; k < neighbor2Points.Count; k++)
				{
					BubbleHandler targetBubble = grid.Get(neighbor2Points[k]);
					// Metal, Spike, SpikeEnable, SpikeDisable, Wolf, WolfNeighbor and Ghost are never hit
					// by a blast.
					if (!(targetBubble == null) && sources.FindIndex((BubbleHandler item) => item.gameObject == targetBubble.gameObject) < 0 && targetBubble.bubbleInfo.t != BubbleType.Metal && targetBubble.bubbleInfo.t != BubbleType.Spike && targetBubble.bubbleInfo.t != BubbleType.SpikeEnable && targetBubble.bubbleInfo.t != BubbleType.SpikeDisable && targetBubble.bubbleInfo.t != BubbleType.Wolf && targetBubble.bubbleInfo.t != BubbleType.WolfNeighbor && targetBubble.bubbleInfo.t != BubbleType.Ghost)
					{
						if (IsSpecialBubble(targetBubble.bubbleInfo.t))
						{
							nextSpecialBubbles.Add(targetBubble);
						}
						else
						{
							targetBubble.state = BubbleState.FireMatch;
						}
					}
				}
			}
			if (_specialBubbles[j].bubbleInfo.t == BubbleType.Firecracker)
			{
				_specialBubbles[j].state = BubbleState.Firecracker;
				// The six cells the firecracker hits pop one after another, each using the delay
				// at its step index.
				float[] delays = new float[6] { 0f, 0.267f, 0.533f, 0.733f, 0.933f, 1.55f };
				for (int l = 0; l < 6; l++)
				{
					int y = _specialBubbles[j].bubbleInfo.y - l;
					// Walks six rows upward from the bubble. On an odd starting row, odd steps
					// shift one column right. From (4, 5) it hits (4,5), (5,4), (4,3), (5,2),
					// (4,1), (5,0). From (4, 6) every cell is in column 4.
					int x = ((_specialBubbles[j].bubbleInfo.y % 2 != 0) ? ((l % 2 != 0) ? (_specialBubbles[j].bubbleInfo.x + 1) : _specialBubbles[j].bubbleInfo.x) : _specialBubbles[j].bubbleInfo.x);
					BubbleHandler targetBubble = grid.Get(new Point(x, y));
					if (!(targetBubble == null) && sources.FindIndex((BubbleHandler item) => item.gameObject == targetBubble.gameObject) < 0 && targetBubble.bubbleInfo.t != BubbleType.Metal && targetBubble.bubbleInfo.t != BubbleType.Spike && targetBubble.bubbleInfo.t != BubbleType.SpikeEnable && targetBubble.bubbleInfo.t != BubbleType.SpikeDisable && targetBubble.bubbleInfo.t != BubbleType.Wolf && targetBubble.bubbleInfo.t != BubbleType.WolfNeighbor && targetBubble.bubbleInfo.t != BubbleType.Ghost)
					{
						if (IsSpecialBubble(targetBubble.bubbleInfo.t))
						{
							nextSpecialBubbles.Add(targetBubble);
						}
						else
						{
							targetBubble.state = BubbleState.FirecrackerMatch;
							targetBubble.effectTime = delays[l];
						}
					}
				}
			}
			if (_specialBubbles[j].bubbleInfo.t != BubbleType.Lightning)
			{
				continue;
			}
			_specialBubbles[j].state = BubbleState.Lightning;
			// Lightning clears every column of its own row.
			for (int m = 0; m < Coordinate.width; m++)
			{
				BubbleHandler targetBubble = grid.Get(new Point(m, _specialBubbles[j].bubbleInfo.y));
				if (!(targetBubble == null) && sources.FindIndex((BubbleHandler item) => item.gameObject == targetBubble.gameObject) < 0 && targetBubble.bubbleInfo.t != BubbleType.Metal && targetBubble.bubbleInfo.t != BubbleType.Spike && targetBubble.bubbleInfo.t != BubbleType.SpikeEnable && targetBubble.bubbleInfo.t != BubbleType.SpikeDisable && targetBubble.bubbleInfo.t != BubbleType.Wolf && targetBubble.bubbleInfo.t != BubbleType.WolfNeighbor && targetBubble.bubbleInfo.t != BubbleType.Ghost)
				{
					if (IsSpecialBubble(targetBubble.bubbleInfo.t))
					{
						nextSpecialBubbles.Add(targetBubble);
					}
					else
					{
						targetBubble.state = BubbleState.LightningMatch;
					}
				}
			}
		}
		return nextSpecialBubbles;
	}

	/// <summary>
	/// Delegates ghost updates for the bubbles left after the pops to the grid.
	/// </summary>
	private void SetRemainGhost()
	{
		grid.SetRemainGhost();
	}

	private void SetDropState()
	{
		if (grid.GetRemainCount() <= 0)
		{
			return;
		}
		List<BubbleHandler> unLinkBubble = grid.GetUnLinkBubble();
		for (int i = 0; i < unLinkBubble.Count; i++)
		{
			unLinkBubble[i].state = BubbleState.Drop;
		}
	}

	/// <summary>
	/// Nudges bubbles within two cells of the landing point away from it. The push shrinks with
	/// distance: with sizeX 1 a bubble 2 units away gets a push of about 1 / 2 / 1.5 ≈ 0.33. The
	/// shot itself is pushed the opposite way.
	/// </summary>
	private void BounceBubbles()
	{
		List<Point> neighbor2Points = Coordinate.GetNeighbor2Points(parkingStateInfo.destPoint, 2);
		for (int i = 0; i < neighbor2Points.Count; i++)
		{
			BubbleHandler bubbleHandler = grid.Get(neighbor2Points[i]);
			if (!(bubbleHandler != null))
			{
				continue;
			}
			Vector3 push = Vector3.Normalize(bubbleHandler.transform.position - parkingStateInfo.destPosition);
			float distance = Mathf.Abs(Vector3.Distance(bubbleHandler.transform.position, parkingStateInfo.destPosition));
			push = push * (Coordinate.sizeX / distance) / 1.5f;
			if (bubbleHandler == moveShooter)
			{
				push = -push;
			}
			if (distance > 0f)
			{
				Bounce(bubbleHandler.gameObject, push, 1, 0.1f, distance);
			}
		}
	}

	/// <summary>
	/// Completing any earlier bounce with the same id first returns the object to its rest
	/// position. The read localPosition is then the true rest point rather than a mid-bounce
	/// offset.
	/// </summary>
	private void Bounce(GameObject go, Vector3 offset, int count, float offsetFloat, float distance)
	{
		if (!(go == null))
		{
			HOTween.Complete(go.GetInstanceID().ToString());
			Vector3 localPosition = go.transform.localPosition;
			// Swings back and forth with shrinking amplitude (divisors 1.3, 1.6, 1.9, 2.1) and
			// ends exactly on the rest position.
			Vector3[] wayPoints = new Vector3[5]
			{
				new Vector3(localPosition.x - offset.x * offsetFloat / 1.3f, localPosition.y - offset.y * offsetFloat / 1.3f, localPosition.z),
				new Vector3(localPosition.x + offset.x * offsetFloat / 1.6f, localPosition.y + offset.y * offsetFloat / 1.6f, localPosition.z),
				new Vector3(localPosition.x - offset.x * offsetFloat / 1.9f, localPosition.y - offset.y * offsetFloat / 1.9f, localPosition.z),
				new Vector3(localPosition.x + offset.x * offsetFloat / 2.1f, localPosition.y + offset.y * offsetFloat / 2.1f, localPosition.z),
				localPosition
			};
			TweenParms settleParms = new TweenParms().Prop("localPosition", new PlugVector3Path(wayPoints, PathType.Curved)).Ease(EaseType.EaseOutQuad);
			Sequence sequence = new Sequence(new SequenceParms().Id(go.GetInstanceID().ToString()));
			// The start is delayed in proportion to distance, so the bounce spreads outward like a
			// ripple.
			sequence.AppendInterval(distance / 20f);
			sequence.Append(HOTween.To(go.transform, 0.1f, new TweenParms().Prop("localPosition", new Vector3(localPosition.x + offset.x * offsetFloat, localPosition.y + offset.y * offsetFloat, localPosition.z)).Ease(EaseType.EaseOutQuad)));
			sequence.Append(HOTween.To(go.transform, 2.5f, settleParms));
			sequence.Play();
		}
	}

	/// <summary>
	/// Scrolls the grid so its lowest row stays in view. Rows up to 7 need no scroll, and each
	/// lower row raises the board by one sizeY. For example, highY 10 moves it up 3 rows. The move
	/// takes distance / 10 seconds.
	/// </summary>
	private IEnumerator CoBoardPosition(bool isStart = false)
	{
		if (isStart)
		{
			shooterState = ShooterState.None;
		}
		int highY = grid.GetHighY();
		Vector3 pos = Vector3.zero;
		if (highY >= 7)
		{
			pos = Vector3.zero + Vector3.up * (Coordinate.sizeY * (highY - 7));
		}
		grid.SetIceShine(highY);
		if (isStart)
		{
			// At level start the board begins 15 rows below its target and the shooter board is
			// placed below it, so both slide into place together.
			grid.transform.localPosition += Vector3.down * (Coordinate.sizeY * 15f);
		}
		float boardMoveTime = Vector3.Distance(grid.transform.localPosition, pos) / 10f;
		if (isStart)
		{
			Vector3 shooterBoardPos = shooterBoard.transform.position;
			Vector3 position = grid.transform.position;
			position.y -= Coordinate.sizeY * (highY + 8);
			shooterBoard.transform.position = new Vector3(shooterBoard.transform.position.x, position.y, shooterBoard.transform.position.z);
			HOTween.To(shooterBoard.transform, boardMoveTime, new TweenParms().Prop("position", shooterBoardPos));
		}
		HOTween.To(grid.transform, boardMoveTime, new TweenParms().Prop("localPosition", pos));
		// For moves longer than 1 s, onPuzzleReady fires 0.5 s before the end. A 2 s move waits
		// 1.5 s, signals, then waits 0.5 s.
		if (boardMoveTime > 1f)
		{
			yield return new WaitForSeconds(boardMoveTime - 0.5f);
		}
		if (isStart && onPuzzleReady != null)
		{
			onPuzzleReady();
		}
		if (boardMoveTime > 1f)
		{
			yield return new WaitForSeconds(0.5f);
		}
		else
		{
			yield return new WaitForSeconds(boardMoveTime);
		}
		changeShine.StartAnimation();
		if (onMoveCount != null)
		{
			onMoveCount(moveCount);
		}
	}

	/// <summary>
	/// A Wood bubble next to the landing point uses c as its remaining hits. Above 0, c drops by
	/// one. At 0 the bubble is destroyed and scored. With c = 2 it breaks on the third adjacent
	/// landing. Any wood hit also consumes the shot itself.
	/// </summary>
	private IEnumerator CoWoodBubble(Action<float> returnTime)
	{
		bool isWood = false;
		List<Point> neighborPoints = Coordinate.GetNeighborPoints(parkingStateInfo.destPoint);
		for (int n = 0; n < neighborPoints.Count; n++)
		{
			BubbleHandler bubbleHandler = grid.Get(neighborPoints[n]);
			if (bubbleHandler != null && bubbleHandler.bubbleInfo.t == BubbleType.Wood && bubbleHandler.state == BubbleState.Stay)
			{
				if (bubbleHandler.bubbleInfo.c > 0)
				{
					Data.Bubble bubbleInfo = bubbleHandler.bubbleInfo;
					bubbleInfo.c--;
					bubbleHandler.SetData(bubbleInfo, BubbleState.Wood);
				}
				else
				{
					int x = bubbleHandler.bubbleInfo.x;
					int y = bubbleHandler.bubbleInfo.y;
					scoreInfo.popScore += bubbleHandler.GetPopScore();
					scoreInfo.popComboPositions.Add(bubbleHandler.transform.position);
					grid.Destroy(new Point(x, y));
					StartCoroutine(bubbleHandler.CoAnimationWood(new Point(x, y), 1, delegate(BubbleHandler handler, int _score)
					{
						scoreInfo.score += _score;
						scoreText.text = ((scoreInfo.score != 0) ? $"{scoreInfo.score:#,###}" : "0");
						scoreProgress.SetProgress(scoreInfo);
						Debugger.Assert(handler != null, "CoWoodBubble handler == null");
						if (handler != null)
						{
							Destroy(handler.gameObject);
						}
					}));
				}
				isWood = true;
			}
		}
		// The shot is set to Spike only if still in Stay, so IsSpikeBubble then skips it and it is
		// not removed twice.
		if (isWood && moveShooter != null && moveShooter.state == BubbleState.Stay)
		{
			moveShooter.state = BubbleState.Spike;
			StartCoroutine(CoSpikeBubble());
		}
		if (returnTime != null && isWood)
		{
			returnTime(0.5f);
		}
		yield break;
	}

	/// <summary>
	/// Removes the shot from the grid and plays its pop with no score.
	/// </summary>
	private IEnumerator CoSpikeBubble()
	{
		int x = moveShooter.bubbleInfo.x;
		int y = moveShooter.bubbleInfo.y;
		grid.Destroy(new Point(x, y));
		StartCoroutine(moveShooter.CoAnimationMatch((BubbleType)moveShooter.bubbleInfo.t, 0f, new Point(x, y), 1, isScore: false, delegate(BubbleHandler handler, int _score)
		{
			Debugger.Assert(handler != null, "CoSpikeBubble handler == null");
			if (handler != null)
			{
				Destroy(handler.gameObject);
			}
		}));
		yield break;
	}

	/// <summary>
	/// Pops every bubble in Cloud state. offsetTime delays the animation so the second pass comes
	/// after the earlier pops.
	/// </summary>
	private IEnumerator CoCloudBubble(float offsetTime, Action<float> returnTime)
	{
		// Each cloud's score and position count toward this shot's pop combo.
		List<BubbleHandler> cloudBubbles = grid.GetCloudBubbles();
		for (int i = 0; i < cloudBubbles.Count; i++)
		{
			cloudBubbles[i].effectTime = 0f;
			int x = cloudBubbles[i].bubbleInfo.x;
			int y = cloudBubbles[i].bubbleInfo.y;
			scoreInfo.popScore += cloudBubbles[i].GetPopScore();
			scoreInfo.popComboPositions.Add(cloudBubbles[i].transform.position);
			grid.Destroy(new Point(x, y));
			StartCoroutine(cloudBubbles[i].CoAnimationCloud(offsetTime, new Point(x, y), 1, delegate(BubbleHandler handler, int _score)
			{
				if (handler.bubbleInfo.t == BubbleType.Baby || handler.bubbleInfo.t == BubbleType.Wolf || handler.bubbleInfo.t == BubbleType.Carrot)
				{
					missionCtrl.SetMission(handler);
					bunnyAnimator.AnimationName = "happy";
				}
				scoreInfo.score += _score;
				scoreText.text = ((scoreInfo.score != 0) ? $"{scoreInfo.score:#,###}" : "0");
				scoreProgress.SetProgress(scoreInfo);
				Debugger.Assert(handler != null, "CoCloudBubble handler == null");
				if (handler != null)
				{
					Destroy(handler.gameObject);
				}
			}));
		}
		if (returnTime != null && cloudBubbles.Count > 0)
		{
			returnTime(offsetTime + 0.5f);
		}
		yield break;
	}

	/// <summary>
	/// Pops matched bubbles in rings spreading out from the shot, each ring 0.1 s after the
	/// previous one. A ring holds matched bubbles adjacent to the previous ring that are not yet
	/// queued or popped. Bubbles not in Match state still spread the ring but do not pop.
	/// </summary>
	private IEnumerator CoMatchBubble(Action<float> returnTime)
	{
		List<BubbleHandler> matchBubbles = grid.GetMatchBubbles();
		List<BubbleHandler> popBubbles = new List<BubbleHandler>();
		// Adjacent ice thaws before popping starts, while the matched bubbles are still on the
		// grid to supply their colors.
		SetIceBubble(matchBubbles);
		List<BubbleHandler> prevBubbles = new List<BubbleHandler>();
		// With no matches the loop never runs, and the reported time stays 0.
		if (matchBubbles.Count > 0)
		{
			prevBubbles.Add(moveShooter);
		}
		int ring = 0;
		float effectTime = 0f;
		float returnPopTime = 0f;
		while (prevBubbles.Count > 0)
		{
			ring++;
			List<BubbleHandler> nextRing = new List<BubbleHandler>();
			for (int i = 0; i < prevBubbles.Count; i++)
			{
				List<BubbleHandler> neighborBubbles = grid.GetNeighborBubbles(prevBubbles[i]);
				for (int k = 0; k < neighborBubbles.Count; k++)
				{
					if (prevBubbles.FindIndex((BubbleHandler item) => item == neighborBubbles[k]) >= 0 || nextRing.FindIndex((BubbleHandler item) => item == neighborBubbles[k]) >= 0 || popBubbles.FindIndex((BubbleHandler item) => item == neighborBubbles[k]) >= 0 || matchBubbles.FindIndex((BubbleHandler item) => item == neighborBubbles[k]) < 0)
					{
						continue;
					}
					nextRing.Add(neighborBubbles[k]);
				}
			}
			for (int j = 0; j < prevBubbles.Count; j++)
			{
				if (prevBubbles[j].state != BubbleState.Match)
				{
					continue;
				}
				bool isDuo = false;
				prevBubbles[j].effectTime = effectTime;
				popBubbles.Add(prevBubbles[j]);
				int x = prevBubbles[j].bubbleInfo.x;
				int y = prevBubbles[j].bubbleInfo.y;
				if (prevBubbles[j].bubbleInfo.t == BubbleType.Baby)
				{
					missionCtrl.LandingBaby(prevBubbles[j], babyPosition);
				}
				scoreInfo.popScore += prevBubbles[j].GetPopScore();
				scoreInfo.popComboPositions.Add(prevBubbles[j].transform.position);
				if (prevBubbles[j].bubbleInfo.t == BubbleType.Normal)
				{
					// A two-color bubble keeps its grid slot and returns to Stay. It plays the
					// two-color animation with the shot's color instead of being destroyed.
					if (prevBubbles[j].bubbleInfo.c > 9)
					{
						isDuo = true;
						prevBubbles[j].state = BubbleState.Stay;
					}
					else
					{
						grid.Destroy(new Point(x, y));
					}
				}
				else
				{
					grid.Destroy(new Point(x, y));
				}
				// The time is taken at the last bubble of the final ring. Its delay plus 0.5 s
				// covers the whole chain.
				if (nextRing.Count == 0 && j == prevBubbles.Count - 1)
				{
					returnPopTime = effectTime + 0.5f;
				}
				if (prevBubbles[j].bubbleInfo.t == BubbleType.Minus)
				{
					// Minus takes away 2 moves and Plus gives 2.
					remainCount -= 2;
				}
				else if (prevBubbles[j].bubbleInfo.t == BubbleType.Plus)
				{
					remainCount += 2;
				}
				else if (prevBubbles[j].bubbleInfo.t == BubbleType.Paint)
				{
					List<Point> neighborPoints = Coordinate.GetNeighborPoints(new Point(x, y));
					List<int> remainColor = grid.GetRemainColor(calculateColorLineCount);
					// Paint repaints the plain neighbors that are not popping, using colors from
					// the remaining bubbles.
					for (int l = 0; l < neighborPoints.Count; l++)
					{
						BubbleHandler bubbleHandler = grid.Get(neighborPoints[l]);
						if (bubbleHandler == null || bubbleHandler.bubbleInfo.t != BubbleType.Normal || bubbleHandler.state == BubbleState.Match)
						{
							continue;
						}
						StartCoroutine(bubbleHandler.CoChangePaintBubble(effectTime, remainColor));
					}
				}
				if (isDuo)
				{
					StartCoroutine(prevBubbles[j].CoAnimationDuoMatch((BubbleType)moveShooter.bubbleInfo.t, effectTime, new Point(x, y), ring, isScore: true, moveShooter.bubbleInfo.c, delegate(BubbleHandler handler, int _score)
					{
						scoreInfo.score += _score;
						scoreText.text = ((scoreInfo.score != 0) ? $"{scoreInfo.score:#,###}" : "0");
						scoreProgress.SetProgress(scoreInfo);
					}));
				}
				else
				{
					StartCoroutine(prevBubbles[j].CoAnimationMatch((BubbleType)moveShooter.bubbleInfo.t, effectTime, new Point(x, y), ring, isScore: true, delegate(BubbleHandler handler, int _score)
					{
						if (handler.bubbleInfo.t == BubbleType.Baby || handler.bubbleInfo.t == BubbleType.Wolf || handler.bubbleInfo.t == BubbleType.Carrot)
						{
							missionCtrl.SetMission(handler);
							bunnyAnimator.AnimationName = "happy";
						}
						scoreInfo.score += _score;
						scoreText.text = ((scoreInfo.score != 0) ? $"{scoreInfo.score:#,###}" : "0");
						scoreProgress.SetProgress(scoreInfo);
						Debugger.Assert(handler != null, "CoMatchBubble handler == null");
						if (handler != null)
						{
							Destroy(handler.gameObject);
						}
					}));
				}
			}
			if (nextRing.Count == 0)
			{
				break;
			}
			prevBubbles.Clear();
			for (int m = 0; m < nextRing.Count; m++)
			{
				prevBubbles.Add(nextRing[m]);
			}
			nextRing.Clear();
			effectTime += 0.1f;
		}
		if (returnTime != null)
		{
			returnTime(returnPopTime);
		}
		yield return new WaitForSeconds(0.01f);
	}

	/// <summary>
	/// Plays the effect of each detonating special. Only Lightning waits (0.3 s each), so several
	/// lightnings strike in turn while fire and firecracker effects start at once.
	/// </summary>
	private IEnumerator CoSpecialBubble()
	{
		List<BubbleHandler> specialBubbles = grid.GetSpecialBubbles();
		for (int i = 0; i < specialBubbles.Count; i++)
		{
			if (specialBubbles[i].state == BubbleState.Lightning)
			{
				BMSoundHelper.Play("bubble_lightning");
				LightningFullHandler lightningEffect = BMPool.GetItem<LightningFullHandler>("LightningFull", transform);
				Vector3 lightningPos = specialBubbles[i].transform.position;
				lightningPos.z = -20f;
				lightningEffect.transform.position = lightningPos;
				lightningEffect.transform.localPosition = new Vector3(0f, lightningEffect.transform.localPosition.y, lightningEffect.transform.localPosition.z);
				lightningEffect.Play();
				yield return new WaitForSeconds(0.3f);
			}
			else if (specialBubbles[i].state == BubbleState.Firecracker)
			{
				BMSoundHelper.Play("bubble_firecracker");
				List<Vector3> positions = new List<Vector3>();
				for (int k = 0; k < 6; k++)
				{
					// Rocket positions follow the same six-cell path that SetSpecialState uses for
					// Firecracker hits.
					int y = specialBubbles[i].bubbleInfo.y - k;
					int x = ((specialBubbles[i].bubbleInfo.y % 2 != 0) ? ((k % 2 != 0) ? (specialBubbles[i].bubbleInfo.x + 1) : specialBubbles[i].bubbleInfo.x) : specialBubbles[i].bubbleInfo.x);
					positions.Add(Coordinate.PuzzleToWorld(x, y));
				}
				RocketHandler rocketEffect = BMPool.GetItem<RocketHandler>("Rocket", grid.transform);
				rocketEffect.transform.localPosition = positions[0] + Vector3.back * 20f;
				rocketEffect.Play();
			}
			else if (specialBubbles[i].state == BubbleState.Fire)
			{
				BMSoundHelper.Play("bubble_fire");
				BurningBigHandler burningEffect = BMPool.GetItem<BurningBigHandler>("BurningBig", transform);
				Vector3 burningPos = specialBubbles[i].transform.position;
				burningPos.z -= 5f;
				burningEffect.transform.position = burningPos;
				burningEffect.Play();
			}
		}
	}

	/// <summary>
	/// Pops every bubble a blast marked. Sorting by effectTime puts the latest pop last, and its
	/// delay plus 0.5 s becomes the reported time.
	/// </summary>
	private IEnumerator CoSpecialMatchBubble(Action<float> returnTime)
	{
		List<BubbleHandler> specialBubbles = grid.GetMatchBubbles();
		specialBubbles.Sort((BubbleHandler item1, BubbleHandler item2) => item1.effectTime.CompareTo(item2.effectTime));
		float returnPopTime = 0f;
		for (int i = 0; i < specialBubbles.Count; i++)
		{
			int x = specialBubbles[i].bubbleInfo.x;
			int y = specialBubbles[i].bubbleInfo.y;
			if (specialBubbles[i].bubbleInfo.t == BubbleType.Baby)
			{
				missionCtrl.LandingBaby(specialBubbles[i], babyPosition);
			}
			grid.Destroy(new Point(x, y));
			if (i == specialBubbles.Count - 1)
			{
				returnPopTime = specialBubbles[i].effectTime + 0.5f;
			}
			scoreInfo.popScore += specialBubbles[i].GetPopScore();
			scoreInfo.popComboPositions.Add(specialBubbles[i].transform.position);
			if (specialBubbles[i].bubbleInfo.t == BubbleType.Minus)
			{
				remainCount -= 2;
			}
			else if (specialBubbles[i].bubbleInfo.t == BubbleType.Plus)
			{
				remainCount += 2;
			}
			StartCoroutine(specialBubbles[i].CoAnimationSpecialMatch(specialBubbles[i].effectTime, new Point(x, y), delegate(BubbleHandler handler, int _score)
			{
				if (handler.bubbleInfo.t == BubbleType.Baby || handler.bubbleInfo.t == BubbleType.Wolf || handler.bubbleInfo.t == BubbleType.Carrot)
				{
					missionCtrl.SetMission(handler);
					bunnyAnimator.AnimationName = "happy";
				}
				scoreInfo.score += _score;
				scoreText.text = ((scoreInfo.score != 0) ? $"{scoreInfo.score:#,###}" : "0");
				scoreProgress.SetProgress(scoreInfo);
				Debugger.Assert(handler != null, "CoSpecialMatchBubble handler == null");
				if (handler != null)
				{
					Destroy(handler.gameObject);
				}
			}));
		}
		if (returnTime != null)
		{
			returnTime(returnPopTime);
		}
		yield return new WaitForSeconds(0.01f);
	}

	/// <summary>
	/// Places a combo label centered on the bubbles' horizontal span, 1.5 units below the lowest
	/// one. Positions at x 1 and 3 with lowest y 2 give (2, 0.5). Callers run only when a positive
	/// score added at least one position.
	/// </summary>
	private Vector3 GetComboPosition(List<Vector3> positions)
	{
		float right = -999f;
		float left = 999f;
		float bottom = 999f;
		for (int i = 0; i < positions.Count; i++)
		{
			if (positions[i].x > right)
			{
				right = positions[i].x;
			}
			if (positions[i].x < left)
			{
				left = positions[i].x;
			}
			if (positions[i].y < bottom)
			{
				bottom = positions[i].y;
			}
		}
		return new Vector3((right + left) / 2f, bottom - 1.5f, 0f);
	}

	/// <summary>
	/// After the pops finish, adds popScore times the multiplier at index popCombo as a bonus. For
	/// example, 120 points with a multiplier of 2 adds 240. A random praise line is shown with the
	/// number.
	/// </summary>
	private IEnumerator CoPopComboAnimation(float returnTime)
	{
		yield return new WaitForSeconds(returnTime);
		string[] sounds = new string[3] { "score_bonus1", "score_bonus2", "score_bonus3" };
		BMSoundHelper.Play(sounds[UnityEngine.Random.Range(0, sounds.Length)]);
		Vector3 comboPosition = GetComboPosition(scoreInfo.popComboPositions);
		BubbleComboScoreHandler bubbleComboScore = BMPool.GetItem<BubbleComboScoreHandler>("BubbleComboScore", transform.parent);
		bubbleComboScore.transform.position = comboPosition + Vector3.back * 50f;
		int comboScore = scoreInfo.popScore * scoreInfo.popComboMultiple[scoreInfo.popCombo];
		string[] praises = new string[6] { "好!", "很好!", "太酷了!", "非常好!", "极好!", "不可思议!" };
		string data = $"{comboScore}\n{praises[UnityEngine.Random.Range(0, praises.Length)]}";
		bubbleComboScore.SetData(data);
		scoreInfo.score += comboScore;
		scoreProgress.SetProgress(scoreInfo);
		scoreText.text = ((scoreInfo.score != 0) ? $"{scoreInfo.score:#,###}" : "0");
	}

	/// <summary>
	/// Drops each unlinked bubble to a random x within 3 units of its position, clamped between the
	/// walls. Fall time is height / 6.5, capped at 1 s, 0.7 s when not positive, with ±0.05 s
	/// jitter. Falling 3.25 units takes about 0.5 s. Each bubble starts 0.01 s after the previous
	/// one.
	/// </summary>
	private IEnumerator CoDropBubble(Action<float> returnTime, bool isClear = false)
	{
		List<BubbleHandler> dropBubbles = grid.GetDropBubbles();
		if (dropBubbles.Count <= 0)
		{
			returnTime(0f);
			yield break;
		}
		float effectTime = 0f;
		float returnDropTime = 0f;
		for (int i = 0; i < dropBubbles.Count; i++)
		{
			int x = dropBubbles[i].bubbleInfo.x;
			int y = dropBubbles[i].bubbleInfo.y;
			Vector3 position = dropBubbles[i].transform.position;
			Vector3 dropPoint = new Vector3(Mathf.Clamp(UnityEngine.Random.Range(position.x - 3f, position.x + 3f), minX, maxX), this.dropPosition.transform.position.y, 0f);
			dropPoint.y += UnityEngine.Random.Range(0f, 0.5f);
			if (dropBubbles[i].bubbleInfo.t == BubbleType.Baby)
			{
				missionCtrl.LandingBaby(dropBubbles[i], babyPosition);
			}
			// Mission pieces count when they fall, except during the clear animation, where only
			// the baby landing plays.
			if ((dropBubbles[i].bubbleInfo.t == BubbleType.Baby || dropBubbles[i].bubbleInfo.t == BubbleType.Wolf || dropBubbles[i].bubbleInfo.t == BubbleType.Carrot) && !isClear)
			{
				if (dropBubbles[i].spineAnimator != null)
				{
					dropBubbles[i].spineAnimator.gameObject.SetActive(false);
				}
				missionCtrl.SetMission(dropBubbles[i]);
				bunnyAnimator.AnimationName = "happy";
			}
			grid.Destroy(new Point(x, y));
			float fallTime = (position.y - dropPoint.y) / 6.5f;
			fallTime = ((!(fallTime <= 0f)) ? ((!(fallTime > 1f)) ? fallTime : 1f) : 0.7f);
			fallTime += UnityEngine.Random.Range(-0.05f, 0.05f);
			// The reported time is the longest start delay plus fall plus a 0.3 s settle, over all
			// bubbles.
			if (returnDropTime < fallTime + 0.3f + effectTime)
			{
				returnDropTime = fallTime + 0.3f + effectTime;
			}
			scoreInfo.dropScore += dropBubbles[i].GetDropScore();
			scoreInfo.dropComboPositions.Add(dropPoint);
			StartCoroutine(dropBubbles[i].CoAnimationDrop(effectTime, fallTime, position, dropPoint, new Point(x, y), delegate(BubbleHandler handler, int _score)
			{
				scoreInfo.score += _score;
				scoreText.text = ((scoreInfo.score != 0) ? $"{scoreInfo.score:#,###}" : "0");
				scoreProgress.SetProgress(scoreInfo);
				Debugger.Assert(handler != null, "CoDropBubble handler == null");
				if (handler != null)
				{
					Destroy(handler.gameObject);
				}
			}));
			effectTime += 0.01f;
		}
		returnTime(returnDropTime);
	}

	/// <summary>
	/// Same as the pop bonus, but uses the drop score, the drop streak multiplier and the drop
	/// positions.
	/// </summary>
	private IEnumerator CoDropComboAnimation(float returnTime)
	{
		yield return new WaitForSeconds(returnTime);
		Vector3 comboPosition = GetComboPosition(scoreInfo.dropComboPositions);
		BubbleComboScoreHandler bubbleComboScore = BMPool.GetItem<BubbleComboScoreHandler>("BubbleComboScore", transform.parent);
		bubbleComboScore.transform.position = comboPosition + Vector3.back * 50f;
		int comboScore = scoreInfo.dropScore * scoreInfo.dropComboMultiple[scoreInfo.dropCombo];
		string[] praises = new string[6] { "好!", "很好!", "太酷了!", "非常好!", "极好!", "不可思议!" };
		string data = $"{comboScore}\n{praises[UnityEngine.Random.Range(0, praises.Length)]}";
		bubbleComboScore.SetData(data);
		scoreInfo.score += comboScore;
		scoreProgress.SetProgress(scoreInfo);
		scoreText.text = ((scoreInfo.score != 0) ? $"{scoreInfo.score:#,###}" : "0");
	}

	/// <summary>
	/// Adds wolfBubbleCount Normal bubbles with color value 99 at distinct random empty cells. Each
	/// empty point is removed after use so it is never picked twice. The bubbles fly in from the
	/// drop position, and smoke plays when they land.
	/// </summary>
	private IEnumerator CoAttackWolf()
	{
		List<Point> emptyPoints = grid.GetVacantPoints();
		List<Point> aniPoints = new List<Point>();
		for (int n = 0; n < currentLevel.clearCondition.wolfBubbleCount; n++)
		{
			int index;
			// Random.Range with int bounds excludes the upper bound, so any empty point can be
			// picked. An empty list throws an error here.
			Point point = emptyPoints[index = UnityEngine.Random.Range(0, emptyPoints.Count)];
			aniPoints.Add(point);
			Data.Bubble bubble = new Data.Bubble();
			bubble.x = point.x;
			bubble.y = point.y;
			bubble.t = BubbleType.Normal;
			bubble.c = 99;
			emptyPoints.RemoveAt(index);
			grid.Create(bubble, currentLevel.boardCondition.color, isEvent: false);
		}
		Sequence sequence = new Sequence(new SequenceParms().OnComplete(delegate
		{
			for (int i = 0; i < aniPoints.Count; i++)
			{
				BubbleHandler droppedBubble = grid.Get(aniPoints[i]);
				droppedBubble.PlaySmoke();
			}
		}));
		BMSoundHelper.Play("bubble_wolf");
		for (int l = 0; l < aniPoints.Count; l++)
		{
			BubbleHandler bubbleHandler = grid.Get(aniPoints[l]);
			sequence.Insert(0f, HOTween.From(bubbleHandler.gameObject.transform, 0.5f, new TweenParms().Prop("position", dropPosition.transform.position)));
		}
		sequence.Play();
		BubbleHandler wolf = grid.GetWolf();
		if (wolf != null)
		{
			wolf.WolfAttack();
		}
		yield return new WaitForSeconds(0.6f);
	}

	/// <summary>
	/// Drops every remaining bubble, removes both shooters, then launches one bonus bubble per
	/// remaining move, 0.1 s apart. Only the last launch is awaited. With 3 moves left,
	/// onClearRemainCount receives 2, 1, 0.
	/// </summary>
	private IEnumerator CoClearAnimation()
	{
		grid.SetAllDropState();
		yield return StartCoroutine(CoDropBubble(delegate
		{
		}, isClear: true));
		yield return new WaitForSeconds(0.1f);
		if (shooter != null)
		{
			Destroy(shooter.gameObject);
			shooter = null;
		}
		if (nextShooter != null)
		{
			Destroy(nextShooter.gameObject);
			nextShooter = null;
		}
		yield return new WaitForSeconds(0.011f);
		bunnyAnimator.loop = false;
		bunnyAnimator.AnimationName = "bonus-time_start";
		int clearRemainCount = remainCount;
		while (clearRemainCount > 0)
		{
			Data.Bubble clearBubbleData = new Data.Bubble();
			clearBubbleData.x = 0;
			clearBubbleData.y = 0;
			clearBubbleData.c = currentLevel.boardCondition.color[UnityEngine.Random.Range(0, currentLevel.boardCondition.color.Length)];
			clearBubbleData.t = BubbleType.Normal;
			BubbleHandler clearBubble = Widget.Create<BubbleHandler>();
			clearBubble.transform.parent = transform;
			clearBubble.transform.position = nextPosition.transform.position;
			clearBubble.name = "clearbubble";
			clearBubble.SetData(clearBubbleData, BubbleState.Stay);
			clearBubble.transform.localScale = Vector3.one * Coordinate.sizeX;
			clearBubbles.Add(clearBubble);
			if (onClearRemainCount != null)
			{
				onClearRemainCount(clearRemainCount - 1);
			}
			if (clearRemainCount == 1)
			{
				yield return StartCoroutine(clearBubble.CoClearAnimation(delegate(BubbleHandler handler, int _score)
				{
					scoreInfo.score += _score;
					scoreText.text = ((scoreInfo.score != 0) ? $"{scoreInfo.score:#,###}" : "0");
					scoreProgress.SetProgress(scoreInfo);
					Debugger.Assert(handler != null, "CoClearAnimation handler == null");
					if (handler != null)
					{
						Destroy(handler.gameObject);
					}
				}));
			}
			else
			{
				StartCoroutine(clearBubble.CoClearAnimation(delegate(BubbleHandler handler, int _score)
				{
					scoreInfo.score += _score;
					scoreText.text = ((scoreInfo.score != 0) ? $"{scoreInfo.score:#,###}" : "0");
					scoreProgress.SetProgress(scoreInfo);
					Debugger.Assert(handler != null, "CoClearAnimation handler == null");
					if (handler != null)
					{
						Destroy(handler.gameObject);
					}
				}));
			}
			yield return new WaitForSeconds(0.1f);
			clearRemainCount--;
		}
	}

	/// <summary>
	/// Lightning, Firecracker and Fire are the special bubbles.
	/// </summary>
	private bool IsSpecialBubble(int type)
	{
		if (type != BubbleType.Lightning && type != BubbleType.Firecracker)
		{
			return type == BubbleType.Fire;
		}
		return true;
	}

	/// <summary>
	/// Collects the first wave of specials: the shot if it is one, plus every special adjacent to
	/// the landing cell. A plain shot landing next to a special therefore sets it off.
	/// </summary>
	private List<BubbleHandler> GetSpecialBubbles()
	{
		List<BubbleHandler> list = new List<BubbleHandler>();
		if (moveShooter != null && IsSpecialBubble(moveShooter.bubbleInfo.t))
		{
			list.Add(moveShooter);
		}
		List<Point> neighborPoints = Coordinate.GetNeighborPoints(parkingStateInfo.destPoint);
		for (int i = 0; i < neighborPoints.Count; i++)
		{
			BubbleHandler bubbleHandler = grid.Get(neighborPoints[i]);
			if (bubbleHandler != null && IsSpecialBubble(bubbleHandler.bubbleInfo.t))
			{
				list.Add(bubbleHandler);
			}
		}
		return list;
	}

	/// <summary>
	/// Returns true and marks the shot as Spike when the shot touches a Spike or SpikeEnable bubble.
	/// This changes moveShooter's state as a side effect.
	/// </summary>
	private bool IsSpikeBubble()
	{
		// A shot already consumed as Spike, for example by wood, is not checked again.
		if (moveShooter == null || moveShooter.state != BubbleState.Stay)
		{
			return false;
		}
		List<Point> neighborPoints = Coordinate.GetNeighborPoints(parkingStateInfo.destPoint);
		for (int i = 0; i < neighborPoints.Count; i++)
		{
			BubbleHandler bubbleHandler = grid.Get(neighborPoints[i]);
			if (bubbleHandler != null && (bubbleHandler.bubbleInfo.t == BubbleType.Spike || bubbleHandler.bubbleInfo.t == BubbleType.SpikeEnable))
			{
				moveShooter.state = BubbleState.Spike;
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Turns an adjacent ice bubble into a plain bubble of the matched color. A carrot match
	/// gives a random remaining color instead. Only the first thaw plays the sound.
	/// </summary>
	private void SetIceBubble(List<BubbleHandler> matchBubbles)
	{
		Debugger.Assert(matchBubbles != null, "SetIceBubble matchBubbles != null");
		bool isSoundPlayed = false;
		List<int> remainColor = grid.GetRemainColor(calculateColorLineCount);
		for (int i = 0; i < matchBubbles.Count; i++)
		{
			List<Point> neighborPoints = Coordinate.GetNeighborPoints(new Point(matchBubbles[i].bubbleInfo.x, matchBubbles[i].bubbleInfo.y));
			for (int j = 0; j < neighborPoints.Count; j++)
			{
				BubbleHandler bubbleHandler = grid.Get(neighborPoints[j]);
				// Ice already set to Match, for example by a rainbow, is left to pop rather than
				// thaw.
				if (!(bubbleHandler != null) || bubbleHandler.bubbleInfo.t != BubbleType.Ice || bubbleHandler.state == BubbleState.Match)
				{
					continue;
				}
				if (!isSoundPlayed)
				{
					BMSoundHelper.Play("bubble_ice");
					isSoundPlayed = true;
				}
				Data.Bubble bubble = bubbleHandler.bubbleInfo;
				bubble.t = BubbleType.Normal;
				bubble.c = matchBubbles[i].bubbleInfo.c;
				if (matchBubbles[i].bubbleInfo.t == BubbleType.Carrot)
				{
					bubble.c = remainColor[UnityEngine.Random.Range(0, remainColor.Count)];
				}
				bubbleHandler.SetData(bubble, BubbleState.Ice);
			}
		}
	}

	/// <summary>
	/// Re-colors every morph bubble with a random level color after offsetTime and reports
	/// offsetTime + 0.3 s, or 0 when there are none. The ghost and spike changes below follow the
	/// same timing rule.
	/// </summary>
	private IEnumerator CoChangeMorphBubble(float offsetTime, Action<float> returnTime)
	{
		List<BubbleHandler> morphBubbles = grid.GetMorphBubbles();
		if (morphBubbles.Count <= 0)
		{
			returnTime(0f);
		}
		else
		{
			for (int i = 0; i < morphBubbles.Count; i++)
			{
				StartCoroutine(morphBubbles[i].CoChangeMorphBubble(offsetTime, currentLevel.boardCondition.color[UnityEngine.Random.Range(0, currentLevel.boardCondition.color.Length)]));
			}
			if (returnTime != null)
			{
				returnTime(offsetTime + 0.3f);
			}
		}
		yield break;
	}

	private IEnumerator CoChangeSpikeBubble(float offsetTime, Action<float> returnTime)
	{
		List<BubbleHandler> list = grid.GetChangeSpikeBubbles();
		if (list.Count <= 0)
		{
			returnTime(0f);
		}
		else
		{
			for (int i = 0; i < list.Count; i++)
			{
				StartCoroutine(list[i].CoChangeSpikeBubble(offsetTime));
			}
			if (returnTime != null)
			{
				returnTime(offsetTime + 0.3f);
			}
		}
		yield break;
	}

	private IEnumerator CoChangeGhostBubble(float offsetTime, Action<float> returnTime)
	{
		List<BubbleHandler> ghostBubbles = grid.GetGhostBubbles();
		if (ghostBubbles.Count <= 0)
		{
			returnTime(0f);
		}
		else
		{
			for (int i = 0; i < ghostBubbles.Count; i++)
			{
				StartCoroutine(ghostBubbles[i].CoChangeGhostBubble(offsetTime));
			}
			if (returnTime != null)
			{
				returnTime(offsetTime + 0.3f);
			}
		}
		yield break;
	}

	private void GuideAreaActive(bool isActive)
	{
		for (int i = 0; i < guideAreas.Count; i++)
		{
			guideAreas[i].gameObject.SetActive(isActive);
		}
	}

	/// <summary>
	/// Picks the dot sprite from the shooter type and shows or hides the first directionCount dots.
	/// Dots beyond that are always hidden.
	/// </summary>
	private void DirectionActive(bool isActive)
	{
		for (int i = 0; i < directionCount; i++)
		{
			if (shooter.bubbleInfo.t == BubbleType.Lightning)
			{
				directions[i].GetComponent<tk2dSprite>().spriteName = "dots_guide-thunder";
			}
			else if (shooter.bubbleInfo.t == BubbleType.Firecracker)
			{
				directions[i].GetComponent<tk2dSprite>().spriteName = "dots_guide-fire-cracker";
			}
			else if (shooter.bubbleInfo.t == BubbleType.Fire)
			{
				directions[i].GetComponent<tk2dSprite>().spriteName = "dots_guide-fire";
			}
			else if (shooter.bubbleInfo.t == BubbleType.Rainbow)
			{
				if (isFullGuide)
				{
					// Rainbow dots cycle colors by (directionCount - i) mod 6, so they shift as
					// directionCount grows. With directionCount 8, dot 0 takes index 2.
					directions[i].GetComponent<tk2dSprite>().spriteName = superGuideRainbowSpriteNames[Mathf.Abs(i - directionCount) % superGuideRainbowSpriteNames.Length];
				}
				else
				{
					directions[i].GetComponent<tk2dSprite>().spriteName = rainbowSpriteNames[Mathf.Abs(i - directionCount) % rainbowSpriteNames.Length];
				}
			}
			else if (isFullGuide)
			{
				// Normal shooters index the sprite arrays by color value. Other types use the
				// generic "guide" sprite.
				directions[i].GetComponent<tk2dSprite>().spriteName = ((shooter.bubbleInfo.t == BubbleType.Normal) ? superGuideSpriteNames[shooter.bubbleInfo.c] : "guide");
			}
			else
			{
				directions[i].GetComponent<tk2dSprite>().spriteName = ((shooter.bubbleInfo.t == BubbleType.Normal) ? normalSpriteNames[shooter.bubbleInfo.c] : "guide");
			}
			directions[i].gameObject.SetActive(isActive);
		}
		for (int j = directionCount; j < directions.Count; j++)
		{
			directions[j].gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Converts the pointer offset to degrees (57.29578 degrees per radian). Angles within 10
	/// degrees of horizontal are pushed to 10 or 170 degrees. Angles still negative after that
	/// leave the direction unchanged. Pointing at 45 degrees gives direction (0.707, 0.707) and a
	/// barrel rotation of -45 degrees.
	/// </summary>
	private void SetShooterDirection(Vector3 touchPos, Vector3 startPos)
	{
		float angle = 57.29578f * Mathf.Atan2(touchPos.y - startPos.y, touchPos.x - startPos.x);
		if (Mathf.Abs(angle) < 10f)
		{
			angle = 10f;
		}
		if (Mathf.Abs(angle) > 170f)
		{
			angle = 170f;
		}
		if (!(angle < 0f))
		{
			shooterDirection = new Vector3(Mathf.Cos(Mathf.Deg2Rad * angle), Mathf.Sin(Mathf.Deg2Rad * angle), 0f);
			shooterObj.transform.localRotation = Quaternion.Euler(0f, 0f, angle - 90f);
		}
	}

	/// <summary>
	/// Traces the shot in half-cell steps and bounces off the side walls. The trace stops at the
	/// top, at a bubble, or after 20 bounces. The landing cell is the last traced cell that is
	/// empty or a see-through Ghost, and the path is cut back to end there.
	/// </summary>
	private void SetDestPosition()
	{
		reflectCount = 0;
		movePaths.Clear();
		moveDirections.Clear();
		Vector3 startPoint = shooter.transform.position;
		Vector3 direction = shooterDirection;
		List<Point> cells = new List<Point>();
		while (true)
		{
			// Each trace step moves half a row height along the current direction.
			Vector3 nextPoint = startPoint + direction * (Coordinate.sizeY / 2f);
			bool isStop = false;
			if (grid.gameObject.transform.position.y - Coordinate.sizeY / 2f <= startPoint.y)
			{
				isStop = true;
			}
			else
			{
				Vector3 intersectPoint = Coordinate.GetIntersectPoint(startPoint, nextPoint, new Vector3(minX, -10f, 0f), new Vector3(minX, 200f, 0f));
				Vector3 intersectPoint2 = Coordinate.GetIntersectPoint(startPoint, nextPoint, new Vector3(maxX, -10f, 0f), new Vector3(maxX, 200f, 0f));
				// A wall crossing moves the point onto the wall and mirrors the x direction. A
				// bubble on the way to the wall stops the trace there instead.
				if (startPoint != intersectPoint && intersectPoint != Vector3.zero)
				{
					if (IsCollidingBubble(startPoint, nextPoint))
					{
						isStop = true;
					}
					nextPoint = intersectPoint;
					direction = Vector3.Reflect(direction, Vector3.right.normalized);
					reflectCount++;
				}
				else if (startPoint != intersectPoint2 && intersectPoint2 != Vector3.zero)
				{
					if (IsCollidingBubble(startPoint, nextPoint))
					{
						isStop = true;
					}
					nextPoint = intersectPoint2;
					direction = Vector3.Reflect(direction, Vector3.right.normalized);
					reflectCount++;
				}
				if (IsCollidingBubble(startPoint, nextPoint))
				{
					isStop = true;
				}
			}
			if (isStop || reflectCount > 20)
			{
				// cells, movePaths and moveDirections gain one entry per step, so the same index
				// trims all three back to the landing cell.
				for (int index = cells.Count - 1; index >= 0; index--)
				{
					if (grid.Get(cells[index]) == null || grid.Get(cells[index]).bubbleInfo.t == BubbleType.Ghost)
					{
						parkingStateInfo.destPoint = cells[index];
						break;
					}
					moveDirections.RemoveAt(index);
					movePaths.RemoveAt(index);
				}
				// The landing position sits half a step past the cell center along the final
				// direction. BounceBubbles measures its pushes from this point.
				parkingStateInfo.destPosition = grid.transform.position + Coordinate.PuzzleToWorld(parkingStateInfo.destPoint) + direction * (Coordinate.sizeY / 2f);
				break;
			}
			startPoint = nextPoint;
			movePaths.Add(startPoint);
			moveDirections.Add(direction);
			Point cell = Coordinate.WorldToPuzzle(grid.transform.InverseTransformPoint(startPoint));
			// Clamps the cell column into the board. Odd rows hold one fewer cell, so their last
			// column is width - 2.
			if (cell.x < 0)
			{
				cell.x = 0;
			}
			if (cell.y % 2 == 0 && cell.x > Coordinate.width - 1)
			{
				cell.x = Coordinate.width - 1;
			}
			if (cell.y % 2 != 0 && cell.x > Coordinate.width - 2)
			{
				cell.x = Coordinate.width - 2;
			}
			cells.Add(cell);
		}
	}

	/// <summary>
	/// Lays guide dots 2/3 unit apart along the aim, offset by the moving phase, and bounces them
	/// off the walls. It stops at the board top, a bubble, or, for a plain shooter without the
	/// super guide, after 3 dots past a bounce.
	/// </summary>
	private void DirectionMove()
	{
		if (offset > 1f)
		{
			offset = 0f;
			if (shooter.bubbleInfo.t == BubbleType.Rainbow)
			{
				directionCount++;
			}
		}
		else
		{
			offset += 0.04f;
		}
		Vector3 step = Vector3.Normalize(shooterDirection);
		step *= 2f / 3f;
		Vector3 dotPoint = shooter.gameObject.transform.position + step * offset + Vector3.forward * 5f;
		bool isBounced = false;
		int dotsAfterBounce = 0;
		bool isAboveBoard = false;
		float stepScale = 1f;
		bool isItemShooter = shooter.bubbleInfo.t != BubbleType.Normal;
		int i = 0;
		for (; i < directions.Count; i++)
		{
			Vector3 nextDot = dotPoint + step * stepScale;
			Vector3 segmentStart = dotPoint;
			Vector3 segmentEnd = nextDot;
			bool isWallHit = false;
			if (grid.gameObject.transform.position.y + Coordinate.sizeY < nextDot.y)
			{
				isAboveBoard = true;
				break;
			}
			Vector3 intersectPoint = Coordinate.GetIntersectPoint(dotPoint, nextDot, new Vector3(minX, -100f, 0f), new Vector3(minX, 200f, 0f));
			Vector3 intersectPoint2 = Coordinate.GetIntersectPoint(dotPoint, nextDot, new Vector3(maxX, -100f, 0f), new Vector3(maxX, 200f, 0f));
			if (dotPoint != intersectPoint && intersectPoint != Vector3.zero)
			{
				if (IsCollidingBubble(dotPoint, nextDot))
				{
					break;
				}
				dotPoint = intersectPoint;
				step = Vector3.Reflect(step, Vector3.right.normalized);
				isWallHit = true;
				isBounced = true;
			}
			else if (dotPoint != intersectPoint2 && intersectPoint2 != Vector3.zero)
			{
				if (IsCollidingBubble(dotPoint, nextDot))
				{
					break;
				}
				dotPoint = intersectPoint2;
				step = Vector3.Reflect(step, Vector3.right.normalized);
				isWallHit = true;
				isBounced = true;
			}
			if (isBounced && !isWallHit)
			{
				dotsAfterBounce++;
			}
			if (IsCollidingBubble(dotPoint, nextDot) || (!isItemShooter && !isFullGuide && dotsAfterBounce > 3) || isAboveBoard)
			{
				break;
			}
			// After a wall hit the next step is shortened to the remaining segment length, so dot
			// spacing stays even across the bounce. The decrement keeps the wall hit from using up
			// a dot.
			if (isWallHit)
			{
				stepScale *= Vector2.Distance(segmentEnd, dotPoint) / Vector2.Distance(segmentEnd, segmentStart);
				i--;
				continue;
			}
			stepScale = 1f;
			directions[i].transform.position = nextDot;
			dotPoint = nextDot;
		}
		// The landing trace and blast area are recomputed only when the aim changes, not on every
		// animation frame.
		if (!(shooterDirection == prevShooterDirection))
		{
			prevShooterDirection = shooterDirection;
			directionCount = i - 1;
			if (isItemShooter)
			{
				SetDestPosition();
				ShowGuideArea(parkingStateInfo.destPoint);
				GuideAreaActive(isActive: true);
			}
			else
			{
				GuideAreaActive(isActive: false);
			}
			DirectionActive(isActive: true);
		}
	}

	private bool IsCollidingBubble(Vector3 startPos, Vector3 endPos)
	{
		return grid.IsCollidingBubble(startPos, endPos);
	}

	/// <summary>
	/// Shows the cells an item shot would affect at the landing point: a row for Lightning, the
	/// six-cell firecracker path, the radius-2 ring for Fire (its own cell not included), or the
	/// rainbow's color groups and ice. Unlike the real blast, no bubble type is excluded here.
	/// </summary>
	private void ShowGuideArea(Point point)
	{
		Data.Bubble bubbleInfo = shooter.bubbleInfo;
		List<Point> points = new List<Point>();
		if (bubbleInfo.t == BubbleType.Lightning)
		{
			for (int i = 0; i < Coordinate.width; i++)
			{
				points.Add(new Point(i, point.y));
			}
		}
		else if (bubbleInfo.t == BubbleType.Firecracker)
		{
			for (int j = 0; j < 6; j++)
			{
				int y = point.y - j;
				int x = ((point.y % 2 != 0) ? ((j % 2 != 0) ? (point.x + 1) : point.x) : point.x);
				points.Add(new Point(x, y));
			}
		}
		else if (bubbleInfo.t == BubbleType.Fire)
		{
			points = Coordinate.GetNeighbor2Points(point, 2);
		}
		else if (bubbleInfo.t == BubbleType.Rainbow)
		{
			List<BubbleHandler> matched = new List<BubbleHandler>();
			List<Point> neighborPoints = Coordinate.GetNeighborPoints(point);
			for (int k = 0; k < neighborPoints.Count; k++)
			{
				BubbleHandler bubbleHandler = grid.Get(neighborPoints[k]);
				if (bubbleHandler == null)
				{
					continue;
				}
				if (bubbleHandler.bubbleInfo.t == BubbleType.Ice)
				{
					matched.Add(bubbleHandler);
					points.Add(neighborPoints[k]);
				}
				else
				{
					if (!IsMatchType(bubbleHandler.bubbleInfo.t))
					{
						continue;
					}
					List<int> colors = new List<int>();
					if (bubbleHandler.bubbleInfo.t == BubbleType.Normal && bubbleHandler.bubbleInfo.c > 9)
					{
						colors.Add(bubbleHandler.bubbleInfo.c / 10);
						colors.Add(bubbleHandler.bubbleInfo.c % 10);
					}
					else
					{
						colors.Add(bubbleHandler.bubbleInfo.c);
					}
					for (int l = 0; l < colors.Count; l++)
					{
						List<BubbleHandler> matchBubble = GetMatchBubble(bubbleHandler, colors[l]);
						for (int m = 0; m < matchBubble.Count; m++)
						{
							if (!matched.Contains(matchBubble[m]))
							{
								matched.Add(matchBubble[m]);
								points.Add(new Point(matchBubble[m].bubbleInfo.x, matchBubble[m].bubbleInfo.y));
							}
						}
					}
				}
			}
		}
		// Trims surplus markers from the front so the pool matches the number of points. For
		// example, 9 markers and 6 points destroys 3.
		for (int n = points.Count, guideAreaCount = guideAreas.Count; n < guideAreaCount; n++)
		{
			Destroy(guideAreas[0].gameObject);
			guideAreas.RemoveAt(0);
		}
		for (int index = 0; index < points.Count; index++)
		{
			BubbleHandler target = grid.Get(points[index]);
			Vector3 pos = Coordinate.PuzzleToWorld(points[index]);
			GuideArea guideArea;
			if (guideAreas.Count <= index)
			{
				guideArea = BMPool.GetItem<GuideArea>("GuideArea", grid.transform);
				guideAreas.Add(guideArea);
			}
			else
			{
				guideArea = guideAreas[index];
			}
			guideArea.transform.localPosition = pos;
			if (target != null)
			{
				guideArea.ShowGuideArea();
			}
			else
			{
				guideArea.ShowGuideAreaEmpty();
			}
			guideArea.transform.localScale = Vector3.one * Coordinate.sizeX;
		}
	}

	/// <summary>
	/// Colors match for Normal, Morph, GhostNormal, Event, Plus, Minus, Paint and Baby bubbles only.
	/// </summary>
	private bool IsMatchType(int type)
	{
		if (type == BubbleType.Normal || type == BubbleType.Morph || type == BubbleType.GhostNormal || type == BubbleType.Event || type == BubbleType.Plus || type == BubbleType.Minus || type == BubbleType.Paint || type == BubbleType.Baby)
		{
			return true;
		}
		return false;
	}

	public BubbleHandler GetGridPointGameObject(Point point)
	{
		return grid.Get(point);
	}

	public void GameStart()
	{
		shooterState = ShooterState.Stay;
	}

	/// <summary>
	/// Adds moves without a state check, so it works before play starts.
	/// </summary>
	public void InitAddMove(int addMoveCount)
	{
		remainCount += addMoveCount;
		if (onRemainCount != null)
		{
			onRemainCount(remainCount);
		}
	}

	/// <summary>
	/// Adds moves during aiming and shows both shooters again, since GenerateShooter hides them
	/// when moves run out.
	/// </summary>
	public void AddMove(int addMoveCount)
	{
		if (shooterState != ShooterState.Stay)
		{
			return;
		}
		remainCount += addMoveCount;
		if (onRemainCount != null)
		{
			onRemainCount(remainCount);
		}
		shooterState = ShooterState.Stay;
		shooter.gameObject.SetActive(true);
		nextShooter.gameObject.SetActive(true);
	}

	/// <summary>
	/// Needs two moves, because the next bubble is hidden with fewer. The current bubble's type and
	/// combo flag stay with the current slot rather than the bubble: the old bubble moves to next
	/// as Normal, and the incoming bubble takes the saved type when the tween ends.
	/// </summary>
	public void BallChange()
	{
		if (shooterState != ShooterState.Stay || ballChangeState != BallChangeState.None || remainCount < 2)
		{
			return;
		}
		BMSoundHelper.Play("bubble_switch");
		int t = shooter.bubbleInfo.t;
		shooter.bubbleInfo.t = BubbleType.Normal;
		bool isComboBubble = shooter.isComboBubble;
		shooter.isComboBubble = false;
		shooter.SetData(shooter.bubbleInfo, BubbleState.Stay);
		ballChangeState = BallChangeState.Change;
		BubbleHandler bubbleHandler = shooter;
		shooter = nextShooter;
		nextShooter = bubbleHandler;
		Sequence sequence = new Sequence(new SequenceParms().OnComplete(delegate
		{
			shooter.transform.position = currentPosition.transform.position;
			nextShooter.transform.position = nextPosition.transform.position;
			shooter.bubbleInfo.t = t;
			shooter.isComboBubble = isComboBubble;
			shooter.SetData(shooter.bubbleInfo, BubbleState.Stay);
			ballChangeState = BallChangeState.None;
		}));
		Vector3[] wayPoints = new Vector3[3]
		{
			nextPosition.transform.position,
			changePathPosition.transform.position,
			currentPosition.transform.position
		};
		sequence.Insert(0f, HOTween.To(shooter.gameObject.transform, 0.3f, new TweenParms().Prop("position", new PlugVector3Path(wayPoints, PathType.Curved))));
		// The outgoing bubble shrinks to nothing, jumps to nextPosition, then grows back over 0.15
		// s.
		sequence.Insert(0f, HOTween.To(nextShooter.gameObject.transform, 0.15f, new TweenParms().Prop("localScale", Vector3.zero)));
		sequence.Insert(0.15f, HOTween.To(nextShooter.gameObject.transform, 0f, new TweenParms().Prop("position", nextPosition.transform.position)));
		sequence.Insert(0.15f, HOTween.To(nextShooter.gameObject.transform, 0.15f, new TweenParms().Prop("localScale", Vector3.one * Coordinate.sizeX)));
		sequence.Play();
	}

	/// <summary>
	/// BallNormal, BallHorizontal, BallVertical, BallFire and BallRainbow work only while aiming.
	/// Each changes the shooter's type and keeps its color.
	/// </summary>
	public void BallNormal()
	{
		if (shooterState != ShooterState.Stay)
		{
			return;
		}
		shooterState = ShooterState.None;
		Data.Bubble bubbleInfo = shooter.bubbleInfo;
		bubbleInfo.t = BubbleType.Normal;
		shooter.SetData(bubbleInfo, BubbleState.Stay);
		shooterState = ShooterState.Stay;
	}

	public void BallHorizontal()
	{
		if (shooterState != ShooterState.Stay)
		{
			return;
		}
		shooterState = ShooterState.None;
		Data.Bubble bubbleInfo = shooter.bubbleInfo;
		bubbleInfo.t = BubbleType.Lightning;
		shooter.SetData(bubbleInfo, BubbleState.Stay);
		shooterState = ShooterState.Stay;
	}

	public void BallVertical()
	{
		if (shooterState != ShooterState.Stay)
		{
			return;
		}
		shooterState = ShooterState.None;
		Data.Bubble bubbleInfo = shooter.bubbleInfo;
		bubbleInfo.t = BubbleType.Firecracker;
		shooter.SetData(bubbleInfo, BubbleState.Stay);
		shooterState = ShooterState.Stay;
	}

	public void BallFire()
	{
		if (shooterState != ShooterState.Stay)
		{
			return;
		}
		shooterState = ShooterState.None;
		Data.Bubble bubbleInfo = shooter.bubbleInfo;
		bubbleInfo.t = BubbleType.Fire;
		shooter.SetData(bubbleInfo, BubbleState.Stay);
		shooterState = ShooterState.Stay;
	}

	public void BallRainbow()
	{
		if (shooterState != ShooterState.Stay)
		{
			return;
		}
		shooterState = ShooterState.None;
		Data.Bubble bubbleInfo = shooter.bubbleInfo;
		bubbleInfo.t = BubbleType.Rainbow;
		shooter.SetData(bubbleInfo, BubbleState.Stay);
		shooterState = ShooterState.Stay;
	}

	/// <summary>
	/// FullGuide and DisableFullGuide toggle the super guide while aiming. Its use is reported on
	/// the next aim.
	/// </summary>
	public void FullGuide()
	{
		if (shooterState != ShooterState.Stay)
		{
			return;
		}
		isFullGuide = true;
		shooterState = ShooterState.Stay;
	}

	public void DisableFullGuide()
	{
		if (shooterState != ShooterState.Stay)
		{
			return;
		}
		isFullGuide = false;
		shooterState = ShooterState.Stay;
	}

	/// <summary>
	/// Reports Normal when no shooter exists, such as after the clear animation.
	/// </summary>
	public int CurrentBubbleType()
	{
		if (shooter == null)
		{
			return BubbleType.Normal;
		}
		return shooter.bubbleInfo.t;
	}

	public bool IsCurrentComboBubble()
	{
		return shooter.isComboBubble;
	}

	/// <summary>
	/// Cancels a visible aim and returns the bunny to idle without firing.
	/// </summary>
	public void SetAimDisable()
	{
		if (directions[0].activeSelf)
		{
			bunnyAnimator.loop = true;
			bunnyAnimator.AnimationName = "idle";
			DirectionActive(isActive: false);
			GuideAreaActive(isActive: false);
		}
	}

	/// <summary>
	/// Moves one-shot animations on to their loops: aim_start to aim_idle, bonus-time_start to
	/// bonus-time, fail_combo to idle, and happy to idle after two loops.
	/// </summary>
	private void OnCompleteBunnyAnimator(Spine.AnimationState state, int trackIndex, int loopCount)
	{
		if (state.ToString().Equals("happy") && loopCount == 2)
		{
			bunnyAnimator.loop = true;
			bunnyAnimator.AnimationName = "idle";
		}
		else if (state.ToString().Equals("aim_start"))
		{
			bunnyAnimator.loop = true;
			bunnyAnimator.AnimationName = "aim_idle";
		}
		else if (state.ToString().Equals("bonus-time_start"))
		{
			bunnyAnimator.loop = true;
			bunnyAnimator.AnimationName = "bonus-time";
		}
		else if (state.ToString().Equals("fail_combo"))
		{
			bunnyAnimator.loop = true;
			bunnyAnimator.AnimationName = "idle";
		}
	}
}
