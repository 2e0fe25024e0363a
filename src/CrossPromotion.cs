/*
 * Holds one promoted app's data and sends its analytics events. Setting Store_Url derives App_id.
 * Impress fills the event dictionary and sets isImpressed. OnClick sends that same dictionary and
 * then opens the store, so it reports the values from the latest impression. Stop clears the flag,
 * which lets a frame impress the ad again.
 */
using PriveLio;
using static PriveLio.Context;
using PriveLio.Diagnostics;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Video;

public class CrossPromotion : MonoBehaviour
{
	private string App_id;

	private string af_ad;

	private string zone;

	private string repo_id;

	private string _desc;

	private string store_url;

	private float cpi;

	private float cpm;

	private string fileName;

	public bool isImpressed;

	private Dictionary<string, string> info;

	private VideoPlayer videoPlayer;

	/// <summary>
	/// Formatted fresh from BMPlatform's publisher and app ids on every read.
	/// </summary>
	public string Af_siteid
	{
		get
		{
			return string.Format("com.{0}.go.{1}", BMPlatform.pubID, BMPlatform.appID);
		}
	}

	public string Af_ad
	{
		get
		{
			return this.af_ad;
		}
		set
		{
			this.af_ad = value;
		}
	}

	public string Zone
	{
		get
		{
			return this.zone;
		}
		set
		{
			this.zone = value;
		}
	}

	public string Repo_id
	{
		get
		{
			return this.repo_id;
		}
		set
		{
			this.repo_id = value;
		}
	}

	public string Desc
	{
		get
		{
			return this._desc;
		}
		set
		{
			this._desc = value;
		}
	}

	/// <summary>
	/// Keeps only the characters '0' to '9', in order, e.g. "v1.2b" gives "12".
	/// </summary>
	private string GetDigitString(string _str)
	{
		string digits = string.Empty;
		foreach (char c in _str)
		{
			if (c >= '0' && c <= '9')
			{
				digits += c;
			}
		}
		return digits;
	}

	public string Store_Url
	{
		get
		{
			return this.store_url;
		}
		// App_id is the text from the last "com." (the link's start if it has none) up to the next
		// "&" after it, or up to the end if there is none. For example, "id=com.a.b&hl=en" and
		// "hl=en&id=com.a.b" both give "com.a.b".
		set
		{
			this.store_url = value;
			int start = Math.Max(this.store_url.LastIndexOf("com."), 0);
			int end = this.store_url.IndexOf("&", start);
			if (end == -1)
			{
				this.App_id = this.store_url.Substring(start, this.store_url.Length - start);
			}
			else
			{
				this.App_id = this.store_url.Substring(start, end - start);
			}
			this.store_url.Substring(start);
		}
	}

	public float CPI
	{
		get
		{
			return this.cpi;
		}
		set
		{
			this.cpi = value;
		}
	}

	public float CPM
	{
		get
		{
			return this.cpm;
		}
		set
		{
			this.cpm = value;
		}
	}

	public string FileName
	{
		get
		{
			return this.fileName;
		}
		set
		{
			this.fileName = value;
		}
	}

	public bool IsImpressed
	{
		get
		{
			return this.isImpressed;
		}
	}

	/// <summary>
	/// Fetches and configures the VideoPlayer only once: it draws into the renderer's material and
	/// plays no audio. Each call retargets the renderer and url and starts playback.
	/// </summary>
	public void PlayVideo(SpriteRenderer renderer, string url)
	{
		if (this.videoPlayer == null)
		{
			this.videoPlayer = base.GetComponent<VideoPlayer>();
			this.videoPlayer.renderMode = VideoRenderMode.MaterialOverride;
			this.videoPlayer.audioOutputMode = VideoAudioOutputMode.None;
		}
		this.videoPlayer.targetMaterialRenderer = renderer;
		this.videoPlayer.url = url;
		this.videoPlayer.Play();
	}

	/// <summary>
	/// Builds the dictionary on first use, and af_siteid is fixed at that moment. The other keys
	/// are overwritten on every call, so they always reflect the current properties.
	/// </summary>
	private void UpdateInfo()
	{
		if (this.info == null)
		{
			this.info = new Dictionary<string, string>
			{
				{
					"appid",
					string.Empty
				},
				{
					"af_siteid",
					this.Af_siteid
				},
				{
					"af_ad",
					string.Empty
				},
				{
					"af_cost_value",
					"0"
				},
				{
					"c",
					string.Empty
				}
			};
		}
		this.info["appid"] = this.App_id;
		this.info["af_ad"] = this.Af_ad;
		this.info["af_cost_value"] = this.CPI.ToString();
		this.info["c"] = this.Zone;
	}

	public void Stop()
	{
		this.isImpressed = false;
	}

	/// <summary>
	/// Skips the next interstitial and sends the click event, both before the store opens.
	/// </summary>
	public void OnClick()
	{
		Debugger.Log("OnClick " + this.App_id);
		AdManager.SkipInterstitialOnce();
		AppsFlyerCustomSender.SendCPClickEvent(this.info);
		NativeInterface.OpenStore(this.App_id);
	}

	/// <summary>
	/// Refreshes the dictionary before sending, and sets the flag first so the frame's Update does
	/// not fire a second impression.
	/// </summary>
	public void Impress()
	{
		this.UpdateInfo();
		this.isImpressed = true;
		Debugger.Log("Impress " + this.App_id);
		AppsFlyerCustomSender.SendCPImpressionEvent(this.info);
	}
}
