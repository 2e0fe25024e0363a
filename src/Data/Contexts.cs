namespace Data
{
	public class UserDataRecord
	{
		public bool isFirstPlay;
		public int useItemRainbowCount;
		public int useItemLightningCount;
		public int useItemFirecrackerCount;
		public int useItemFireCount;
		public int useItemSuperguideCount;
		public int useComboRainbowCount;
		public int useComboLightningCount;
		public int useComboFirecrackerCount;
		public int useComboFireCount;
		public int BubblePopBabyCount;
		public int BubblePopCarrotCount;
		public int BubblePopWolfCount;
	}

	public class UserData : ContextBase<UserDataRecord>
	{
		protected override string Key { get { return "userdata"; } }
	}

	/// <summary>
	/// Sound and notice settings, on by default; the record type is Data.Options.Record.
	/// </summary>
	public class OptionData : ContextBase<Options.Record>
	{
		protected override string Key { get { return "options"; } }
	}

	public class TutorialDataRecord
	{
		public bool isOpendFacebookLike;
		public bool isClosedFacebookLike;
		public bool isOpendReview;
		public bool isOpendReviewMail;
	}

	public class TutorialData : ContextBase<TutorialDataRecord>
	{
		protected override string Key { get { return "tutorialdata"; } }
	}

	public class AchievementRecord
	{
		public bool isRegist;
	}

	/// <summary>
	/// A row of the achievements table: done when successmethod ("ClearPackage", "UseItemCount",
	/// "BubblePopCount", "Star3Count", "FirstPlay") reaches successcount for successtarget.
	/// </summary>
	public class Achievement : ContextBase<AchievementRecord>
	{
		public string achievementkey;
		public string successmethod;
		public string successtarget;
		public int successcount;

		protected override string Key { get { return "achievement_" + achievementkey; } }
	}
}

namespace Data.Options
{
	public class Record
	{
		public bool bgm = true;
		public bool sfx = true;
		public bool notice = true;
	}
}

