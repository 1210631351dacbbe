public enum RewardType
{
    /// <summary>
    /// These ids are stored values with deliberate gaps, so they must never be renumbered. New
    /// types go below TOTAL, each with an explicit value.
    /// </summary>
    undefined = -1,

    gold = 0,
    cherry = 1,
    life = 2,
    pgb_arrow_volley = 3,
    pgb_3moves = 4,
    pgb_magic_wand = 5,

    igb_arrow = 6,
    igb_super_volley = 7,
    igb_charm_bomb = 8,
    igb_super_charm_star = 9,

    golden_charm_0 = 10,
    golden_charm_1 = 11,
    golden_charm_2 = 12,
    golden_charm_3 = 13,
    golden_charm_4 = 14,
    golden_charm_5 = 15,
    golden_charm_6 = 16,

    scrolls = 17,

    treasure_hunt_dig = 18,

    crown = 20,

    unlimited_lives = 30,

    crb_enchantment_potion = 100,
    crb_color_bomb = 101,
    crb_line_clear = 102,

    scrolls_multiplier_instant = 201,
    scrolls_multiplier_duration = 202,
    stars_multiplier_instant = 211,
    stars_multiplier_duration = 212,

    cb_multiplier_instant = 221,
    cb_multiplier_duration = 222,
    mm_multiplier_instant = 231,
    mm_multiplier_duration = 232,
    crowns_multiplier_instant = 241,
    crowns_multiplier_duration = 242,
    

    moves_additive_instant = 243,
    moves_additive_duration = 244,

    badge_multiplier_instant = 245,
    badge_multiplier_duration = 246,

    streak_tier = 247,

    level_reward_multiplier_instant = 248,

    /// <summary>
    /// Buff types stay below this one: BuffBase names only the types ordered before it.
    /// </summary>
    context_delay = 249,

    superstorm_unlock = 250,
    superstorm_lightning_bolt_upgrade = 251,
    superstorm_thunder_enchant_upgrade = 252,
    superstorm_reduce_charge_threshold = 253,
    superstorm_charge = 254,

    claude_style = 255,
    claude_emote = 256,
    /// <summary>
    /// TOTAL is one past the highest id, not a count of types. Ids run from -1 to 256 with gaps, so
    /// there are fewer real types than 257.
    /// </summary>
    TOTAL = 257
    
    
}
