/*
 * Reports the device's current connection type as a short string. It returns "NONE" when
 * unreachable and "WIFI" on a local network. On carrier data it asks a TelephonyManager Java
 * object for the Android network type and maps that code to a name. The Java object is created on
 * the first carrier-data query and reused afterwards.
 */
using UnityEngine;
using System.Collections.Generic;

namespace SyleRex.TG.Mediator.Analytics
{
	public class NetworkDetection
	{
		private bool initialized = false;
		private AndroidJavaObject telephonyManager;

		/// <summary>
		/// Keys are AndroidNetworkType values cast to int; codes absent here fall back to their
		/// decimal text.
		/// </summary>
		private Dictionary<int, string> androidNetworkTypeMap = new Dictionary<int, string>()
		{
			{(int)AndroidNetworkType.NETWORK_TYPE_1xRTT	,	"1xRTT"},
			{(int)AndroidNetworkType.NETWORK_TYPE_CDMA	,	"CDMA"},
			{(int)AndroidNetworkType.NETWORK_TYPE_EDGE	,	"EDGE"},
			{(int)AndroidNetworkType.NETWORK_TYPE_EHRPD	,	"EHRPD"},
			{(int)AndroidNetworkType.NETWORK_TYPE_EVDO_0,	"EVDO_0"},
			{(int)AndroidNetworkType.NETWORK_TYPE_EVDO_A,	"EVDO_A"},
			{(int)AndroidNetworkType.NETWORK_TYPE_EVDO_B,	"EVDO_B"},
			{(int)AndroidNetworkType.NETWORK_TYPE_GPRS	,	"GPRS"},
			{(int)AndroidNetworkType.NETWORK_TYPE_HSDPA	,	"HSDPA"},
			{(int)AndroidNetworkType.NETWORK_TYPE_HSPA	,	"HSPA"},
			{(int)AndroidNetworkType.NETWORK_TYPE_HSPAP	,	"HSPAP"},
			{(int)AndroidNetworkType.NETWORK_TYPE_HSUPA	,	"HSUPA"},
			{(int)AndroidNetworkType.NETWORK_TYPE_IDEN	,	"IDEN"},
			{(int)AndroidNetworkType.NETWORK_TYPE_LTE	,	"LTE"},
			{(int)AndroidNetworkType.NETWORK_TYPE_UMTS	,	"UMTS"},
			{(int)AndroidNetworkType.NETWORK_TYPE_UNKNOWN,	UNKNOWN}
		};

		void Initialize()
		{
			if (!initialized)
			{
				telephonyManager = new AndroidJavaObject("android.telephony.TelephonyManager");
				// Set only after the Java object is created, so a throwing constructor leaves this
				// false and the next query retries.
				initialized = true;
			}

		}

		const string UNKNOWN = "UNKNOWN";

		public string GetNetworkType()
		{
			switch (Application.internetReachability)
			{
				case NetworkReachability.NotReachable:
					return "NONE";
				case NetworkReachability.ReachableViaCarrierDataNetwork:
				{
					int networkType;
					string strType = UNKNOWN;
					try
					{
						Initialize();
						// Any exception from Initialize or from the getNetworkType call is caught
						// below and reported as UNKNOWN.
						networkType = telephonyManager.Call<int>("getNetworkType");
						// An unmapped code N comes back as its digits, e.g. "N" rather than
						// UNKNOWN.
						if (!androidNetworkTypeMap.TryGetValue(networkType, out strType))
							strType = networkType.ToString();
					}
					catch
					{
						strType = UNKNOWN;
					}
					return strType;
					}
				case NetworkReachability.ReachableViaLocalAreaNetwork:
					return "WIFI";
			}

			// Reached only for reachability values the switch does not list.
			return UNKNOWN;
		}
	}
}
