/*
 * Records Facebook gift collections and life requests under the event name fb. Setup copies the
 * action type from the arguments. A Collect action sets the gift codes to 1, the request codes to
 * -1 and the sent counts to null, and adds one life. Any other action takes the request fields
 * from the arguments and sets the gift codes to -1. Static helpers expose a gender code, the
 * stored Facebook id, and first and last names split from the Facebook display name.
 */
using System;
using static SyleRex.TG.TGTraits;
using UnityEngine;

public class FacebookRequestEventMonitor : CharmKingEventMonitor<FacebookRequestEventMonitor.FacebookEventArgs>
{
    #region Constants
    public const string EventKey_FbGiftType = "gift_type";
    public const string EventKey_FbGiftSource = "gift_source";

    public const string EventKey_FbRequestType = "request_type";
    public const string EventKey_FbRequestSource = "request_source";
    public const string EventKey_FbRequestsSentAppFriends = "requests_sent_app";
    public const string EventKey_FbRequestsSentNonAppFriends = "requests_sent_nonapp";

    public const int EventId = 112;
    #endregion


    public override int GetEventId { get { return EventId; } }

    public int GiftTypeCode { get; protected set; }
    public int GiftSourceCode { get; protected set; }

    public int RequestTypeCode { get; protected set; }
    public int RequestSourceCode { get; protected set; }


    /// <summary>
    /// Maps female to 1 and male to 0; any other gender gives null.
    /// </summary>
    public static int? GenderCodeMap
    {
        get
        {
            if (TGFacebook.Gender == FacebookGender.female)
                return 1;

            if (TGFacebook.Gender == FacebookGender.male)
                return 0;

            return null;
        }
    }

    /// <summary>
    /// Reads the id saved under FbIdKey. It is null when the key is absent or empty, or when the
    /// value does not fit an int; 10000000000, for example, is too large for an int.
    /// </summary>
    public static int? FbidCodeMap
    {
        get
        {
            int fbidCode = 0;
            if (PlayerPrefs.HasKey("FbIdKey") && !String.IsNullOrEmpty(PlayerPrefs.GetString("FbIdKey")) && int.TryParse(PlayerPrefs.GetString("FbIdKey"), out fbidCode))
            {
                return fbidCode;
            }

            return null;
        }
    }

    /// <summary>
    /// These name parts are cached: once a first name is set, it is not computed again, even if the
    /// Facebook name changes.
    /// </summary>
    private static string _fbFirstName;
    private static string _fbLastName;
    public static string FbFirstName
    {
        get
        {
            PopulateFbNameData();
            return _fbFirstName;
        }
    }

    public static string FbLastName
    {
        get
        {
            PopulateFbNameData();
            return _fbLastName;
        }
    }

    /// <summary>
    /// Splits at the first and last space: "A B C" gives first name A and last name C. A name with
    /// no space becomes the whole first name and leaves the last name unset.
    /// </summary>
    private static void PopulateFbNameData()
    {
        if (!String.IsNullOrEmpty(TGFacebook.Name) && String.IsNullOrEmpty(_fbFirstName))
        {
            var firstNameIndex = TGFacebook.Name.IndexOf(' ');
            if (firstNameIndex > 0)
            {
                _fbFirstName = TGFacebook.Name.Substring(0, firstNameIndex);
            }
            else
            {
                _fbFirstName = TGFacebook.Name;
            }
            var lastNameIndex = TGFacebook.Name.LastIndexOf(' ');
            // A space only at the start or end of the name leaves the last name unset.
            if (lastNameIndex > 0 && lastNameIndex < TGFacebook.Name.Length-1)
            {
                _fbLastName = TGFacebook.Name.Substring(lastNameIndex+1);
            }
        }
    }

    protected override void Setup(params object[] pars)
    {
        EventName = "fb";
        base.Setup(pars);


        ActionType = EventArgs.ActionType;
        Add(EventKey_ActionType, (int) ActionType);

        if (EventArgs.ActionType == EventActionType.Collect)
        {
            GiftTypeCode = 1;
            Add(EventKey_FbGiftType, GiftTypeCode);
            GiftSourceCode = 1;
            Add(EventKey_FbGiftSource, GiftSourceCode);

            // A collected gift carries no request, so the request codes are -1 and the sent counts
            // are null.
            RequestSourceCode = -1;
            Add(EventKey_FbRequestSource, RequestSourceCode);
            RequestTypeCode = -1;
            Add(EventKey_FbRequestType, RequestTypeCode);

            Add(EventKey_FbRequestsSentAppFriends, (String) null);
            Add(EventKey_FbRequestsSentNonAppFriends, (String) null);

            // Collecting a gift adds one life to the event's lives change.
            IncrementField_LivesChange(1);
        }
        else
        {
            GiftTypeCode = -1;
            Add(EventKey_FbGiftType, GiftTypeCode);
            GiftSourceCode = -1;
            Add(EventKey_FbGiftSource, GiftSourceCode);

            // Enums are written as ints, and NA is 0, so a request made without a type or source
            // records 0 rather than -1.
            RequestSourceCode = (int) EventArgs.RequestSource;
            Add(EventKey_FbRequestSource, RequestSourceCode);
            RequestTypeCode = (int) EventArgs.RequestType;
            Add(EventKey_FbRequestType, RequestTypeCode);

            Add(EventKey_FbRequestsSentAppFriends, EventArgs.AppFriendSentCount);
            Add(EventKey_FbRequestsSentNonAppFriends, EventArgs.NonAppFriendsSentCount);
        }


        _analyticsAssistant.DispatchMonitor(this);
    }


    public enum FacebookRequestType
    {
        NA,
        AskForLives,
        SendLives,
    }

    public enum FacebookRequestSource
    {
        NA,
        AskForLivesDialog,
        LevelLeaderboard,
        MessageCenter,
        SendLivesLoginDialog,
        SendLivesQuestDialog,
        SendLivesButton,
    }

    public class FacebookEventArgs : CharmKingEventMonitor<FacebookEventArgs>.AnalyticsEventArgs
    {
        private FacebookEventArgs()
        {
        }

        public EventActionType ActionType { get; private set; }
        public FacebookRequestType RequestType { get; private set; }
        public FacebookRequestSource RequestSource { get; private set; }

        public int AppFriendSentCount { get; private set; }
        public int? NonAppFriendsSentCount { get; private set; }


        /// <summary>
        /// Only the action type is required. Request type and source default to NA and the sent
        /// counts to 0, which fits a Collect call.
        /// </summary>
        public static FacebookEventArgs Create(
            EventActionType actionType,
            FacebookRequestType requestType = FacebookRequestType.NA,
            FacebookRequestSource requestSource = FacebookRequestSource.NA,
            int appFriendSentCount = 0,
            int? nonAppFriendsSentCount = 0
            )
        {
            return new FacebookEventArgs
                       {
                           ActionType = actionType,
                           RequestType = requestType,
                           RequestSource = requestSource,
                           AppFriendSentCount = appFriendSentCount,
                           NonAppFriendsSentCount = nonAppFriendsSentCount,
                       };
        }
    }
}
