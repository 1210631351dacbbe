/*
 * Shows the player's rank in one limited-time event on a TextMeshPro label. While enabled, it asks
 * for the rank over the Messenger at enable time and on each return to the main map, asking again
 * 1.5 seconds after each return. It writes replies for its own event type once the player has
 * reached the event's unlock level.
 */
using I2.Loc;
using SharedCore;
using UnityEngine;

public class TournamentRank : MonoBehaviour
{
    public LimitedTimeEventAssistant.EventType EventType;
    private TMPro.TextMeshProUGUI rankText;
    public bool DisplayRankNumberOnly;
    public string RankLocKey = "Events_Icon_Rank";
    public string ReadyLocKey = "Events_Pre_Enroll";

    private string _currentText = string.Empty;




    private void Set(int? rank)
    {
        bool isRankExist = rank != null;

        if (isRankExist)
        {
            string strRank = string.Format("#{0}", rank);

            // A rank of 5 gives "#5", shown either alone or in place of {0} in the RankLocKey
            // translation.
            _currentText = DisplayRankNumberOnly ? strRank : LocalizationManager.GetTermTranslation(RankLocKey).Replace("{0}", strRank);
        }
        else if (!DisplayRankNumberOnly)
        {
            _currentText = LocalizationManager.GetTermTranslation(ReadyLocKey);
        }

        // With no rank and DisplayRankNumberOnly set, neither branch runs and the previous text is
        // written again; it starts out empty.
        rankText.text = _currentText;
    }

    public void OnReturnedToMap()
    {
        Messenger.Broadcast("T_REQUEST_RANK", EventType);
        // Invoked by method name, so renaming RequestRank breaks this delayed request without a
        // compile error.
        Invoke("RequestRank", 1.5f);
    }

    public void RequestRank()
    {
        Messenger.Broadcast("T_REQUEST_RANK", EventType);
    }



    private void OnEnable()
    {
        rankText = GetComponent<TMPro.TextMeshProUGUI>();
        // Without the label, the method returns before subscribing or requesting anything, so the
        // component does nothing.
        if (rankText == null)
        {
            Debug.LogError("There is no TextMeshProUGUI component RoyalTournamentRank object!");
            return;
        }

        Messenger.AddListener(SessionAssistantEvents.OnGoToMainMap, OnReturnedToMap);
        Messenger.AddListener<LimitedTimeEventAssistant.EventBase, int?>("T_RANK_UPDATED", OnRankUpdated);

        Messenger.Broadcast("T_REQUEST_NEW_RANK", EventType);
        Messenger.Broadcast("T_REQUEST_RANK", EventType);
    }

    private void OnRankUpdated(LimitedTimeEventAssistant.EventBase evt, int? rank)
    {
        if (EventType == evt.GetEventType() && ApiManager.Instance.CurrentLevel >= evt.UnlockLevel)
        {
            Set(rank);
        }
    }

    private void OnDisable()
    {
        Messenger.RemoveListener(SessionAssistantEvents.OnGoToMainMap, OnReturnedToMap);
        Messenger.RemoveListener<LimitedTimeEventAssistant.EventBase, int?>("T_RANK_UPDATED", OnRankUpdated);
    }
}
