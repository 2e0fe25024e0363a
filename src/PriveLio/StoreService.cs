/*
 * What the store popups run: buying one catalogue item, and restoring earlier purchases of
 * non-consumables the player no longer holds. Each answers true only when the store did.
 */
using System;
using PriveLio.Store;

namespace PriveLio
{
	public static class StoreService
	{
		public static void ProcessBuyItem(ShopItem item, Action<bool> callback)
		{
			UncleBill.Purchase(item, result => Platform.SafeCallback(callback, result == "success"));
		}

		public static void ProcessRestoreAllPurchases(Action<bool> callback)
		{
			UncleBill.RestoreAllTransactions(skus =>
			{
				if (skus != null)
				{
					foreach (var sku in skus)
					{
						var item = Context.UncleBill.GetShopItemByPriceID(sku);
						if (item != null && !item.consumable && Wallet.GetItemCount(item.rewards[0].itemId) == 0)
							Wallet.Gain(item, "restore");
					}
					Wallet.Save();
				}
				Platform.SafeCallback(callback, skus != null);
			});
		}
	}
}
