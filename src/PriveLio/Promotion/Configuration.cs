/*
 * The interstitial zones: where an interstitial may show, by scene or popup name and by entering
 * (isIn) or leaving it. Read once from Resources "AdConfig" ({"zoneList": [{"name", "isIn"}...]}).
 */
using System;
using UnityEngine;

namespace PriveLio.Promotion
{
	[Serializable]
	public class InterstitialZone
	{
		public string name;
		public bool isIn;
	}

	[Serializable]
	public class Configuration
	{
		static Configuration _config;

		public InterstitialZone[] zoneList;

		public static Configuration GetConfig()
		{
			if (_config == null)
			{
				var asset = UnityEngine.Resources.Load<TextAsset>("AdConfig");
				if (asset != null) _config = JsonFx.Json.JsonReader.Deserialize<Configuration>(asset.text);
			}
			return _config;
		}

		public InterstitialZone GetZoneByCondition(string name, bool isIn)
		{
			return Array.Find(zoneList, zone => zone.name == name && zone.isIn == isIn);
		}
	}
}
