/*
 * The small enums and constants of the game, with the values their callers and the level data use.
 * Names that stand for the same thing share one value (ShooterState.AimEnable is Stay, ClearType.Next
 * is MoveLevel).
 */

/// <summary>Bubble colour codes of the level data (Data.Bubble.c); Random (99) is "any colour".</summary>
public enum BubbleColor { Red = 0, Green = 1, Blue = 2, Yellow = 3, Purple = 4, Orange = 5, Random = 99 }

/// <summary>Booster codes of Data.Level.boardCondition.item (0 is none).</summary>
public enum BubbleItems { Rainbow = 1, Superguide = 2, Fire = 3, Lightning = 4, Firecracker = 5 }

/// <summary>Stay (0) is a bubble at rest on the board.</summary>
public enum BubbleState { Stay = 0, Ice, Wood, Match, FireMatch, FirecrackerMatch, LightningMatch, Lightning, Firecracker, Fire, Drop, Cloud, Link, Unlink, Spike }

/// <summary>Stay (0) waits for aiming; PlaySceneHandler calls the same state AimEnable.</summary>
public enum ShooterState { Stay = 0, Move, Park, None, AimEnable = Stay }

public enum BallChangeState { None = 0, Change }

public enum ArrowDirection { None, Up, Down, Left, RightUp, RightDown }

public enum DIRECTION { NONE, UP, DOWN, LEFT, RIGHT, RANDOM }

/// <summary>ClearPopup results; its Next button and PlaySceneHandler's MoveLevel are one value.</summary>
public enum ClearType { Next, Close, Replay, MoveLevel = Next }

public enum EditClearType { AllBurst, GetBaby, KillWolf, GetCarrot }

public enum SYNC_MESSAGE { SUCCESS_CHANGED, SUCCESS_NOTCHANGED, FAIL }

public enum CP_Mode { LINEUP, MAIN }

/// <summary>HIDE (0) until the cross promotion is shown.</summary>
public enum CP_State { HIDE, SHOW }

public enum RECYCLE_STATE { PREPARED }

public enum SplineWalkerMode { Once, Loop, PingPong }

/// <summary>Special event quest indexes, as SpecialEvent takes them (int).</summary>
public static class SpecialEventTypes
{
	public const int BigSale = 0;
	public const int Dice = 1;
}

namespace PriveLio.Quest
{
	/// <summary>Quest progress; it only moves forward, so the order matters.</summary>
	public enum STATE { LOCKED, ACHIEVED }
}

namespace PriveLio.MultiPlayer
{
	/// <summary>Match packet commands, sent as one byte.</summary>
	public enum PACKET : byte { READY, PLAY, FIN, REQFIN, REMATCH }
}
