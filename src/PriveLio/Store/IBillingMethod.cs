using System;

namespace PriveLio.Store
{
	// A store's billing: GooglePlayStoreAPI or AmazonStoreAPI. Results are "success" or an error.
	public interface IBillingMethod
	{
		void Initialize(Action<string> callback);
		void Purchase(string productIdentifier, bool consumable, Action<string> callback);
		void RestoreAllTransactions(Action<string[]> callback);
		void OpenStore(string storeParam = null, bool reviewPage = false);
		void SearchStore(string keyword);
	}
}
