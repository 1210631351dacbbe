using System;
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;

/// <summary>
/// Sends the player's Facebook app requests to friends: lives given ("life_gift") and lives asked
/// for ("life_request"). A friend who got a kind of request is excluded from that kind until the
/// lists are cleared (once a day, by SessionsDaysPlanningTracking).
/// </summary>
public class CharmKingRequestWrapper : MonoSingleton<CharmKingRequestWrapper>
{
    /// <summary>
    /// Where the player started the next request, for its analytics.
    /// </summary>
    public static FacebookRequestEventMonitor.FacebookRequestSource RequestSource;

    /// <summary>
    /// Called with the number of friends sent a life.
    /// </summary>
    public static Action<int> OnLifeSent = delegate { };

    private readonly Dictionary<string, HashSet<string>> _excluded = new Dictionary<string, HashSet<string>>();

    public bool IsExcluded(string facebookId, string data)
    {
        HashSet<string> ids;
        return _excluded.TryGetValue(data, out ids) && ids.Contains(facebookId);
    }

    public void ClearExcludeLists()
    {
        _excluded.Clear();
    }

    public void SendRequest(List<string> recipients, string data, Action<bool> callback)
    {
        SendRequest(recipients, data, (int sentCount) =>
        {
            if (callback != null)
            {
                callback(sentCount > 0);
            }
        });
    }

    /// <summary>
    /// Sends data to the recipients (null: every friend not excluded from it) and calls back with
    /// the number sent; 0 without a Facebook session.
    /// </summary>
    public void SendRequest(List<string> recipients, string data, Action<int> callback)
    {
        FacebookAssistant facebook = MonoService<FacebookAssistant>.Instance;
        recipients = (recipients ?? facebook.GetAllFriends().Keys.ToList()).Where(id => !IsExcluded(id, data)).ToList();
        if (!facebook.IsInitializedAndLoggedIn() || recipients.Count == 0)
        {
            callback(0);
            return;
        }
        FBBridge.TransferInProgress = true;
        FB.API("/me/apprequests", HttpMethod.POST, result =>
        {
            FBBridge.TransferInProgress = false;
            int sentCount = string.IsNullOrEmpty(result.Error) ? recipients.Count : 0;
            if (sentCount > 0)
            {
                HashSet<string> ids;
                if (!_excluded.TryGetValue(data, out ids))
                {
                    _excluded[data] = ids = new HashSet<string>();
                }
                ids.UnionWith(recipients);
                int appFriends = recipients.Count(id => facebook.GetInGameFriends().ContainsKey(id));
                MonoService<AnalyticsAssistant>.Instance.RegisterEventMonitor<FacebookRequestEventMonitor>(FacebookRequestEventMonitor.FacebookEventArgs.Create(
                    CharmKingEventMonitor.EventActionType.Request,
                    data == "life_request" ? FacebookRequestEventMonitor.FacebookRequestType.AskForLives : FacebookRequestEventMonitor.FacebookRequestType.SendLives,
                    RequestSource, appFriends, sentCount - appFriends));
            }
            callback(sentCount);
        }, new Dictionary<string, string> { { "to", string.Join(",", recipients) }, { "data", data } });
    }
}
