/*
 * Handles a job request that shows a test ad. It reads adtype, network and key1 from the request
 * data, creates the matching banner or interstitial for that network and key, and shows it once
 * its load callback reports success. Loading is asynchronous, so Process returns an empty
 * StringResponse before any ad appears. An unknown type is logged and still answered.
 */
using PriveLio;
using PriveLio.Promotion;
using UnityEngine;
using ZENTANIX.Responses;

namespace ZENTANIX.Requests
{
    public class AdShow : JobRequest
    {
        public AdShow(ZENTANIX.SimpleJSON.JSONClass json) : base(json) { }
        public string AdType
        {
            get { return (string)Data["adtype"]; }
        }
        public string Network
        {
            get { return (string)Data["network"]; }
        }
        public string Key1
        {
            get { return (string)Data["key1"]; }
        }
        public string Key2
        {
            get { return (string)Data["key2"]; }
        }

        public override JobResponse Process()
        {
            switch (AdType)
            {
                case "banner":
                    // The banner is initialized before loading, and Show runs only inside the load
                    // callback when it reports true.
                    var banner = Banner.Create(Network, Key1, true);
                    banner.Initialize();
                    banner.Load((s) =>
                    {
                        Debug.Log("banner load : " + s);
                        if (s)
                        {
                            banner.Show();
                        }
                    });
                    break;
                case "interstitial":
                    var inter = Interstitial.Create(Network, Key1, new string[] { "none" });
                    inter.Load((bool lres) =>
                    {
                        Debug.Log("interstitial load : " + Network + " res:" + lres);
                        if (lres)
                        {
                            // The flag passed to this callback is logged as the click result.
                            inter.Show("appium", null, (bool r) =>
                            {
                                Debug.Log("interstitial show : " + Network + " click:" + r);
                            });
                        }
                    });                    
                    break;
                case "video":
                    var vid = Video.Create(Network, Key1, new string[] { "none" });
                    break;
                default:
                    PriveLio.Diagnostics.Debugger.LogError("Unknown adType: " + AdType);
                    break;
            }            
            return new StringResponse();
        }
    }
}
