/*
 * Secondary ID kinds, each with a short Description string, covering a primary ID, identity
 * providers, platforms and test. UNKNOWN is the zero value. Descriptions differ from member names,
 * for example "id" for PRIMARY and "agc" for IDP_APPLEGAMECENTER, so matching by string must go
 * through the attribute.
 */
namespace SyleRex.TG
{
	public enum SecondaryIdType
	{
		[System.ComponentModel.Description("unknown")]
		UNKNOWN,
		[System.ComponentModel.Description("id")]
		PRIMARY,
		[System.ComponentModel.Description("facebook")]
		IDP_FACEBOOK,
		[System.ComponentModel.Description("email")]
		IDP_EMAIL,
		[System.ComponentModel.Description("agc")]
		IDP_APPLEGAMECENTER,
		[System.ComponentModel.Description("gplay")]
		IDP_GOOGLE_PLAY,
		[System.ComponentModel.Description("ios")]
		PLATFORM_IOS,
		[System.ComponentModel.Description("android")]
		PLATFORM_ANDROID,
		[System.ComponentModel.Description("mac")]
		PLATFORM_MAC,
		[System.ComponentModel.Description("win")]
		PLATFORM_WINDOWS,
		[System.ComponentModel.Description("lin")]
		PLATFORM_LINUX,
		[System.ComponentModel.Description("wgl")]
		PLATFORM_WEBGL,
		[System.ComponentModel.Description("test")]
		TEST
	}
}
