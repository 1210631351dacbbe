using System.Collections.Generic;

/// <summary>
/// A quest of the quest dialog. It wraps the saved UserData.Quest and adds what the config says
/// about its type (objective count and rewards). QM makes and updates them.
/// </summary>
public class Quest
{
    /// <summary>
    /// CLAIMED: the objective is reached and the reward waits for the player's claim.
    /// </summary>
    public enum State
    {
        IN_PROGRESS,
        CLAIMED
    }

    public readonly UserData.Quest data;

    public int requiredCount;

    public List<RewardData> rewards;

    /// <summary>
    /// Id of the quest that follows this one once it is done; 0 when there is none yet.
    /// </summary>
    public int successorId;

    public Quest(UserData.Quest data, QuestData config)
    {
        this.data = data;
        requiredCount = config.objective_count > 0 ? config.objective_count : 1;
        rewards = config.rewards;
    }

    public int id => data.id;

    public QuestType type => (QuestType)data.type;

    public int specialData => data.special_data;

    public int currentCount
    {
        get => data.current_count;
        set => data.current_count = value;
    }

    public bool isNew
    {
        get => data.isNew != 0;
        set => data.isNew = value ? 1 : 0;
    }

    public bool isSeen
    {
        get => data.seen != 0;
        set => data.seen = value ? 1 : 0;
    }

    public State GetState()
    {
        return currentCount >= requiredCount ? State.CLAIMED : State.IN_PROGRESS;
    }

    /// <summary>
    /// Only the persistent chains (levels and region stars) go on with a next quest.
    /// </summary>
    public bool CanHaveSuccessor()
    {
        return type == QuestType.PassMaxLevel || type == QuestType.RegionalStarCount;
    }

    public QuestReward GetRewardType()
    {
        RewardData reward = rewards[0];
        switch (reward.Type)
        {
            case RewardType.gold:
                return QuestReward.Gold;
            case RewardType.cherry:
                return QuestReward.Cherry;
            case RewardType.life:
                return QuestReward.Life;
        }
        return reward.Type.ToString().StartsWith("pgb_") ? QuestReward.PGB : QuestReward.IGB;
    }

    public static implicit operator bool(Quest quest)
    {
        return quest != null;
    }
}
