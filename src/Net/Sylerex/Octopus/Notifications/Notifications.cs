/*
 * Declares notification shapes: an auth notification that adds IP, country and city strings to
 * Notification, plus enums for login method, notification class and demotion method.
 */
using IRT;
using IRT.Transport;
using IRT.Transport.Client;
using Net.Sylerex.Octopus.Common;

namespace Net.Sylerex.Octopus.Notifications {
	
	
	[Newtonsoft.Json.JsonConverterAttribute(typeof(AuthNotification_JsonNetConverter))]
	public interface AuthNotification : Notification {
		string Ip { get; set; }
		string Country { get; set; }
		string City { get; set; }
	}
	
	public enum AuthLoginMethod : int {
		Email = 0,
		Gmail = 1,
	}
	/// <summary>
	/// Classes are numbered 0 to 12, and Auth, at 0, is the default.
	/// </summary>
	public enum Class : int {
		Auth = 0,
		Space = 1,
		AppsManagement = 2,
		AppConfig = 3,
		AppTraits = 4,
		Economy = 5,
		Analytics = 6,
		Marketing = 7,
		Multiplayer = 8,
		Integrations = 9,
		Files = 10,
		Support = 11,
		LiveOps = 12,
	}
	public enum DemotedMethod : int {
		Rollback = 0,
		Close = 1,
	}
}
