/*
 * Defines the states a map level button can show, along with a set grouping the three chest states
 * and a lookup that turns a reward visual into its chest state.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Serialization;
using UnityEngine;
using UnityEngine.UI;

using I2.Loc;

using SyleRex.TG;

public partial class MapLevelButton : MonoBehaviour {

    public enum State
    {
        NONE,
        LOCKED,
        ACTIVE,
        UNLOCKED,
        UNLOCKED_GOLD,
        CHALLENGE,
        CHEST_BRONZE,
        CHEST_SILVER,
        CHEST_GOLD,
        ACTIVE_STREAK,
    }

    public static HashSet<State> ChestStates = new HashSet<State>()
    {
        State.CHEST_BRONZE,
        State.CHEST_SILVER,
        State.CHEST_GOLD,
    };

    /// <summary>
    /// Only the three chest visuals have entries, so indexing with any other visual throws
    /// KeyNotFoundException.
    /// </summary>
    public static readonly Dictionary<RewardVisual, State> RewardVisualToChestState = new Dictionary<RewardVisual, State>()
    {
        { RewardVisual.bronze_chest, State.CHEST_BRONZE },
        { RewardVisual.silver_chest, State.CHEST_SILVER },
        { RewardVisual.gold_chest, State.CHEST_GOLD }
    };
}
