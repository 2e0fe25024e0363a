/*
 * Connects the shop's billing interface to the Google Play in-app billing plugin by subscribing to
 * the plugin's static events and turning them into callbacks. Initialize attaches the handlers and
 * starts the plugin. Once billing is reported as supported, it queries the inventory for the
 * cash-priced shop items; the success handler settles owned purchases, copies store prices onto
 * shop items and then reports "success" to the initialize callback. Purchase keeps one pending
 * item and callback, which the purchase-result handlers read and clear. Consumable items are
 * consumed one at a time through a FIFO queue of binders, and each consume result moves the queue
 * on.
 */
using PriveLio;
using PriveLio.Diagnostics;
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace PriveLio.Store
{
    public class GooglePlayStoreAPI : IBillingMethod, IDisposable
    {
        /// <summary>
        /// Pairs a shop item waiting to be consumed with the callback that gets the result. A null
        /// callback marks a consume started from the inventory query, and its success grants the
        /// item to the wallet instead of reporting to a caller.
        /// </summary>
        protected class ConsumeBinder
        {
            public ShopItem item;
            public System.Action<string> purchaseCallback;

            public ConsumeBinder(ShopItem shopItem, System.Action<string> callback = null)
            {
                item = shopItem;
                purchaseCallback = callback;
            }

            public string GetPriceID()
            {
                return item.GetPriceID();
            }
        }

        System.Action<string> _initializeCallback;       // 초기화를 기다리고 있는 Caller 에게 결과를 전달하기 위한 변수
        System.Action<string> _purchaseCallback;         // 강제 소비가 완료된 경우 결과를 전달하기 위한 변수

        /// <summary>
        /// Set only after the inventory query succeeds and cleared when it fails; Initialize
        /// asserts it is still false, so it expects a single call.
        /// </summary>
        bool initialized = false;
        /// <summary>
        /// Shop item of the purchase in flight, looked up from the product id in Purchase. The
        /// inventory handler also uses it as scratch while settling owned purchases, and it is null
        /// again when each purchase has been settled.
        /// </summary>
        ShopItem purchase_item;

        /// <summary>
        /// Binder whose consume request is outstanding. The consume result handlers read it, so
        /// Consume and NextConsume set it before calling consumeProduct.
        /// </summary>
        ConsumeBinder nowConsumeBinder;
        /// <summary>
        /// True while a consume request is outstanding; while it is set, Consume only enqueues.
        /// </summary>
        bool isDoingConsume;
        /// <summary>
        /// Pending consumes, with the one in progress at index 0. Example: Consume(A), Consume(B)
        /// gives [A,B] with A sent; A's result removes A and sends B; B's result empties the list
        /// and clears the flags.
        /// </summary>
        List<ConsumeBinder> willConsumeBinder = new List<ConsumeBinder>();

        public void Initialize(System.Action<string> callback)
        {
            PriveLio.Diagnostics.Debugger.Assert(!initialized);

            // Kept until a setup or inventory handler answers with "success" or an error string.
            _initializeCallback = callback;

            // Handlers are attached before init so that events raised by the setup it starts are
            // not missed.
            GoogleIABManager.billingSupportedEvent += billingSupportedEvent;
            GoogleIABManager.billingNotSupportedEvent += billingNotSupportedEvent;
            GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
            GoogleIABManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
            GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
            GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;
            GoogleIABManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
            GoogleIABManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;

            GoogleIAB.enableLogging(Debugger.EnableLocalLog);
            // Starts setup with the platform store key; the result arrives as
            // billingSupportedEvent or billingNotSupportedEvent.
            GoogleIAB.init(Context.BMPlatform.storeKey);
        } 

        /// <summary>
        /// Detaches the same eight handlers that Initialize attached, then unbinds the plugin
        /// service.
        /// </summary>
        public void Dispose()
        {
            GoogleIABManager.billingSupportedEvent -= billingSupportedEvent;
            GoogleIABManager.billingNotSupportedEvent -= billingNotSupportedEvent;
            GoogleIABManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
            GoogleIABManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
            GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
            GoogleIABManager.purchaseFailedEvent -= purchaseFailedEvent;
            GoogleIABManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
            GoogleIABManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;

            GoogleIAB.unbindService();
        }

        /// <summary>
        /// Allows one purchase at a time: the assert expects the previous result handler to have
        /// cleared _purchaseCallback. Whether the item is consumed afterwards depends on the
        /// consumable flag of the shop item found here.
        /// </summary>
        public void Purchase(string productIdentifier, bool consumable, System.Action<string> callback)
        {
            PriveLio.Diagnostics.Debugger.Assert(_purchaseCallback == null, "GooglePlayStoreAPI.Purchase _purchaseCallback is not null : " + productIdentifier);

            _purchaseCallback = callback;
            // productIdentifier is matched against each shop item's GetPriceID, not its id.
            purchase_item = Context.UncleBill.GetShopItemByPriceID(productIdentifier);

            PriveLio.Diagnostics.Debugger.Assert(purchase_item != null, "GooglePlayStoreAPI.Purchase purchase_item not found : " + productIdentifier);

            GoogleIAB.purchaseProduct(productIdentifier);
        }

        /// <summary>
        /// This store does not restore transactions; the callback still runs with null, deferred
        /// through TaskManager instead of invoked synchronously.
        /// </summary>
        public void RestoreAllTransactions(Action<string[]> callback)
        {
            Debugger.LogWarning("GooglePlayStoreAPI.RestoreAllTransactions is not supported");

            TaskManager.DoNextFrame(() =>
            {
                Platform.SafeCallback(callback, null);
            }, 1);
        }

        public void OpenStore(string storeParam = null, bool reviewPage = false)
        {
            // storeParam, when given, replaces the app's own bundle identifier as the id of the
            // details page.
            string redirectId = storeParam != null ? storeParam : NativeInterface.GetBundleIdentifier();
            Application.OpenURL("market://details?id=" + redirectId);
        }

        public void SearchStore(string keyword)
        {
            Application.OpenURL("market://search?c=apps&q=" + keyword);
        }

        /// <summary>
        /// Setup succeeded, so the inventory is queried. Items with an empty productId are asserted
        /// against and then skipped, and only cash-priced items are added, by price id. Example:
        /// cash item A, non-cash B and C with no productId give a query of just A's price id.
        /// </summary>
        private void billingSupportedEvent()
        {
            Debugger.Log("billingSupportedEvent ");

            List<string> appSkus = new List<string>();

            foreach (var item in Context.UncleBill.shopItems)
            {
                PriveLio.Diagnostics.Debugger.Assert(!string.IsNullOrEmpty(item.productId), "Shop Item ProductID is NULL!!" + item.id);

                if (string.IsNullOrEmpty(item.productId))
                    continue;

                if (item.IsCashPrice())
                {
                    appSkus.Add(item.GetPriceID());
                }
            }

            GoogleIAB.queryInventory(appSkus.ToArray());
        }
        /// <summary>
        /// Setup failure ends initialization: the error goes straight to the initialize callback
        /// and initialized stays false.
        /// </summary>
        private void billingNotSupportedEvent(string error)
        {
            Debugger.Log("billingNotSupportedEvent : " + error);
            Platform.SafeCallback(_initializeCallback, error);
        }
        /// <summary>
        /// Steps run in order: optional log, settling each owned purchase, applying store prices,
        /// and finally setting initialized and reporting "success".
        /// </summary>
        private void queryInventorySucceededEvent(List<GooglePurchase> purchase, List<GoogleSkuInfo> skuInfo)
        {
            if (Debugger.EnableLocalLog)
            {
                StringBuilder sb = new StringBuilder();

                foreach (var p in purchase)
                {
                    sb.Append("\nP:" + p.ToString());
                }

                foreach (var sku in skuInfo)
                {
                    sb.Append("\nSKU:" + sku.ToString());
                }

                Debugger.Log("queryInventorySucceededEvent : " + sb);
            }

            foreach (var p in purchase)
            {
                switch (p.purchaseState)
                {
                    case GooglePurchase.GooglePurchaseState.Purchased:
                        //메서드이름 Succeeded 인것 같지만 프로세스 정리하면 Pending 상태 의미인 것으로 추정됨.
                        Debugger.Log("GooglePlayStoreAPI.queryInventorySucceededEvent pending item : " + p.productId);

                        purchase_item = Context.UncleBill.GetShopItemByPriceID(p.productId);

                        PriveLio.Diagnostics.Debugger.Assert(purchase_item != null, "GooglePlayStoreAPI.queryInventorySucceededEvent purchase_item not found : " + p.productId);

                        if (purchase_item == null)
                            break;

                        // A consumable is queued without a callback, so the consume success
                        // handler grants it through Wallet.Gain.
                        if (purchase_item.consumable)
                        {
                            Consume(purchase_item);
                            DWATTHelper.logEvent("UncleBill.Buy.GooglePlayStoreAPI", new object[] { p.productId, p.orderId, p.originalJson });
                        }
                        else
                        {
                            Debugger.Assert(purchase_item.rewards != null);
                            
                            // A non-consumable is granted once, and only if some reward's
                            // GetItem() returns null; the break stops any further grant.
                            foreach (var item in purchase_item.rewards)
                            {
                                if (item.GetItem() == null)
                                {
                                    Wallet.Gain(purchase_item, "iap");
                                    DWATTHelper.logEvent("UncleBill.Buy.GooglePlayStoreAPI", new object[] { p.productId, p.orderId, p.originalJson });
                                    break;
                                }
                            }
                        }

                        // Reached for every owned purchase whose shop item was found, whether or
                        // not anything was granted.
                        PlayerPrefs.SetString(NativeInterface.GetBundleIdentifier() + ".isRich", "yes");
                        purchase_item = null;
                        break;
                    // Canceled and refunded purchases are both handled by UncleBill.Refund with
                    // the product id.
                    case GooglePurchase.GooglePurchaseState.Canceled:
                        UncleBill.Refund(p.productId);
                        break;
                    case GooglePurchase.GooglePurchaseState.Refunded:
                        UncleBill.Refund(p.productId);
                        break;
                }
            }

            // Prices are looked up through the UncleBillContext on Platform.Info rather than
            // Context.UncleBill.
            PlatformContext platform_info = Platform.Info;
            UncleBillContext store_api = platform_info.GetComponent<UncleBillContext>();

            foreach (var sku in skuInfo)
            {
                ShopItem item = store_api.GetShopItemByPriceID(sku.productId);

                PriveLio.Diagnostics.Debugger.Assert(item != null, "GooglePurchase.queryInventoryFailedEvent sku not found:" + sku.productId);
                if (item == null)
                    continue;

                // The displayed price is the currency code and the store's price string joined by
                // a space.
                item.SetServerPrice(sku.priceCurrencyCode + " " + sku.price);
            }

            initialized = true;

            Platform.SafeCallback(_initializeCallback, "success");
        }

        /// <summary>
        /// Query failure resets initialized and hands the error to the initialize callback.
        /// </summary>
        private void queryInventoryFailedEvent(string error)
        {
            Debugger.LogWarning("queryInventoryFailedEvent : " + error);
            initialized = false;

            Platform.SafeCallback(_initializeCallback, error);
        }

        /// <summary>
        /// Sends the receipt for validation with the item's price, a fixed "USD" currency, and the
        /// order and product ids. For a consumable, the caller's callback goes into the consume
        /// queue, so "success" arrives only after the consume succeeds. A non-consumable reports
        /// "success" at once. Either way the field is cleared so the next Purchase passes its
        /// assert.
        /// </summary>
        private void purchaseSucceededEvent(GooglePurchase purchase)
        {
            Debugger.Log("purchaseSucceededEvent: " + purchase.productId);
            Debugger.Assert(purchase_item != null);

            Dictionary<string, string> eventValues = new Dictionary<string, string>();
            eventValues.Add("orderID", purchase.orderId);
            eventValues.Add("item", purchase.productId);

            AppsFlyerManager.validateReceipt(Context.BMPlatform.storeKey, purchase.originalJson, purchase.signature, purchase_item.price, "USD", eventValues);

            if (purchase_item != null && purchase_item.consumable)
            {
                Consume(purchase_item, _purchaseCallback);

                _purchaseCallback = null;
            }
            else
            {
                Platform.SafeCallback(_purchaseCallback, "success");
                _purchaseCallback = null;
            }
            DWATTHelper.logEvent("UncleBill.Buy.GooglePlayStoreAPI", new object[] { purchase.productId, purchase.orderId, purchase.originalJson });
        }

        private void purchaseFailedEvent(string error)
        {
            Debugger.LogWarning("purchaseFailedEvent: " + error);
            Debugger.Assert(purchase_item != null);

            // 이미 구매한 제품인데 startSetup 에서 getPurchase 후 소비에 실패했을 경우 소비되어있지 않은 것으로 판단해
            // 재구매시 발생하는 예외처리
            if ((error.IndexOf("Item Already Owned") != -1 || error.IndexOf("you have attempted to purchase an item that has already been purchased") != -1)
                && purchase_item != null)
            {
                // The already-owned item is treated as bought: a consumable is consumed now with
                // the caller's callback, and anything else reports "success".
                if (purchase_item.consumable)
                {
                    Consume(purchase_item, _purchaseCallback);
                    _purchaseCallback = null;
                }
                else
                {
                    Platform.SafeCallback(_purchaseCallback, "success");
                    _purchaseCallback = null;
                }
            }
            else
            {
                // Any other error is passed to the caller as is, and the callback is cleared so a
                // new purchase can start.
                Platform.SafeCallback(_purchaseCallback, error);
                _purchaseCallback = null;
            }
        }

        /// <summary>
        /// Handles the result for nowConsumeBinder, the only outstanding request. With a callback,
        /// the caller gets "success" and the wallet is not touched here. Without one, the consume
        /// was queued from the inventory query and the item is granted here.
        /// </summary>
        void consumePurchaseSucceededEvent(GooglePurchase purchase)
        {
            Debugger.Assert(nowConsumeBinder != null, "consumePurchaseSucceededEvent : nowConsumeBinder is null");
            Debugger.Assert(willConsumeBinder != null, "consumePurchaseSucceededEvent : willConsumeBinder is null");

            if (nowConsumeBinder.purchaseCallback != null)
            {
                Debugger.Log("consumePurchaseSucceededEvent : " + purchase.ToString());
                Platform.SafeCallback(nowConsumeBinder.purchaseCallback, "success");
                nowConsumeBinder.purchaseCallback = null;
            }
            else
            {
                Debugger.Log("consumePurchaseSucceededEvent(case : callback is null[maybe from queryInventory]) : " + purchase.ToString());
                Wallet.Gain(nowConsumeBinder.item, "iap");
            }

            // The finished binder must be removed before NextConsume, or the same item would be
            // sent again.
            willConsumeBinder.Remove(nowConsumeBinder);
            NextConsume();
        }

        /// <summary>
        /// With a callback, the error goes to the caller. Consumes queued from the inventory query
        /// only log and grant nothing. Either way the queue still moves on, so one failure does not
        /// block later items.
        /// </summary>
        void consumePurchaseFailedEvent(string error)
        {
            Debugger.Assert(nowConsumeBinder != null, "consumePurchaseSucceededEvent : nowConsumeBinder is null");
            Debugger.Assert(willConsumeBinder != null, "consumePurchaseSucceededEvent : willConsumeBinder is null");

            if (nowConsumeBinder.purchaseCallback != null)
            {
                Debugger.LogWarning("consumePurchaseFailedEvent : " + error);
                Platform.SafeCallback(nowConsumeBinder.purchaseCallback, error);
                nowConsumeBinder.purchaseCallback = null;
            }
            else
            {
                Debugger.LogWarning("consumePurchaseFailedEvent(case : callback is null[maybe from queryInventory]) : " + error);
            }

            willConsumeBinder.Remove(nowConsumeBinder);
            NextConsume();
        }

        /// <summary>
        /// Enqueues the item and sends the request at once only when no consume is running;
        /// otherwise NextConsume sends it once earlier entries finish.
        /// </summary>
        private void Consume(ShopItem item, System.Action<string> callback = null)
        {
            Debugger.Assert(item != null, "ShopItem is null at Consume");
            Debugger.Assert(willConsumeBinder != null, "Consume : willConsumeBinder is null");

            ConsumeBinder binder = new ConsumeBinder(item, callback);
            willConsumeBinder.Add(binder);

            if (!isDoingConsume)
            {
                nowConsumeBinder = binder;
                GoogleIAB.consumeProduct(item.GetPriceID());
                isDoingConsume = true;
            }
        }

        /// <summary>
        /// Runs after each consume result. An empty queue puts the API back in the idle state;
        /// otherwise the head of the queue is sent.
        /// </summary>
        private void NextConsume()
        {
            Debugger.Assert(willConsumeBinder != null, "NextConsume : willConsumeBinder is null");

            if (willConsumeBinder.Count == 0)
            {
                nowConsumeBinder = null;
                isDoingConsume = false;
                return;
            }

            nowConsumeBinder = willConsumeBinder[0];
            GoogleIAB.consumeProduct(nowConsumeBinder.GetPriceID());
            isDoingConsume = true;
        }
    }
}
