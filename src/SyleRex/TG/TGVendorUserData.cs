/*
 * Reads and writes JObject content keyed by a string through a VendorUserDataController, and each
 * call is gated on CheckLogInComplete rather than the init check used elsewhere. The synchronous
 * getter returns null when the check fails. The remote getter and the setter wrap their callbacks
 * with SafeCallback.Wrap and also hand the wrapped fail callback to the check.
 */
using System;
using Newtonsoft.Json.Linq;
using SyleRex.TG.Mediator;
using SyleRex.TG.Mediator.Utils;
using SyleRex.TG.Tools;

namespace SyleRex.TG
{
	public static class TGVendorUserData
	{
	    private static VendorUserDataController controller;

	    public static JObject GetVendorUserData(string key)
	    {
	        if(!SdkStateChecker.CheckLogInComplete("get vendor user data", null))
	            return null;
	        return controller.GetVendorUserData(key);
	    }

	    public static void GetVendorUserDataRemote(string key, Action<JObject> onSuccess, Action<Exception> onFail)
	    {
	        if(!SdkStateChecker.CheckLogInComplete("get vendor user data remote", SafeCallback.Wrap(onFail)))
	            return;
	        controller.GetVendorUserDataRemote(key, SafeCallback.Wrap(onSuccess), SafeCallback.Wrap(onFail));
	    }

	    public static void SetVendorUserData(string key, JObject content, Action onSuccess, Action<Exception> onFail)
	    {
	        if(!SdkStateChecker.CheckLogInComplete("set vendor user data", SafeCallback.Wrap(onFail)))
	            return;
	        controller.SetVendorUserData(key, content, SafeCallback.Wrap(onSuccess), SafeCallback.Wrap(onFail));
	    }
	}
}
