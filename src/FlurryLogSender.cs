/*
 * Turns a dotted name into Flurry events. For "A.B.C" it posts event "A_B" with Data "C", then
 * drops the last word and posts "A" with Data "B". With isRecursive set, only the first post is
 * sent.
 */
using System.Collections.Generic;
using PriveLio.Diagnostics;


public static class FlurryLogSender {
	public static void LogRecord(string eventIdSet, bool isRecursive = false) {
		List<string> list = new List<string>(eventIdSet.Split('.'));
		Debugger.Assert(list.Count >= 2);
		while (list.Count >= 2) {
			Post(list);
			if (isRecursive) {
				break;
			}
			list.RemoveAt(list.Count - 1);
		}
	}
	
	private static void Post(List<string> wordlist) {
		// All words except the last are joined with underscores to form the event name.
		string eventName = string.Join("_", wordlist.GetRange(0, wordlist.Count - 1).ToArray());
		string stringValue = wordlist[wordlist.Count - 1];
		Dictionary<string, string> dictionary = new Dictionary<string, string>();
		dictionary.Clear();
		dictionary.Add("Data", stringValue);
		Log(eventName, dictionary);
	}
	
	public static void Log(string eventName, Dictionary<string, string> dic = null) {
		FlurryHelper.logEvent(eventName, dic, false);
	}
}
