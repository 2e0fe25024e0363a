/*
 * One catalogue entry of the store: the product id the billing knows it by, its local and
 * store-given prices, and the wallet items it grants. Cash items are bought through the billing;
 * others (the video-paid coin pack) are not.
 */
using System;

namespace PriveLio
{
	[Serializable]
	public class ShopItem
	{
		[Serializable]
		public class Reward
		{
			public string itemId;
			public int count;

			public bool IsInfinite { get { return count == int.MaxValue || count < 0; } }
			public InventoryItem GetItem() { return Wallet.Get(itemId); }
		}

		public string id;
		public string name;
		public string productId;
		public bool consumable;
		public bool cash;
		public string price;
		public string serverPrice = string.Empty;
		public Reward[] rewards;

		public string GetPriceID() { return productId; }
		public bool IsCashPrice() { return cash; }
		public void SetServerPrice(string price) { serverPrice = price; }
	}
}
