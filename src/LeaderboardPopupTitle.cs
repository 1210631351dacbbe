/*
 * Fills a level number from the running royal tournament into a localized title, and keeps the
 * highest value seen in a static cache shared by all instances. OnLocalizeLevelNumber puts the
 * larger of GetLevelNum and that cache into the "{0}" placeholder, and a merge-completed message
 * re-runs localization.
 */
using I2.Loc;
using SharedCore;
using UnityEngine;

public class LeaderboardPopupTitle : MonoBehaviour
{
    protected static int cachedLevelNum = -1;
    [SerializeField] protected bool isLevelPassed = false;
    public Localize localize;

    protected void OnEnable()
    {
        Messenger.AddListener("UserData.MergeCompletedMessage", OnSync);
        GetLevelNum();
    }
  
    protected void OnDisable()
    {
        Messenger.RemoveListener("UserData.MergeCompletedMessage", OnSync);
    }

    public virtual void OnSync()
    {
        if (localize == null)
        {
            localize = GetComponent<Localize>();
        }

        localize.OnLocalize(false);
    }

    public virtual void OnLocalizeLevelNumber()
    {
        var levelNum = GetLevelNum();
        levelNum = Mathf.Max(levelNum, cachedLevelNum);
        cachedLevelNum = levelNum;
        Localize.MainTranslation = Localize.MainTranslation.Replace("{0}", levelNum.ToString());
    }

    public virtual int GetLevelNum()
    {
        if (!MonoService<LimitedTimeEventAssistant>.HasInstance())
        {
            return 0;
        }

        var royalTournament = MonoService<LimitedTimeEventAssistant>.Instance.GetEvent(LimitedTimeEventAssistant.EventType.RoyalTournamentEvent) as RoyalTournamentEvent;
        if (royalTournament == null)
        {
            // Without the event this falls back to a positive cached value, else -1; without the
            // service it returns 0.
            return cachedLevelNum > 0 ? cachedLevelNum : -1;
        }

        // For last passed level 4 this gives 5, or 4 when isLevelPassed is set.
        var lastLevel = royalTournament.GetLastPassedLevel() + 1 - (isLevelPassed ? 1 : 0);

        cachedLevelNum = Mathf.Max(lastLevel, cachedLevelNum);

        return lastLevel;
    }
}
