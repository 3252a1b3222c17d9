// Stand-in for the device's in-app billing service (the app store's payment sheet). The store is
// not rebuilt: nobody pays here, so every purchase answers unpaid (no order, no receipt) and there
// are never paid purchases waiting to be consumed. Purchases asked for are kept in Requested.
using System;
using System.Collections.Generic;

namespace Billing
{
	public static class StoreBilling
	{
		/// <summary>The store's answer to one purchase.</summary>
		public class Result
		{
			public string productId;
			public bool isPaid;
			public string orderId;
			public string receipt;
		}

		/// <summary>The product ids asked for, in order.</summary>
		public static readonly List<string> Requested = new List<string>();

		/// <summary>Shows the store's payment for a product; the answer is unpaid.</summary>
		public static void Purchase(string productId, Action<Result> onResult)
		{
			lock (Requested) Requested.Add(productId);
			onResult(new Result { productId = productId, isPaid = false });
		}

		/// <summary>Paid purchases not yet consumed: none, as nothing is paid.</summary>
		public static List<Result> GetUnconsumedPurchases()
		{
			return new List<Result>();
		}

		/// <summary>Marks a paid purchase as delivered.</summary>
		public static void Consume(Result purchase)
		{
		}
	}
}
