/*
 * Carries one push notification's campaign id, push id and a map of string extras.
 */
using System.Collections.Generic;

namespace TuneSDK
{
    public class TunePushInfo
    {
        public string campaignId;
        public string pushId;
        public Dictionary<string, string> extrasPayload;

        /// <summary>
        /// Stores each argument directly, so a null argument leaves its field null and the extras
        /// map is shared with the caller.
        /// </summary>
        public TunePushInfo(string campaignId, string pushId, Dictionary<string, string> extrasPayload)
        {
            this.campaignId = campaignId;
            this.pushId = pushId;
            this.extrasPayload = extrasPayload;
        }
    }
}
