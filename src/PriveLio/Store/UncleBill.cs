/*
 * The store: opens the billing of the platform's store (Amazon or Google Play), buys catalogue
 * items through it and credits the wallet only when the billing answers "success". IsRich is the
 * "<bundle>.isRich" mark that a paid purchase leaves.
 */
using System;
using UnityEngine;

namespace PriveLio.Store
{
	public static class UncleBill
	{
		static IBillingMethod _billing;

		public static bool IsRich
		{
			get { return PlayerPrefs.GetString(NativeInterface.GetBundleIdentifier() + ".isRich") == "yes"; }
		}

		public static void PrepareToOpen(Action<string> callback)
		{
			if (_billing is IDisposable) ((IDisposable)_billing).Dispose();
			if (Context.BMPlatform.storeType == PlatformContext.StoreType.AmazonStore)
				_billing = new AmazonStoreAPI();
			else
				_billing = new GooglePlayStoreAPI();
			_billing.Initialize(result =>
			{
				Debug.Log("UncleBill.PrepareToOpen : " + result);
				Platform.SafeCallback(callback, result);
			});
		}

		public static void Purchase(ShopItem item, Action<string> callback)
		{
			if (_billing == null || !item.IsCashPrice())
			{
				Platform.SafeCallback(callback, "unavailable");
				return;
			}
			_billing.Purchase(item.GetPriceID(), item.consumable, result =>
			{
				if (result == "success")
				{
					Wallet.Gain(item, "iap");
					Wallet.Save();
					PlayerPrefs.SetString(NativeInterface.GetBundleIdentifier() + ".isRich", "yes");
					PlayerPrefs.Save();
				}
				Platform.SafeCallback(callback, result);
			});
		}

		public static void RestoreAllTransactions(Action<string[]> callback)
		{
			if (_billing == null) Platform.SafeCallback(callback, (string[])null);
			else _billing.RestoreAllTransactions(callback);
		}

		// The store cancelled or refunded a purchase: take its rewards back.
		public static void Refund(string productId)
		{
			var item = Context.UncleBill.GetShopItemByPriceID(productId);
			if (item != null) Wallet.Refund(item);
		}

		public static void DisableCashPurchase()
		{
			foreach (var item in Context.UncleBill.shopItems) item.cash = false;
		}

		public static void DisableShopItemByPriceID(string priceID)
		{
			var item = Context.UncleBill.GetShopItemByPriceID(priceID);
			if (item != null) item.cash = false;
		}

		// The products the store lists; owned items only ever come from a paid purchase.
		public static void UpdateInventory(string[] skus)
		{
			Debug.Log("UncleBill.UpdateInventory : " + string.Join(",", skus));
		}

		public static void OpenStore(string storeParam, bool reviewPage)
		{
			if (_billing != null) _billing.OpenStore(storeParam, reviewPage);
		}
	}
}
