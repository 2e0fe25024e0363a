using JsonFx.Json;

namespace Data
{
	/// <summary>
	/// One board cell: x column, y row, c colour code (0-6, two colours as tens/units, 99 random),
	/// t type code (BubbleType).
	/// </summary>
	public class Bubble
	{
		public int x;
		public int y;
		public int c;
		public int t;
	}

	public class ClearCondition
	{
		public int moveCount;
		public bool isAllBurst;
		public bool isGetBaby;
		public int getBabyCount;
		public bool isKillWolf;
		public int wolfTurn;
		public int wolfBubbleCount;
		public bool isGetCarrot;
		public int getCarrotCount;
		public int carrotTotalCount;
	}

	public class BoardCondition
	{
		public int rewardCoin;
		public int[] color;
		public int[] startColor;
		public int[] starScore;
		public int[] item;
	}

	public class LevelRecord
	{
		public bool locked = true;
		public bool isClear;
		public int starCount;
		public int bestScore;
		public bool isGainReward;
	}

	/// <summary>
	/// A level as the level files hold it; num is its place in its package. levelNumber (global
	/// running number), isRewardAnimation and package (its package's name, for the record key) are
	/// set at run time.
	/// </summary>
	public class Level : ContextBase<LevelRecord>
	{
		public int num;
		public string author;
		public Bubble[] bubbles;
		public ClearCondition clearCondition = new ClearCondition();
		public BoardCondition boardCondition = new BoardCondition();

		[JsonIgnore]
		public int levelNumber;
		[JsonIgnore]
		public bool isRewardAnimation;
		[JsonIgnore]
		public string package;

		protected override string Key { get { return "level_" + package + "_" + num; } }
	}
}
