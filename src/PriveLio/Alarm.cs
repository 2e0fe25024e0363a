/*
 * Local reminder notifications. The scheduled reminders are kept in PlayerPrefs ("BM_Alarms" lists
 * the ids, "BM_Alarm_<id>" holds time, title and text); the device that would show them is not
 * here, so scheduling is logged.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PriveLio
{
	public static class Alarm
	{
		public static void Register(string id, string title, string text, DateTime fireTime)
		{
			var ids = new List<string>(PlayerPrefs.GetString("BM_Alarms").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
			if (!ids.Contains(id)) ids.Add(id);
			PlayerPrefs.SetString("BM_Alarms", string.Join(",", ids.ToArray()));
			PlayerPrefs.SetString("BM_Alarm_" + id, fireTime.ToString("yyyy-MM-dd HH:mm:ss") + "|" + title + "|" + text);
			PlayerPrefs.Save();
			Debug.Log("Alarm.Register " + id + " at " + fireTime + " : " + title + " / " + text);
		}

		public static void AllUnregister()
		{
			foreach (var id in PlayerPrefs.GetString("BM_Alarms").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
				PlayerPrefs.DeleteKey("BM_Alarm_" + id);
			PlayerPrefs.DeleteKey("BM_Alarms");
			PlayerPrefs.Save();
			Debug.Log("Alarm.AllUnregister");
		}
	}
}
