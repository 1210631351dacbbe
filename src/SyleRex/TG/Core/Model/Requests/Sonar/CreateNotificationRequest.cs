/*
 * Builds requests for a notification service: creating a notification for a list of recipients,
 * retrieving one by id, and cancelling one with DELETE. CreateNotificationRequest fixes its JSON
 * body at construction in a private body class whose fields map to snake_case names through
 * JsonProperty. BaseRequest.UpdateBody later serializes that body object. All three requests
 * authenticate with the bearer token from BaseRequestWithJWT.
 */
using System;
using System.Collections.Specialized;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using SyleRex.TG.Core.Net;
using System.Collections.Generic;
using SyleRex.TG.Core.Model.Responses.Sonar;
using Newtonsoft.Json;

namespace SyleRex.TG.Core.Model.Requests.Sonar
{
    public class CreateNotificationRequest : BaseRequestWithJWT<CreateNotificationResponse>
    {
       /// <summary>
       /// Serialized as an object with a "fingerprint_ids" array, nested under "recipients" in the
       /// body.
       /// </summary>
       public class NotificationRecipients {

                [JsonProperty("fingerprint_ids")]
                public List<Guid> FingerprintIds;
            }
            
            /// <summary>
            /// Title and message are dictionaries that become "headings" and "contents"; their keys
            /// and values are passed through unchanged.
            /// </summary>
            private class CreateNotificationRequestBody
            {
                [JsonProperty("contents")]
                [SuppressMessage("ReSharper", "InconsistentNaming")]
                public readonly Dictionary<string, string> Contents;

                [JsonProperty("headings")]
                [SuppressMessage("ReSharper", "InconsistentNaming")]
                public readonly Dictionary<string, string> Headings;

                [JsonProperty("recipients")]
                [SuppressMessage("ReSharper", "InconsistentNaming")]
                public NotificationRecipients Recipients;

                [JsonProperty("data")]
                [SuppressMessage("ReSharper", "InconsistentNaming")]
                public readonly Dictionary<string, string> Data;

                [JsonProperty("url")]
                [SuppressMessage("ReSharper", "InconsistentNaming")]
                public readonly string Url;

                [JsonProperty("send_after")]
                [SuppressMessage("ReSharper", "InconsistentNaming")]
                public readonly string SendAfter;

                [JsonProperty("collapse_id")]
                public readonly string CollapseId;

                public CreateNotificationRequestBody(Dictionary<string, string> title, Dictionary<string, string> message,
                        DateTime time, string url, Dictionary<string, string> data, string collapseId, List<Guid> recipients)
                {
                    Headings = title;
                    Contents = message;
                    Url = url;
                    Data = data;
                    // ToUniversalTime treats Unspecified kind as local. The format keeps whole
                    // seconds and then writes a literal ".0Z[UTC]", so a UTC time of 09:05:03.7
                    // becomes ...T09:05:03.0Z[UTC].
                    SendAfter = time.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ss.0Z[UTC]", CultureInfo.InvariantCulture);
                    CollapseId = collapseId;
                    // The recipients list is copied, so later changes to the caller's list do not
                    // alter the body; a null list makes the List constructor throw
                    // ArgumentNullException.
                    Recipients = new NotificationRecipients()
                    {
                        FingerprintIds = new List<Guid>(recipients)
                    };
                }
            }

            /// <summary>
            /// Built once in the constructor, so every serialization of this request sends the same
            /// content.
            /// </summary>
            readonly CreateNotificationRequestBody body;

        public CreateNotificationRequest(Dictionary<string, string> title, Dictionary<string, string> message, DateTime time, string url, Dictionary<string, string> data, string collapseId, List<Guid> recipients, string jwt) : base(jwt)
		{
	         body = new CreateNotificationRequestBody(title, message, time, url, data, collapseId, recipients);
		}

		public override HTTPMethod Method { get { return HTTPMethod.POST; } }

		public override string Path { get { return "notifications"; } }

		protected override object RequestData => body;
	}

	/// <summary>
	/// Fetches one notification with GET on notifications/{id}, appending the id string as given.
	/// </summary>
	public class RetrieveNotificationRequest : BaseRequestWithJWT<RetrievedNotificationResponse>
	{
		private readonly string notifcationId;

		public RetrieveNotificationRequest(string notifcationId, string jwt) : base(jwt)
		{
			this.notifcationId = notifcationId;
		}

		public override HTTPMethod Method { get { return HTTPMethod.GET; } }

		public override string Path { get { return "notifications/" + this.notifcationId; } }

		public override NameValueCollection Parameters
		{
			get
			{
				// Same as the base default: no query string.
				return null;
			}
		}
	}

	/// <summary>
	/// Cancels a notification with DELETE on notifications/{id}; no body is sent.
	/// </summary>
	public class CancelNotificationRequest : BaseRequestWithJWT<CancelNotificationResponse>
	{
		private readonly string notificationId;

		public CancelNotificationRequest(string notificationId, string jwt) : base(jwt)
		{
			this.notificationId = notificationId;
		}

		public override HTTPMethod Method { get { return HTTPMethod.DELETE; } }

		public override string Path { get { return "notifications/" + this.notificationId; } }
	}
}
