/*
 * Notification providers a Sonar call can target; only one member is defined.
 */
using IRT;
using Net.Sylerex.Services.Shared;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;

namespace Net.Sylerex.Services.Sonar {
public enum NotificationProvider
{
    OneSignal = 0
}
}
