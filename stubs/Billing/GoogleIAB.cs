// Stand-in for Prime31's Google Play in-app billing plugin (GoogleIAB / GoogleIABManager; billing service, not rebuilt here): every purchase fails as unpaid.
using System;
using UnityEngine;

namespace Prime31
{
	public class GooglePurchase
	{
		public string productId;
	}

	public static class GoogleIABManager
	{
		public static event Action<GooglePurchase> purchaseSucceededEvent;
		public static event Action<string, int> purchaseFailedEvent;

		internal static void PurchaseFailed(string error, int response)
		{
			if (purchaseFailedEvent != null)
				purchaseFailedEvent(error, response);
		}
	}

	public static class GoogleIAB
	{
		// Google Play billing response code USER_CANCELED.
		const int ResponseUserCanceled = 1;

		public static void purchaseProduct(string sku, string developerPayload = "")
		{
			Debug.Log("Billing: purchase of " + sku);
			ServiceQueue.Later(1, () =>
			{
				GoogleIABManager.PurchaseFailed("Purchase of " + sku + " not paid: no billing service here", ResponseUserCanceled);
			});
		}
	}
}
