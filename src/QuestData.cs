using System;
using System.Collections.Generic;

/// <summary>
/// Config of one quest type ("features.quests.quest_types.*"): whether it is offered, how many
/// objectives complete it and what claiming it gives.
/// </summary>
[Serializable]
public class QuestData
{
    public bool enabled;
    public int objective_count;
    public List<RewardData> rewards = new List<RewardData>();
}
