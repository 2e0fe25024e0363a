// Stand-in for the Amazon In-App Purchasing plugin for Unity (com.amazon.device.iap.cpt:
// IAmazonIapV2, AmazonIapV2Impl, inputs, responses, listener delegates). AmazonException is in src.
// No Amazon Appstore here: every requested sku is listed with an empty price (the game then shows its
// own), every purchase answers FAILED, nothing is owned and no user is known.
using System.Collections.Generic;
using UnityEngine;

namespace com.amazon.device.iap.cpt
{
    public sealed class SkuInput { public string Sku { get; set; } }
    public sealed class SkusInput { public List<string> Skus { get; set; } }
    public sealed class RequestOutput { public string RequestId { get; set; } }

    public sealed class ProductData
    {
        public string Sku { get; set; }
        public string Price { get; set; }
    }

    public sealed class PurchaseReceipt
    {
        public string Sku { get; set; }
        public override string ToString() => "PurchaseReceipt " + Sku;
    }

    public sealed class PurchaseResponse
    {
        public string RequestId { get; set; }
        public string Status { get; set; }
        public PurchaseReceipt PurchaseReceipt { get; set; }
    }

    public sealed class GetProductDataResponse
    {
        public string RequestId { get; set; }
        public string Status { get; set; }
        public Dictionary<string, ProductData> ProductDataMap { get; set; }
        public List<string> UnavailableSkus { get; set; }
    }

    public sealed class GetPurchaseUpdatesResponse
    {
    }

    public sealed class GetUserDataResponse
    {
    }

    public delegate void PurchaseResponseDelegate(PurchaseResponse eventName);
    public delegate void GetProductDataResponseDelegate(GetProductDataResponse eventName);
    public delegate void GetPurchaseUpdatesResponseDelegate(GetPurchaseUpdatesResponse eventName);
    public delegate void GetUserDataResponseDelegate(GetUserDataResponse eventName);

    public interface IAmazonIapV2
    {
        RequestOutput GetProductData(SkusInput skusInput);
        RequestOutput Purchase(SkuInput skuInput);
        void AddPurchaseResponseListener(PurchaseResponseDelegate responseDelegate);
        void RemovePurchaseResponseListener(PurchaseResponseDelegate responseDelegate);
        void AddGetProductDataResponseListener(GetProductDataResponseDelegate responseDelegate);
        void RemoveGetProductDataResponseListener(GetProductDataResponseDelegate responseDelegate);
        void AddGetPurchaseUpdatesResponseListener(GetPurchaseUpdatesResponseDelegate responseDelegate);
        void RemoveGetPurchaseUpdatesResponseListener(GetPurchaseUpdatesResponseDelegate responseDelegate);
        void AddGetUserDataResponseListener(GetUserDataResponseDelegate responseDelegate);
        void RemoveGetUserDataResponseListener(GetUserDataResponseDelegate responseDelegate);
    }

    public sealed class AmazonIapV2Impl : IAmazonIapV2
    {
        public static IAmazonIapV2 Instance { get; } = new AmazonIapV2Impl();

        int nextRequest;
        PurchaseResponseDelegate purchase;
        GetProductDataResponseDelegate productData;
        GetPurchaseUpdatesResponseDelegate purchaseUpdates;
        GetUserDataResponseDelegate userData;

        string NewRequestId() => "request-" + (++nextRequest);

        public RequestOutput GetProductData(SkusInput skusInput)
        {
            var id = NewRequestId();
            var skus = skusInput?.Skus ?? new List<string>();
            Debug.Log("AmazonIapV2.GetProductData (stand-in): " + string.Join(",", skus) + " listed, no prices");
            var map = new Dictionary<string, ProductData>();
            foreach (var sku in skus) map[sku] = new ProductData { Sku = sku, Price = string.Empty };
            productData?.Invoke(new GetProductDataResponse
            {
                RequestId = id, Status = "SUCCESSFUL", ProductDataMap = map, UnavailableSkus = new List<string>()
            });
            return new RequestOutput { RequestId = id };
        }

        public RequestOutput Purchase(SkuInput skuInput)
        {
            var id = NewRequestId();
            Debug.Log("AmazonIapV2.Purchase (stand-in) " + skuInput?.Sku + ": FAILED");
            purchase?.Invoke(new PurchaseResponse { RequestId = id, Status = "FAILED" });
            return new RequestOutput { RequestId = id };
        }

        public void AddPurchaseResponseListener(PurchaseResponseDelegate d) => purchase += d;
        public void RemovePurchaseResponseListener(PurchaseResponseDelegate d) => purchase -= d;
        public void AddGetProductDataResponseListener(GetProductDataResponseDelegate d) => productData += d;
        public void RemoveGetProductDataResponseListener(GetProductDataResponseDelegate d) => productData -= d;
        public void AddGetPurchaseUpdatesResponseListener(GetPurchaseUpdatesResponseDelegate d) => purchaseUpdates += d;
        public void RemoveGetPurchaseUpdatesResponseListener(GetPurchaseUpdatesResponseDelegate d) => purchaseUpdates -= d;
        public void AddGetUserDataResponseListener(GetUserDataResponseDelegate d) => userData += d;
        public void RemoveGetUserDataResponseListener(GetUserDataResponseDelegate d) => userData -= d;
    }
}
