/*
 * Base for quests whose progress lives in PlayerPrefs under BM_QUEST_ plus the quest ID. State
 * only ever moves forward and notifies OnChangeState listeners. On enable, a locked quest whose
 * subclass reports it achieved is promoted directly, then the quest registers with QuestManager.
 */
using System;
using UnityEngine;

namespace PriveLio.Quest
{
	/*
	 * 퀘스트
	 */ 

	public abstract class Quest : MonoBehaviour
	{
		public const string SAVE_KEY_PREFIX = "BM_QUEST_";

		public abstract int GroupIndex { get; }
		public abstract int Index { get; }
		public abstract string Title { get; }
		public abstract string Description { get; }
		public abstract string RewardItemName { get; }
		public abstract int RewardCount { get; }
		public abstract string ID { get; }

		public abstract void BeginTracking();
		public abstract void EndTracking();

		protected Quest() { }

		/// <summary>
		/// For example, an ID of Q1 gives the key BM_QUEST_Q1.
		/// </summary>
		public string Key { get { return SAVE_KEY_PREFIX + ID; } }

		public STATE State
		{
			get
			{
				// A quest with nothing saved reads as LOCKED.
				return (STATE) PlayerPrefs.GetInt(Key, (int) STATE.LOCKED);
			}
			set
			{
				// Compares the enum's numeric values, so setting the same or an earlier state is
				// ignored and raises no event.
				if (value <= State) return;

				PlayerPrefs.SetInt(Key, (int) value);
				PlayerPrefs.Save();

				if (OnChangeState != null) OnChangeState(this, value);
			}
		}

		public event Action<Quest, STATE> OnChangeState;

		protected virtual bool IsAchieved { get { return false; } }

		void OnEnable()
		{
			if (State == STATE.LOCKED && IsAchieved)
			{
				// Written straight to PlayerPrefs rather than through the setter, so OnChangeState
				// does not fire for this promotion.
				PlayerPrefs.SetInt(Key, (int) STATE.ACHIEVED);
				PlayerPrefs.Save();
			}

			QuestManager.Register(this);
		}
	}
}
