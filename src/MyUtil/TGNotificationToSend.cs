using System;

namespace MyUtil
{
    /// <summary>
    /// A push notification to send to the player through TG, built step by step: title, message
    /// and the time it is to be shown.
    /// </summary>
    public class TGNotificationToSend
    {
        public string Title { get; private set; }
        public string Message { get; private set; }
        public DateTime Date { get; private set; } = DateTime.UtcNow;

        public TGNotificationToSend SetTitle(string title)
        {
            Title = title;
            return this;
        }

        public TGNotificationToSend SetMessage(string message)
        {
            Message = message;
            return this;
        }

        public TGNotificationToSend SetDate(DateTime date)
        {
            Date = date;
            return this;
        }
    }
}
