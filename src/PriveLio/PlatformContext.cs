/*
 * The platform object's settings component: application and publisher ids, the store it ships to,
 * and the store's licence key (kept empty here: no key is made). Waking up makes it Context.BMPlatform.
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
		public StoreType storeType = StoreType.GoogleStore;
		public string storeKey = string.Empty;

		void Awake()
		{
			Context.BMPlatform = this;
		}
	}
}
