/*
 * Records a Facebook login as an analytics event. Setup stores the login source and the Login
 * action, then asks the Graph API for the player's gender, id, names and email. The response
 * handler keeps the result, unsubscribes itself and dispatches the monitor. DoFinalDataOperations
 * turns the saved response into event fields and caches the gender and id in PlayerPrefs. If no
 * response was stored, it logs an error and adds none of these fields.
 */
using System;
using static SyleRex.TG.TGTraits;
using UnityEngine;
using Facebook.Unity;

public class FacebookLoginEventMonitor : CharmKingEventMonitor<FacebookLoginEventMonitor.FacebookLoginEventArgs>
{
    #region Constants
    public const string EventKey_LoginSource = "login_source";
    public const string EventKey_Gender = "gender_id";
    public const string EventKey_FbId = "fb_uid";
    public const string EventKey_FirstName = "first_name";
    public const string EventKey_LastName = "last_name";
    public const string EventKey_Email = "email";

    public const int EventId = 112;
    #endregion

    #region Private Variables
    private FacebookDelegate<IGraphResult> _responseCallback;
    private IGraphResult _responseData;
    #endregion


    public override int GetEventId { get { return EventId; } }

    public String Gender { get; protected set; }
    public Int64 FbId { get; protected set; }
    public String FirstName { get; protected set; }
    public String LastName { get; protected set; }
    public String Email { get; protected set; }

    protected override void Setup(params object[] pars)
    {
        EventName = "fb_login";
        base.Setup(pars);

        Add(EventKey_LoginSource, EventArgs.SourceCode);
        ActionType = EventActionType.Login;


        // The handler goes into a delegate field so it can be removed again once the response
        // arrives.
        _responseCallback += FacebookResponseHandler;
        FB.API("/me?fields=gender,last_name,first_name,email,id", HttpMethod.GET, _responseCallback);
    }

    public override void DoFinalDataOperations()
    {
        base.DoFinalDataOperations();

        if (_responseData != null)
        {
            if (_responseData.ResultDictionary.ContainsKey("gender"))
            {
                // The gender is lowercased, and any value other than male or female becomes none:
                // Female becomes female, and any other value becomes none. The result is also
                // saved under FbGenderKey and in CharmKingExtensions.Gender.
                Gender = (_responseData.ResultDictionary["gender"] as string).ToLower();
                if (Gender != "male" && Gender != "female")
                {
                    Gender = "none";
                }

                PlayerPrefs.SetString("FbGenderKey", Gender);
                CharmKingExtensions.Gender = Gender;
                Add(EventKey_Gender, Gender);
            }
            else
            {
                Add(EventKey_Gender, (String) null);
            }

            // FbId stays -1 when the id is missing or empty. A non-numeric id makes TryParse set
            // it to 0, while the raw string is still saved under FbIdKey.
            FbId = -1;
            var fbIdStr = _responseData.ResultDictionary.ContainsKey("id") ? _responseData.ResultDictionary["id"] as string : null;
            if (!String.IsNullOrEmpty(fbIdStr))
            {
                Int64 fbIdInt = -1;
                Int64.TryParse(fbIdStr, out fbIdInt);
                FbId = fbIdInt;

                PlayerPrefs.SetString("FbIdKey", fbIdStr);
            }
            Add(EventKey_FbId, FbId);

            // The name and email lookups use the event key constants, so those constants double as
            // Graph field names; a missing field is recorded as null.
            FirstName = _responseData.ResultDictionary.ContainsKey(EventKey_FirstName) ? _responseData.ResultDictionary[EventKey_FirstName] as string : null;
            Add(EventKey_FirstName, FirstName);

            LastName = _responseData.ResultDictionary.ContainsKey(EventKey_LastName) ? _responseData.ResultDictionary[EventKey_LastName] as string : null;
            Add(EventKey_LastName, LastName);

            Email = _responseData.ResultDictionary.ContainsKey(EventKey_Email) ? _responseData.ResultDictionary[EventKey_Email] as string : null;
            Add(EventKey_Email, Email);
        }
        else
        {
            Log.Error("Unable to parse response from Facebook");
        }
    }


    private void FacebookResponseHandler(IGraphResult response)
    {
        // The response is stored before dispatching so that DoFinalDataOperations can read it.
        _responseData = response;

        _responseCallback -= FacebookResponseHandler;

        _analyticsAssistant.DispatchMonitor(this);
    }


    public class FacebookLoginEventArgs : CharmKingEventMonitor<FacebookLoginEventArgs>.AnalyticsEventArgs
    {
        private FacebookLoginEventArgs()
        {
        }

        public int SourceCode { get; private set; }

        public static FacebookLoginEventArgs Create(int sourceCode)
        {
            return new FacebookLoginEventArgs
            {
                SourceCode = sourceCode,
            };
        }
    }
}
