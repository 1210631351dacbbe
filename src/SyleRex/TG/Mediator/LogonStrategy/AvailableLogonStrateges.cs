namespace SyleRex.TG.Mediator.LogonStrategy
{
	///<summary>Enumerates built-in logon strategies</summary>
	public enum AvailableLogonStrateges
	{
		///<summary>Emits FingerPrintData by advertising identifiers</summary>
		AdvertisingBinding,

		///<summary>Emits FingerPrintData by device identifiers</summary>
		DeviceBinding,

		///<summary>Emits FingerPrintData with consistent device-generated uid</summary>
		RandomSid,

		///<summary>Emits FingerPrintData provided by delegate</summary>
		Custom
	}
}
