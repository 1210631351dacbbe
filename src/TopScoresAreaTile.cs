/*
 * Fills one row of a level or event leaderboard from a friend's profile data and lets the player
 * send that friend a life. The row redraws itself whenever the language changes, through a handler
 * added in OnEnable and removed in OnDisable. The score text comes from the event score or the
 * level score, depending on ProgressionType.
 */
using UnityEngine;
using static FacebookAssistant;
using EnhancedUI.EnhancedScroller;
using TMPro;

using System.Collections.Generic;

using Object = UnityEngine.Object;

public class TopScoresAreaTile : EnhancedScrollerCellView
{
    #region data
    public PlayerAvatar Avatar;
    public TextMeshProUGUI Name;
    public TextMeshProUGUI Score;
    public TextMeshProUGUI Number;
    public GameObject HeartButton;
    public FacebookFriendData data;
    public int level;
    public ProgressionType ProgressionType;
    public int EventID;
    #endregion


    static System.Action<bool> OnSend;
    private void OnEnable()
    {
        CkLocalizationManager.OnLanguageChanged += RefreshCellView;
    }
    private void OnDisable() {
        CkLocalizationManager.OnLanguageChanged -= RefreshCellView;
    }
    public override void RefreshCellView()
    {
        // Rows without data or profile keep their previous contents.
        if (data == null || data.Profile == null) {
            return;
        }

        Avatar.uid = data.FacebookId;
        Avatar.Refresh();
        
        Score.text = GetScoreString();        
        // dataIndex counts from 0, so the first row shows 1.
        Number.text = (dataIndex+1).ToString();
        bool isMe = MonoService<FacebookAssistant>.Instance.Me.FacebookId == data.FacebookId;        
        Name.text = isMe ? CkLocalizationManager.YouTerm : data.FirstName;

        // The gift button is shown only for other players who are not excluded from life_gift
        // requests.
        HeartButton.SetActive(!isMe && !MonoSingleton<CharmKingRequestWrapper>.Instance.IsExcluded(data.FacebookId, "life_gift"));
    }

    private string GetScoreString() {
        int score;
        if (ProgressionType == ProgressionType.LimitedTimeEvent) {
            score = data.Profile.GetEventLevelScore(EventID, level);
        } else {
            score = data.Profile.GetLevelScore(level);
        }
        
        return Utility.InsertCommasToInt(score);
    }

    public void OnSendRequest() {
        // Hidden before sending, so a second tap cannot send again while the request is pending.
        HeartButton.SetActive(false);
        CharmKingRequestWrapper.RequestSource = FacebookRequestEventMonitor.FacebookRequestSource.LevelLeaderboard;
        if (MonoSingleton<CharmKingRequestWrapper>.Instance != null) {
            MonoSingleton<CharmKingRequestWrapper>.Instance.SendRequest(new List<string> { data.FacebookId }, "life_gift", delegate (bool sent) {
                if (sent) {
                    // Counts one life as sent only when the callback reports success.
                    CharmKingRequestWrapper.OnLifeSent(1);
                }
            });
        } else {
            Log.Warning("CKUP-3445 bug trap, TopScoresAreaTile.cs");
        }
    }
}
