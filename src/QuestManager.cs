using System.Collections.Generic;

// Keeps the enabled quests and starts tracking each once.
public static class QuestManager
{
	static List<PriveLio.Quest.Quest> _quests = new List<PriveLio.Quest.Quest>();

	public static void Register(PriveLio.Quest.Quest quest)
	{
		if (_quests.Contains(quest)) return;
		_quests.Add(quest);
		quest.BeginTracking();
	}
}
