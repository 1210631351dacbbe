using System.Collections.Generic;

namespace Rewards
{
    /// <summary>
    /// What a reward preview popup shows: the rewards and their source, and whether the popup
    /// offers a double-chance and checks the toes icon.
    /// </summary>
    public class PreviewPopupArgs
    {
        public readonly List<RewardData> Rewards;

        public readonly RewardSource Source;

        public bool EnableDoubleChance = true;

        public bool SkipToesIconTest;

        public PreviewPopupArgs(List<RewardData> rewards, RewardSource source)
        {
            Rewards = rewards;
            Source = source;
        }
    }
}
