/*
 * What the native plug-in would answer about the device and the app. There is no device: the
 * locale comes from the process culture, the ids and version from the application settings, and
 * opening a store page is logged.
 */
using System;
using UnityEngine;

namespace PriveLio
{
	public static class NativeInterface
	{
		// e.g. "en_US"; the invariant culture counts as en_US.
		public static string GetCurrentLocaleID()
		{
			string name = System.Globalization.CultureInfo.CurrentCulture.Name;
			return name.Contains("-") ? name.Replace('-', '_') : "en_US";
		}

		public static string StaticAdvertiserIdentifier() { return Profile.ADID; }
		public static string GetBundleIdentifier() { return Application.identifier; }
		public static string GetBundleVersion() { return Application.version; }
		public static bool IsTablet() { return false; }
		public static int GetUsedMemoryByMegabytes() { return (int)(GC.GetTotalMemory(false) / (1024 * 1024)); }

		public static void OpenStore(string appId)
		{
			Application.OpenURL("market://details?id=" + appId);
		}
	}
}
