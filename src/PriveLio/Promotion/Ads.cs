/*
 * Ad units of one network and key. No ad network is here: every unit loads at once, an
 * interstitial closes as soon as it shows (not clicked), and a video plays through as watched.
 */
using System;
using UnityEngine;

namespace PriveLio.Promotion
{
	public class Banner
	{
		string _network, _key;
		public bool IsVisible { get; private set; }

		public static Banner Create(string network, string key, bool bottom)
		{
			return new Banner { _network = network, _key = key };
		}

		public void Initialize() { }
		public void Load(Action<bool> callback) { Platform.SafeCallback(callback, true); }
		public void Show() { IsVisible = true; Debug.Log("Banner.Show " + _network + " " + _key); }
		public void Hide() { IsVisible = false; }
	}

	public class Interstitial
	{
		string _network, _key;

		public static Interstitial Create(string network, string key, string[] zones)
		{
			return new Interstitial { _network = network, _key = key };
		}

		public void Load(Action<bool> callback) { Platform.SafeCallback(callback, true); }

		public void Show(string zone, object param, Action<bool> clicked)
		{
			Debug.Log("Interstitial.Show " + _network + " " + _key + " zone:" + zone + " (shown and closed)");
			Platform.SafeCallback(clicked, false);
		}
	}

	public class Video
	{
		string _network, _key;

		public static Video Create(string network, string key, string[] zones)
		{
			return new Video { _network = network, _key = key };
		}

		public void Show(string zone, Action<bool> watched)
		{
			Debug.Log("Video.Show " + _network + " " + _key + " zone:" + zone + " (watched)");
			Platform.SafeCallback(watched, true);
		}
	}
}
