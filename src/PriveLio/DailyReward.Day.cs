namespace PriveLio {
	public static partial class DailyReward {
		// The day number to grant next, counted the way isProgressive selects; -1 means none.
		static public int GetRewardDay()
		{
			return isProgressive ? GetProgressiveTypeRewardDay() : GetNotProgressiveTypeRewardDay();
		}
	}
}
