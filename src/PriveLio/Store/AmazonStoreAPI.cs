/*
 * Connects the game's billing interface to the Amazon in-app purchasing plugin. Initialize
 * registers four response listeners and then, deferred through TaskManager, requests product data
 * for the cash-priced shop items. The product-data response sets server prices, disables
 * unavailable items, updates the inventory and reports through the stored initialize callback.
 * Purchase stores its callback in a field that PurchaseResponseHandler later calls, so a newer
 * purchase replaces the earlier caller. Dispose removes the same four listeners that Initialize
 * added.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using com.amazon.device.iap.cpt;

namespace PriveLio.Store
{
    public class AmazonStoreAPI : IBillingMethod, IDisposable {

        /// <summary>
        /// These callbacks are held between a request and its asynchronous response. Each new call
        /// overwrites the one held before.
        /// </summary>
        private Action<string> _initializeCallback;
        private Action<string[]> _restoreTransactionCallback;
        private Action<string> _purchaseCallback;

        public AmazonStoreAPI()
        {
        }

        #region IBillingMethod implementation

        public void Initialize(Action<string> callback)
        {
            Diagnostics.Debugger.Log("AmazonStoreAPI.Initialize");

            // The callback is stored because the result arrives later, either from the empty-shop
            // branch below or from the product-data response path.
            _initializeCallback = callback;

            // Register callbacks
            var iap = AmazonIapV2Impl.Instance;
            // The listeners are registered before GetProductData is called below, so its response
            // reaches GetProductDataResponseHandler.
            iap.AddGetPurchaseUpdatesResponseListener(this.GetPurchaseUpdatesResponseEvent);
            iap.AddGetUserDataResponseListener(this.GetUserDataResponseHandler);
            iap.AddGetProductDataResponseListener(this.GetProductDataResponseHandler);
            iap.AddPurchaseResponseListener(this.PurchaseResponseHandler);

            TaskManager.DoNextFrame(() => {

                // With no shop items there is nothing to query, so success is reported directly
                // and no request is sent.
                if (Context.UncleBill.shopItems.Length == 0) {
                    Platform.SafeCallback(_initializeCallback, "success");
                }
                else
                {
                    List<string> skuList = new List<string>();
                    foreach (ShopItem item in Context.UncleBill.shopItems)
                    {
                        // Only cash-priced items are requested. An item with an empty price ID is
                        // logged and skipped, so it never receives a server price.
                        if (item.IsCashPrice())
                        {
                            var priceID = item.GetPriceID();
                            if (!String.IsNullOrEmpty(priceID))
                            {
                                skuList.Add(priceID);
                                Diagnostics.Debugger.Log("SKU Request : " + item.id + " : " + item.GetPriceID());
                            }
                            else
                            {
                                Debug.LogError("PriceID for Item " + item.id + " is empty!");
                            }
                        }
                    }

                    var skuInput = new SkusInput();
                    skuInput.Skus = skuList; // skuList is List<string>

                    // The answer arrives through GetProductDataResponseHandler, which completes
                    // initialization. If every item was skipped, the request still goes out with
                    // an empty SKU list.
                    iap.GetProductData(skuInput); 
                }
            }, 1);
        }

        private void GetUserDataResponseHandler(GetUserDataResponse args)
        {

        }

        private void PurchaseResponseHandler(PurchaseResponse args)
        {
            string status = args.Status;
            // Any status other than the literal SUCCESSFUL is passed unchanged to the purchase
            // callback as the failure text.
            if (status == "SUCCESSFUL") {
                Diagnostics.Debugger.Log("purchaseSuccessfulEvent: " + args.PurchaseReceipt);
                Platform.SafeCallback(_purchaseCallback,"success");
            } else {
                Diagnostics.Debugger.LogError("purchaseFailedEvent: " + args.Status);
                Platform.SafeCallback(_purchaseCallback,args.Status);
            }
        }

        private void GetProductDataResponseHandler(GetProductDataResponse args)
        {
            // Null entries in the product map are dropped, so itemDataRequestFinishedEvent sees
            // only real products.
            List<ProductData> availableProducts = new List<ProductData>();
            foreach (var productData in args.ProductDataMap.Values) {
                if (productData != null) {
                    availableProducts.Add(productData);
                }
            }

            List<string> unavailableSkus = args.UnavailableSkus; // List<string>
            itemDataRequestFinishedEvent(unavailableSkus, availableProducts);

        }

        private void GetPurchaseUpdatesResponseEvent(GetPurchaseUpdatesResponse args)
        {
        }

        public void Dispose()
        {
            Diagnostics.Debugger.Log("AmazonStoreAPI.Dispose");

            var iap = AmazonIapV2Impl.Instance;
            iap.RemoveGetPurchaseUpdatesResponseListener(this.GetPurchaseUpdatesResponseEvent);
            iap.RemoveGetUserDataResponseListener(this.GetUserDataResponseHandler);
            iap.RemoveGetProductDataResponseListener(this.GetProductDataResponseHandler);
            iap.RemovePurchaseResponseListener(this.PurchaseResponseHandler);
        }

        public void Purchase(string productIdentifier, bool consumable, Action<string> callback)
        {
            _purchaseCallback = callback;
            var SKU = new SkuInput();
            SKU.Sku = productIdentifier;
            // The result comes later through PurchaseResponseHandler. Only the request ID is
            // logged here.
            var requestOutput = AmazonIapV2Impl.Instance.Purchase(SKU);

            string requestId = requestOutput.RequestId;
            Diagnostics.Debugger.Log("AmazonStoreAPI.Purchase - requestID : " + requestId);
        }

        public void RestoreAllTransactions(Action<string[]> callback)
        {
            Debug.LogWarning("AmazonStoreAPI.RestoreAllTransactions is unsupported on Amazon Store");
            // Callers are still answered, deferred through TaskManager, with a null array instead
            // of a list of SKUs.
            TaskManager.DoNextFrame( () => {
                Platform.SafeCallback(callback , (string[])null); 
            } , 1);
        }

        public void OpenStore(string storeParam = null, bool reviewPage = false)
        {
            // The URL is built from the bundle identifier alone. storeParam and reviewPage do not
            // change it.
            Application.OpenURL("amzn://apps/android?p=" + NativeInterface.GetBundleIdentifier());
        }

        public void SearchStore(string keyword)
        {
            Application.OpenURL("amzn://apps/android?s="+ keyword + "&showAll=1");
        }

        #endregion

        #region Device Native Events

        private void itemDataRequestFailedEvent()
        {
            Diagnostics.Debugger.Log("itemDataRequestFailedEvent");

            // Cash purchases are disabled, and the initialize callback receives a failure string
            // instead of success.
            UncleBill.DisableCashPurchase();
            Platform.SafeCallback(_initializeCallback, "itemDataRequestFailed");
        }

        // Event Listener 에서 자동 호출된다.
        private void itemDataRequestFinishedEvent(List<string> unavailableSkus, List<ProductData> availableItems)
        {
            // This is reached from GetProductDataResponseHandler and finishes the initialization
            // that Initialize started.
            Diagnostics.Debugger.Log("itemDataRequestFinishedEvent. unavailable skus: "
                                + unavailableSkus.Count
                                + ", avaiable items: "
                                + availableItems.Count);

            foreach (ProductData itemData in availableItems) {
                Diagnostics.Debugger.Log(string.Format("avail product - ID: {0} Price: {1}", itemData.Sku, itemData.Price));
            }

            var platformContext = Platform.Info;
            var uncleBillContext = platformContext.GetComponent<UncleBillContext>();

            // 서버가 정보를 주는 제품 목록을 갱신하고 PricePoint를 갱신한다.
            List<string> availableSkuList = new List<string>();
            foreach (ProductData itemData in availableItems) {
                // Each SKU that Amazon returned overwrites its shop item's price with the server
                // price. The SKU is also collected for the inventory update.
                ShopItem shopItem = uncleBillContext.GetShopItemByPriceID(itemData.Sku);
                shopItem.SetServerPrice(itemData.Price);
                availableSkuList.Add(itemData.Sku);
            }

            // For example, with 0 products all cash purchases are disabled and the unavailable
            // list is ignored. With 3 products and 1 unavailable SKU, only that one item is
            // disabled.
            if (availableItems.Count == 0) {
                // 아무 제품도 구매할 수 없는 상황인 경우 구매 기능을 막아놔야 한다.
                UncleBill.DisableCashPurchase();
            } else {
                // 서버에서 unavailable시키는 상품들은 구매 허용 목록에서 지워준다.
                foreach (string unavailSku in unavailableSkus) {
                    UncleBill.DisableShopItemByPriceID(unavailSku);
                }
            }

            // availableSkuList는 List<string> 이다.
            UncleBill.UpdateInventory(availableSkuList.ToArray());

            // Success is reported even when no product was available. The disabled state set above
            // is the only sign of that.
            Platform.SafeCallback( _initializeCallback , "success" );
        }

        private void purchaseFailedEvent(string reason)
        {
            Diagnostics.Debugger.LogError("purchaseFailedEvent: " + reason);

            // This matches the failure branch of PurchaseResponseHandler: the reason text becomes
            // the callback argument.
            Platform.SafeCallback( _purchaseCallback , reason );
        }

        private void purchaseSuccessfulEvent(PurchaseReceipt receipt)
        {
            Diagnostics.Debugger.Log("purchaseSuccessfulEvent: " + receipt);

            // Only the word success is reported. The receipt is logged but not passed on.
            Platform.SafeCallback( _purchaseCallback , "success" );
        }

        private void purchaseUpdatesRequestFailedEvent()
        {
            Diagnostics.Debugger.Log("purchaseUpdatesRequestFailedEvent");
            
            // A failed purchase-updates request is reported through the purchase callback, not
            // through a restore callback.
            Platform.SafeCallback( _purchaseCallback , "purchaseUpdatesRequestFailed" );
        }

        private void purchaseUpdatesRequestSuccessfulEvent(List<string> revokedSkus, List<PurchaseReceipt> receipts)
        {
            Diagnostics.Debugger.Log("purchaseUpdatesRequestSuccessfulEvent. revoked skus: " + revokedSkus.Count);
            foreach (PurchaseReceipt receipt in receipts) {
                Diagnostics.Debugger.Log(receipt.ToString());
            }
            // The SKUs of the returned receipts go to UpdateInventory, while revokedSkus is only
            // counted in the log. For example, receipts for A and B give the array [A, B].
            string[] latestSKUList = receipts.ConvertAll<string>(item=>item.Sku).ToArray();
            UncleBill.UpdateInventory(latestSKUList);
        }

        private void onSdkAvailableEvent(bool isTestMode)
        {
            Debug.Log("AmazonStoreAPI.onSdkAvailableEvent. isTestMode: " + isTestMode);
        }

        private void onGetUserIdResponseEvent(string userId)
        {
            Diagnostics.Debugger.Log("onGetUserIdResponseEvent: " + userId);
        }

        #endregion

    }
}
