/*
 * The platform object's settings component: application and publisher ids, the store it ships to
 * (the build's store, BuildStore, set by the host as the scene would), and the store's licence key
 * (kept empty here: no key is made). Waking up makes it Context.BMPlatform.
 */
using UnityEngine;

namespace PriveLio
{
	public class PlatformContext : MonoBehaviour
	{
		public enum StoreType
		{
			GoogleStore,
			AppleStore,
			AmazonStore
		}

		public string appID = "bubble";
		public string pubID = "privelio";
		public static StoreType BuildStore = StoreType.GoogleStore;
		public StoreType storeType = BuildStore;
		public string storeKey = string.Empty;

		void Awake()
		{
			Context.BMPlatform = this;
		}
	}
}
