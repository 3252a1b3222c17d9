// Stand-in for the Adjust SDK (com.adjust.sdk), an ad attribution and measurement service. It sends
// nothing: events keep their token and revenue, tracking does nothing, and as there is no Google
// Play service there is no advertising id (the callback gets null).
using System;

namespace com.adjust.sdk
{
	public class AdjustEvent
	{
		public string eventToken { get; }
		public double? revenue { get; private set; }
		public string currency { get; private set; }

		public AdjustEvent(string eventToken) { this.eventToken = eventToken; }

		public void setRevenue(double amount, string currency)
		{
			revenue = amount;
			this.currency = currency;
		}
	}

	public static class Adjust
	{
		public static void trackEvent(AdjustEvent adjustEvent) { }

		public static void getGoogleAdId(Action<string> onDeviceIdsRead) { onDeviceIdsRead(null); }
	}
}
