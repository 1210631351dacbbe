using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The boosts: in-game (IGB, used from the booster buttons), pre-game (PGB, chosen before the level
/// and run in PreGameState) and chip-replacement (CRB, granted as rewards). Item ids are the names
/// the player's inventory and the config use.
/// </summary>
public static partial class Boost
{
    public enum Type
    {
        IGBArrow,
        IGBSuperVolley,
        IGBSuperCharmStar,
        IGBCharmBomb,
        PGB3Moves,
        PGBMagicWand,
        PGBArrowVolley,
        CRBLineClear,
        CRBColorBomb,
        CRBEnchantmentPotion
    }

    /// <summary>
    /// What granted a boost outside the player's own choice.
    /// </summary>
    public enum AdditionalBoostSource
    {
        SuperStorm = 1
    }

    /// <summary>
    /// Rewards to run as boosts; listeners add theirs as a list.
    /// </summary>
    public class RewardBag : List<RewardData>
    {
        public void Add(List<RewardData> rewards)
        {
            AddRange(rewards);
        }
    }

    static readonly Dictionary<Type, string> ids = new Dictionary<Type, string>
    {
        { Type.IGBArrow, "boost_arrow" },
        { Type.IGBSuperVolley, "boost_super_volley" },
        { Type.IGBSuperCharmStar, "boost_super_charm_star" },
        { Type.IGBCharmBomb, "boost_charm_bomb" },
        { Type.PGB3Moves, "pgb_3moves" },
        { Type.PGBMagicWand, "pgb_magic_wand" },
        { Type.PGBArrowVolley, "pgb_arrow_volley" },
        { Type.CRBLineClear, "crb_line_clear" },
        { Type.CRBColorBomb, "crb_color_bomb" },
        { Type.CRBEnchantmentPotion, "crb_enchantment_potion" }
    };

    static readonly Dictionary<RewardType, Type> rewardBoosts = new Dictionary<RewardType, Type>
    {
        { RewardType.igb_arrow, Type.IGBArrow },
        { RewardType.igb_super_volley, Type.IGBSuperVolley },
        { RewardType.igb_super_charm_star, Type.IGBSuperCharmStar },
        { RewardType.igb_charm_bomb, Type.IGBCharmBomb },
        { RewardType.pgb_3moves, Type.PGB3Moves },
        { RewardType.pgb_magic_wand, Type.PGBMagicWand },
        { RewardType.pgb_arrow_volley, Type.PGBArrowVolley },
        { RewardType.crb_line_clear, Type.CRBLineClear },
        { RewardType.crb_color_bomb, Type.CRBColorBomb },
        { RewardType.crb_enchantment_potion, Type.CRBEnchantmentPotion }
    };

    /// <summary>
    /// Pre-game boosts run in this order: extra moves first, then the wand, then the volley.
    /// </summary>
    static readonly string[] pgbOrder = { "pgb_3moves", "pgb_magic_wand", "pgb_arrow_volley" };

    public static readonly List<Type> availableIGBs = new List<Type> { Type.IGBArrow, Type.IGBSuperVolley, Type.IGBSuperCharmStar, Type.IGBCharmBomb };
    public static readonly List<Type> availablePGBs = new List<Type> { Type.PGB3Moves, Type.PGBMagicWand, Type.PGBArrowVolley };

    /// <summary>
    /// Ids of the CRB rewards to place on the board at the start of the next level.
    /// </summary>
    public static List<string> CRBBag { get; set; } = new List<string>();

    public static readonly RewardBag AdditionalBag = new RewardBag();

    public static string GetID(Type type)
    {
        return ids[type];
    }

    public static Type GetType(string id)
    {
        foreach (var pair in ids)
        {
            if (pair.Value == id)
            {
                return pair.Key;
            }
        }
        throw new ArgumentException("Not a boost id: " + id);
    }

    public static bool GoodIdIsBoost(string id)
    {
        return ids.ContainsValue(id);
    }

    public static int GetPGBOrder(string id)
    {
        int index = Array.IndexOf(pgbOrder, id);
        return index < 0 ? int.MaxValue : index;
    }

    /// <summary>
    /// CRBs are placed in the order of their reward type: potion, colour bomb, line clear.
    /// </summary>
    public static int GetCRBOrder(string id)
    {
        RewardType reward;
        return Enum.TryParse(id, out reward) && IsRewardCRB(reward) ? (int)reward : int.MaxValue;
    }

    public static bool IsRewardCRB(RewardType reward)
    {
        return reward == RewardType.crb_color_bomb || reward == RewardType.crb_line_clear || reward == RewardType.crb_enchantment_potion;
    }

    /// <summary>
    /// The CRB code analytics report: 0 for the potion (not reported), 1 colour bomb, 2 line clear.
    /// </summary>
    public static int RewardTypeToCRBId(RewardType reward)
    {
        return IsRewardCRB(reward) ? reward - RewardType.crb_enchantment_potion : 0;
    }

    /// <summary>
    /// The item id of the boost a reward grants, or null when it grants none.
    /// </summary>
    public static string RewardTypeToBoostName(RewardType reward)
    {
        Type type;
        return rewardBoosts.TryGetValue(reward, out type) ? GetID(type) : null;
    }
}
