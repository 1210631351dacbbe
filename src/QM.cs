using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using JALDATIX;
using UnityEngine;

/// <summary>
/// Quest manager. It holds the player's active quests (saved in UserData.active_quests), updates
/// the progress of the quests that follow the map (levels passed, stars of a region), starts the
/// level chain once the quest system is unlocked, chains a successor to a finished level or region
/// quest, and pays the rewards of claimed quests.
/// </summary>
public class QM : MonoSingleton<QM>
{
    /// <summary>
    /// Raised after the quests were reloaded or changed, so the map can refresh its markers.
    /// </summary>
    public static event Action OnRefreshed;

    /// <summary>
    /// Set when a send-lives quest got done; the map's opening sequence then shows the quest
    /// dialog.
    /// </summary>
    public bool showDialogueSendLivesCompleted;

    public bool IsTutorialPlaying;

    private readonly List<Quest> _quests = new List<Quest>();

    /// <summary>
    /// True when a finished quest waits to be shown in the dialog.
    /// </summary>
    public bool ShowDialogOnQuestCompleted
    {
        get { return _quests.Any(q => q.GetState() == Quest.State.CLAIMED && !q.isSeen); }
    }

    public void Init()
    {
        _quests.Clear();
        UserData user = MonoSingleton<ApiManager>.Instance.UserData;
        // Once the quest system is unlocked, the level chain starts with passing the levels of
        // one objective from the current one.
        if (Game3Utility.IsQuestSystemUnlocked() && !user.active_quests.Any(q => q.type == (int)QuestType.PassMaxLevel))
        {
            user.active_quests.Add(NewQuest(QuestType.PassMaxLevel, MonoSingleton<ApiManager>.Instance.CurrentLevel - 1 + MonoSingleton<Config>.Instance.GetQuestData(QuestType.PassMaxLevel).objective_count));
        }
        foreach (UserData.Quest data in user.active_quests)
        {
            _quests.Add(new Quest(data, MonoSingleton<Config>.Instance.GetQuestData((QuestType)data.type)));
        }
        UpdateProgress();
        OnRefreshed?.Invoke();
    }

    /// <summary>
    /// Derives the progress that the profile already tells, and adds the successor of every
    /// finished chain quest that has none yet.
    /// </summary>
    private void UpdateProgress()
    {
        UserData user = MonoSingleton<ApiManager>.Instance.UserData;
        foreach (Quest quest in _quests.ToList())
        {
            bool wasDone = quest.GetState() == Quest.State.CLAIMED;
            if (quest.type == QuestType.PassMaxLevel)
            {
                quest.currentCount = MonoSingleton<ApiManager>.Instance.CurrentLevel > quest.specialData ? quest.requiredCount : 0;
            }
            else if (quest.type == QuestType.RegionalStarCount)
            {
                int first = MonoService<MapConfig>.Instance.FirstRegionLevel(quest.specialData);
                int last = MonoService<MapConfig>.Instance.LastRegionLevel(quest.specialData);
                quest.currentCount = user.stars.Skip(first - 1).Take(last - first + 1).Sum();
            }
            if (quest.GetState() != Quest.State.CLAIMED)
            {
                continue;
            }
            if (!wasDone && quest.type == QuestType.PassMaxLevel)
            {
                SharedCore.Messenger.Broadcast(QMEvents.OnMaxLevelQuestUpdated);
            }
            if (!wasDone && quest.type == QuestType.SendLives)
            {
                showDialogueSendLivesCompleted = true;
            }
            if (quest.CanHaveSuccessor() && quest.successorId == 0)
            {
                quest.successorId = AddSuccessor(quest).id;
            }
        }
    }

    /// <summary>
    /// The next level quest asks for the level that many levels further as the config's
    /// objective count; the next region quest asks the same star count of the next region.
    /// </summary>
    private Quest AddSuccessor(Quest quest)
    {
        int special = quest.type == QuestType.PassMaxLevel
            ? quest.specialData + MonoSingleton<Config>.Instance.GetQuestData(quest.type).objective_count
            : quest.specialData + 1;
        Quest existing = _quests.Find(q => q.type == quest.type && q.specialData == special);
        if (existing)
        {
            return existing;
        }
        var data = NewQuest(quest.type, special);
        MonoSingleton<ApiManager>.Instance.UserData.active_quests.Add(data);
        var successor = new Quest(data, MonoSingleton<Config>.Instance.GetQuestData(quest.type));
        _quests.Add(successor);
        return successor;
    }

    private static UserData.Quest NewQuest(QuestType type, int special)
    {
        UserData user = MonoSingleton<ApiManager>.Instance.UserData;
        return new UserData.Quest
        {
            id = user.active_quests.Count == 0 ? 1 : user.active_quests.Max(q => q.id) + 1,
            type = (int)type,
            special_data = special,
            isNew = 1,
            creation_date = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds()
        };
    }

    public IEnumerator OpenDialogAndWait()
    {
        UIAssistant.Instance.ShowDialog("QuestDialog");
        yield return UIAssistant.WaitOpeningDialogClose("QuestDialog");
        showDialogueSendLivesCompleted = false;
    }

    public bool IsThereAnyCompletedQuest()
    {
        return _quests.Any(q => q.GetState() == Quest.State.CLAIMED);
    }

    /// <summary>
    /// Finished quests first, then new ones, each group by id.
    /// </summary>
    public void SortActiveQuests()
    {
        var sorted = _quests.OrderBy(q => q.GetState() == Quest.State.CLAIMED ? 0 : 1).ThenBy(q => q.isNew ? 0 : 1).ThenBy(q => q.id).ToList();
        _quests.Clear();
        _quests.AddRange(sorted);
    }

    public IEnumerable<Quest> GetActiveQuests()
    {
        return _quests;
    }

    public Quest GetQuestById(int id)
    {
        return _quests.Find(q => q.id == id);
    }

    public void SaveCurrentQuestStates()
    {
        MonoSingleton<ApiManager>.Instance.SaveLocal(false);
    }

    /// <summary>
    /// Pays the quest's rewards and drops it from the active quests.
    /// </summary>
    public void ClaimQuest(Quest quest)
    {
        if (quest.GetState() != Quest.State.CLAIMED || !_quests.Remove(quest))
        {
            return;
        }
        MonoService<RewardAssistant>.Instance.GrantRewards(quest.rewards);
        MonoSingleton<ApiManager>.Instance.UserData.active_quests.Remove(quest.data);
        SaveCurrentQuestStates();
        OnRefreshed?.Invoke();
    }
}
