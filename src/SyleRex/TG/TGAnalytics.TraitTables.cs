/*
 * Fills twenty-two static arrays of Mediator.Analytics.AnalyticsEventTraitData inside the static
 * constructor of TGAnalytics. Each entry pairs a dotted trait name with a column name. The runtime
 * does this work once, when it initializes the type, so every table is in place before any static
 * member of TGAnalytics is first used, and nothing is recomputed later. All tables draw on one
 * shared set of fifteen pairs. Most tables list all fifteen and differ only in order, levelTraits'
 * order is repeated by ten other tables, levelPassOfferTraits keeps four, and shopViewTraits adds
 * a sixteenth. In every table a given trait name is paired with the same column, and that pairing
 * is the rule to keep when editing.
 */
using UnityEngine;

namespace SyleRex.TG
{
    public static partial class TGAnalytics
    {
        /// <summary>
        /// Because this is an explicit static constructor, the runtime runs it exactly once, on the
        /// first access to any static member of TGAnalytics, and makes other threads that touch the
        /// type wait until it finishes. It takes no input and assigns only string literals, so the
        /// tables it builds are identical on every run. If it ever threw, the type would stay
        /// uninitialized and every later access to TGAnalytics would fail with
        /// TypeInitializationException.
        /// </summary>
        static TGAnalytics()
        {
            // The array length comes from the initializer: fifteen entries, indices 0 to 14. Ten
            // later tables repeat this exact order entry for entry (lifeTraits, extraMoveTraits,
            // cherryTreeTraits, gameEventRewardTraits, lapsedSpenderTraits, adTraits, questTraits,
            // pushNotificationTraits, facebookTraits, appUpgradeTraits), and so do the first
            // fifteen entries of shopViewTraits. None of them refers to this array. A change meant
            // for all of them therefore has to be typed into each literal separately.
            levelTraits = new Mediator.Analytics.AnalyticsEventTraitData[]
            {
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    // Index 0 of the reference order. The pairs run int1 and int2, then the ten
                    // Economy balances on the odd columns int5 through int23 (GoldBalance int5,
                    // LifeBalance int7, up to IGBSuperVolleyBalance int23), then TotalGamesPlayed
                    // int3, ScrollBalance int71 and TournamentLeagueStatus_Player int82 at indices
                    // 12, 13 and 14. The column suffix is therefore not the array index: index 12
                    // holds int3, and index 2 holds int5.
                    TraitName = "GameActivity.AtEndOfContent_Player",
                    ColumnName = "int1"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "GameActivity.HighestLevel_Player",
                    ColumnName = "int2"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.GoldBalance",
                    ColumnName = "int5"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.LifeBalance",
                    ColumnName = "int7"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.CherryBalance",
                    ColumnName = "int9"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.IGBArrowBalance",
                    ColumnName = "int11"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.PGBMagicWandBalance",
                    ColumnName = "int13"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.PGB3MovesBalance",
                    ColumnName = "int15"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.PGBArrowVolleyBalance",
                    ColumnName = "int17"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.IGBSuperCharmStarBalance",
                    ColumnName = "int19"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.IGBCharmBombBalance",
                    ColumnName = "int21"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.IGBSuperVolleyBalance",
                    ColumnName = "int23"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "GameActivity.TotalGamesPlayed",
                    ColumnName = "int3"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.ScrollBalance",
                    ColumnName = "int71"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "GameActivity.TournamentLeagueStatus_Player",
                    ColumnName = "int82"
                }
            };

            // Same fifteen pairs in the same order as levelTraits, but built as a separate array
            // with its own entries. Editing an entry here leaves the level table unchanged.
            // Nothing here keeps the two tables in step, so a trait added to one of them appears
            // in no other until it is added there too.
            lifeTraits = new Mediator.Analytics.AnalyticsEventTraitData[]
            {
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    // Column names are plain strings, so the compiler cannot check that int1 here
                    // matches int1 in the other tables. A variant spelling such as "Int1" or "int
                    // 1" would compile and quietly differ from every other table. Keep each trait
                    // name on the column it uses everywhere else: AtEndOfContent_Player is int1 in
                    // all twenty-two tables.
                    TraitName = "GameActivity.AtEndOfContent_Player",
                    ColumnName = "int1"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "GameActivity.HighestLevel_Player",
                    ColumnName = "int2"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.GoldBalance",
                    ColumnName = "int5"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.LifeBalance",
                    ColumnName = "int7"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.CherryBalance",
                    ColumnName = "int9"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.IGBArrowBalance",
                    ColumnName = "int11"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.PGBMagicWandBalance",
                    ColumnName = "int13"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.PGB3MovesBalance",
                    ColumnName = "int15"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.PGBArrowVolleyBalance",
                    ColumnName = "int17"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.IGBSuperCharmStarBalance",
                    ColumnName = "int19"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.IGBCharmBombBalance",
                    ColumnName = "int21"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.IGBSuperVolleyBalance",
                    ColumnName = "int23"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "GameActivity.TotalGamesPlayed",
                    ColumnName = "int3"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.ScrollBalance",
                    ColumnName = "int71"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "GameActivity.TournamentLeagueStatus_Player",
                    ColumnName = "int82"
                }
            };
            // Fifteen entries in the levelTraits order. The length is inferred from the
            // initializer, so inserting or removing an entry here changes the array's Length on
            // its own. shopViewTraits is different: its size is written out, and the count must be
            // edited there as well.
            extraMoveTraits = new Mediator.Analytics.AnalyticsEventTraitData[]
            {
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    // Four trait names carry the GameActivity prefix: AtEndOfContent_Player on
                    // int1, HighestLevel_Player on int2, TotalGamesPlayed on int3 and
                    // TournamentLeagueStatus_Player on int82. The other eleven in the shared set
                    // begin with Economy. The three lowest column numbers, int1 to int3, all
                    // belong to GameActivity traits.
                    TraitName = "GameActivity.AtEndOfContent_Player",
                    ColumnName = "int1"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "GameActivity.HighestLevel_Player",
                    ColumnName = "int2"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.GoldBalance",
                    ColumnName = "int5"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.LifeBalance",
                    ColumnName = "int7"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.CherryBalance",
                    ColumnName = "int9"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.IGBArrowBalance",
                    ColumnName = "int11"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.PGBMagicWandBalance",
                    ColumnName = "int13"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.PGB3MovesBalance",
                    ColumnName = "int15"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.PGBArrowVolleyBalance",
                    ColumnName = "int17"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.IGBSuperCharmStarBalance",
                    ColumnName = "int19"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.IGBCharmBombBalance",
                    ColumnName = "int21"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.IGBSuperVolleyBalance",
                    ColumnName = "int23"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "GameActivity.TotalGamesPlayed",
                    ColumnName = "int3"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.ScrollBalance",
                    ColumnName = "int71"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "GameActivity.TournamentLeagueStatus_Player",
                    ColumnName = "int82"
                }
            };
            // Holds the same fifteen pairs as levelTraits, but PGBMagicWandBalance (int13) is
            // moved from index 6 to index 12, just after TotalGamesPlayed. Every entry that sat at
            // indices 7 through 12 in levelTraits therefore sits one index earlier here. For
            // example, PGB3MovesBalance is at 6 instead of 7, and TotalGamesPlayed is at 11
            // instead of 12. Indices 0 to 5, 13 and 14 match levelTraits.
            boostTraits = new Mediator.Analytics.AnalyticsEventTraitData[]
            {
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    // Indices 0 to 5 here (int1, int2, int5, int7, int9, int11) line up with
                    // levelTraits. The first position where the two tables disagree is index 6,
                    // which holds int15 here and int13 there. Only the set of pairs is the same in
                    // both; their positions from 6 to 12 are not.
                    TraitName = "GameActivity.AtEndOfContent_Player",
                    ColumnName = "int1"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "GameActivity.HighestLevel_Player",
                    ColumnName = "int2"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.GoldBalance",
                    ColumnName = "int5"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.LifeBalance",
                    ColumnName = "int7"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.CherryBalance",
                    ColumnName = "int9"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.IGBArrowBalance",
                    ColumnName = "int11"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.PGB3MovesBalance",
                    ColumnName = "int15"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.PGBArrowVolleyBalance",
                    ColumnName = "int17"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.IGBSuperCharmStarBalance",
                    ColumnName = "int19"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.IGBCharmBombBalance",
                    ColumnName = "int21"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.IGBSuperVolleyBalance",
                    ColumnName = "int23"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "GameActivity.TotalGamesPlayed",
                    ColumnName = "int3"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.PGBMagicWandBalance",
                    ColumnName = "int13"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.ScrollBalance",
                    ColumnName = "int71"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "GameActivity.TournamentLeagueStatus_Player",
                    ColumnName = "int82"
                }
            };
            // Identical in content and order to levelTraits. The braces of this initializer are
            // outdented, but that is layout only: the array and its fifteen entries are built
            // exactly like the indented tables. Across all twenty-two tables the constructor
            // creates 320 entries: twenty tables of fifteen, plus four in levelPassOfferTraits and
            // sixteen in shopViewTraits.
            cherryTreeTraits = new Mediator.Analytics.AnalyticsEventTraitData[]
{
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    // Each entry uses an object initializer. The parameterless constructor of
                    // AnalyticsEventTraitData runs first, then TraitName is assigned, then
                    // ColumnName. Any other member of the type that the initializer leaves out
                    // keeps whatever that constructor gives it. If the type ever stopped having an
                    // accessible parameterless constructor, all 320 entries across the tables
                    // would have to change.
                    TraitName = "GameActivity.AtEndOfContent_Player",
                    ColumnName = "int1"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "GameActivity.HighestLevel_Player",
                    ColumnName = "int2"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.GoldBalance",
                    ColumnName = "int5"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.LifeBalance",
                    ColumnName = "int7"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.CherryBalance",
                    ColumnName = "int9"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.IGBArrowBalance",
                    ColumnName = "int11"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.PGBMagicWandBalance",
                    ColumnName = "int13"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.PGB3MovesBalance",
                    ColumnName = "int15"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.PGBArrowVolleyBalance",
                    ColumnName = "int17"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.IGBSuperCharmStarBalance",
                    ColumnName = "int19"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.IGBCharmBombBalance",
                    ColumnName = "int21"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.IGBSuperVolleyBalance",
                    ColumnName = "int23"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "GameActivity.TotalGamesPlayed",
                    ColumnName = "int3"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.ScrollBalance",
                    ColumnName = "int71"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "GameActivity.TournamentLeagueStatus_Player",
                    ColumnName = "int82"
                }
};

            // Same fifteen pairs as levelTraits in a different order. The ten Economy balances
            // come first, then TotalGamesPlayed at index 10. AtEndOfContent_Player (int1) and
            // HighestLevel_Player (int2) follow at 11 and 12 instead of leading the array.
            // ScrollBalance and TournamentLeagueStatus_Player stay at 13 and 14, as in
            // levelTraits.
            prizeBoxTraits = new Mediator.Analytics.AnalyticsEventTraitData[]
{
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    // Index 0 here is Economy.GoldBalance rather than AtEndOfContent_Player, so
                    // the ten Economy balances fill indices 0 to 9 (int5 to int23) instead of 2 to
                    // 11. For example, IGBSuperVolleyBalance int23 is at 9 here and at 11 in
                    // levelTraits. The two GameActivity entries that normally lead each shift by
                    // eleven, from 0 and 1 to 11 and 12.
                    TraitName = "Economy.GoldBalance",
                    ColumnName = "int5"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.LifeBalance",
                    ColumnName = "int7"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.CherryBalance",
                    ColumnName = "int9"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.IGBArrowBalance",
                    ColumnName = "int11"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.PGBMagicWandBalance",
                    ColumnName = "int13"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.PGB3MovesBalance",
                    ColumnName = "int15"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.PGBArrowVolleyBalance",
                    ColumnName = "int17"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.IGBSuperCharmStarBalance",
                    ColumnName = "int19"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.IGBCharmBombBalance",
                    ColumnName = "int21"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.IGBSuperVolleyBalance",
                    ColumnName = "int23"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "GameActivity.TotalGamesPlayed",
                    ColumnName = "int3"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "GameActivity.AtEndOfContent_Player",
                    ColumnName = "int1"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "GameActivity.HighestLevel_Player",
                    ColumnName = "int2"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.ScrollBalance",
                    ColumnName = "int71"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "GameActivity.TournamentLeagueStatus_Player",
                    ColumnName = "int82"
                }
};
            // Identical in content and order to levelTraits: fifteen entries, indices 0 to 14,
            // with TotalGamesPlayed int3 at 12. The array is a new instance with its own entries,
            // so changing it does not affect the other tables that happen to hold the same pairs.
            gameEventRewardTraits = new Mediator.Analytics.AnalyticsEventTraitData[]
{
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    // The same trait-name and column literals are written out many times across
                    // the tables. C# string literals with equal text resolve to one interned
                    // string, so repeating them creates no extra copies of the text. Each
                    // AnalyticsEventTraitData entry is still constructed separately.
                    TraitName = "GameActivity.AtEndOfContent_Player",
                    ColumnName = "int1"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "GameActivity.HighestLevel_Player",
                    ColumnName = "int2"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.GoldBalance",
                    ColumnName = "int5"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.LifeBalance",
                    ColumnName = "int7"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.CherryBalance",
                    ColumnName = "int9"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.IGBArrowBalance",
                    ColumnName = "int11"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.PGBMagicWandBalance",
                    ColumnName = "int13"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.PGB3MovesBalance",
                    ColumnName = "int15"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.PGBArrowVolleyBalance",
                    ColumnName = "int17"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.IGBSuperCharmStarBalance",
                    ColumnName = "int19"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.IGBCharmBombBalance",
                    ColumnName = "int21"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.IGBSuperVolleyBalance",
                    ColumnName = "int23"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "GameActivity.TotalGamesPlayed",
                    ColumnName = "int3"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.ScrollBalance",
                    ColumnName = "int71"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "GameActivity.TournamentLeagueStatus_Player",
                    ColumnName = "int82"
                }
};

            // Identical in content and order to levelTraits. As in every table here, no trait name
            // and no column appears twice within the array: fifteen distinct names on fifteen
            // distinct columns. Adding a second pair for an existing name would break that
            // pattern.
            lapsedSpenderTraits = new Mediator.Analytics.AnalyticsEventTraitData[]
            {
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    // Among int1 to int23, the columns used are int1, int2, int3 and the odd
                    // columns from int5 to int23. No even column above int2 (int4, int6 … int22)
                    // is used by any table. Apart from char43 in shopViewTraits, the only columns
                    // above int23 are int71 and int82.
                    TraitName = "GameActivity.AtEndOfContent_Player",
                    ColumnName = "int1"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "GameActivity.HighestLevel_Player",
                    ColumnName = "int2"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.GoldBalance",
                    ColumnName = "int5"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.LifeBalance",
                    ColumnName = "int7"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.CherryBalance",
                    ColumnName = "int9"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.IGBArrowBalance",
                    ColumnName = "int11"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.PGBMagicWandBalance",
                    ColumnName = "int13"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.PGB3MovesBalance",
                    ColumnName = "int15"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.PGBArrowVolleyBalance",
                    ColumnName = "int17"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.IGBSuperCharmStarBalance",
                    ColumnName = "int19"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.IGBCharmBombBalance",
                    ColumnName = "int21"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.IGBSuperVolleyBalance",
                    ColumnName = "int23"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "GameActivity.TotalGamesPlayed",
                    ColumnName = "int3"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.ScrollBalance",
                    ColumnName = "int71"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "GameActivity.TournamentLeagueStatus_Player",
                    ColumnName = "int82"
                }
            };
            // Identical in content and order to levelTraits. It is assigned to its own static
            // field as soon as this statement runs, and no table built here reads another one. The
            // assignments could therefore be reordered inside the constructor without changing any
            // table.
            adTraits = new Mediator.Analytics.AnalyticsEventTraitData[]
{
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    // Index 0 again pairs AtEndOfContent_Player with int1. This pair also opens
                    // fifteen other tables. It appears elsewhere in boostTraits at index 0, in
                    // prizeBoxTraits at 11 and in limitedTimeShopTraits at 11, and it is included
                    // in all twenty-two tables.
                    TraitName = "GameActivity.AtEndOfContent_Player",
                    ColumnName = "int1"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "GameActivity.HighestLevel_Player",
                    ColumnName = "int2"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.GoldBalance",
                    ColumnName = "int5"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.LifeBalance",
                    ColumnName = "int7"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.CherryBalance",
                    ColumnName = "int9"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.IGBArrowBalance",
                    ColumnName = "int11"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.PGBMagicWandBalance",
                    ColumnName = "int13"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.PGB3MovesBalance",
                    ColumnName = "int15"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.PGBArrowVolleyBalance",
                    ColumnName = "int17"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.IGBSuperCharmStarBalance",
                    ColumnName = "int19"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.IGBCharmBombBalance",
                    ColumnName = "int21"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.IGBSuperVolleyBalance",
                    ColumnName = "int23"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "GameActivity.TotalGamesPlayed",
                    ColumnName = "int3"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.ScrollBalance",
                    ColumnName = "int71"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "GameActivity.TournamentLeagueStatus_Player",
                    ColumnName = "int82"
                }
};
            // Identical in content and order to levelTraits. To add a trait to every table, append
            // a pair to each of the twenty-two literals. Use a column not already taken by another
            // name, and raise the written size of shopViewTraits from 16 so that its initializer
            // count still matches.
            questTraits = new Mediator.Analytics.AnalyticsEventTraitData[]
{
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    // The fifteen names here keep their exact spelling, including prefix and
                    // suffix. That spelling is the whole value stored in TraitName. For example,
                    // "GameActivity.HighestLevel_Player" and "GameActivity.HighestLevel" would be
                    // two different strings.
                    TraitName = "GameActivity.AtEndOfContent_Player",
                    ColumnName = "int1"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "GameActivity.HighestLevel_Player",
                    ColumnName = "int2"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.GoldBalance",
                    ColumnName = "int5"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.LifeBalance",
                    ColumnName = "int7"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.CherryBalance",
                    ColumnName = "int9"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.IGBArrowBalance",
                    ColumnName = "int11"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.PGBMagicWandBalance",
                    ColumnName = "int13"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.PGB3MovesBalance",
                    ColumnName = "int15"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.PGBArrowVolleyBalance",
                    ColumnName = "int17"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.IGBSuperCharmStarBalance",
                    ColumnName = "int19"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.IGBCharmBombBalance",
                    ColumnName = "int21"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.IGBSuperVolleyBalance",
                    ColumnName = "int23"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "GameActivity.TotalGamesPlayed",
                    ColumnName = "int3"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.ScrollBalance",
                    ColumnName = "int71"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "GameActivity.TournamentLeagueStatus_Player",
                    ColumnName = "int82"
                }
};
            // Identical in content and order to levelTraits, with TotalGamesPlayed int3 at index
            // 12 and TournamentLeagueStatus_Player int82 last at index 14.
            pushNotificationTraits = new Mediator.Analytics.AnalyticsEventTraitData[]
            {
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    // Three GameActivity names end in "_Player": AtEndOfContent_Player,
                    // HighestLevel_Player and TournamentLeagueStatus_Player. TotalGamesPlayed has
                    // no such suffix. Each spelling is reused exactly in every table, and a table
                    // that spelled one differently would carry a different TraitName from the
                    // rest.
                    TraitName = "GameActivity.AtEndOfContent_Player",
                    ColumnName = "int1"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "GameActivity.HighestLevel_Player",
                    ColumnName = "int2"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.GoldBalance",
                    ColumnName = "int5"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.LifeBalance",
                    ColumnName = "int7"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.CherryBalance",
                    ColumnName = "int9"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.IGBArrowBalance",
                    ColumnName = "int11"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.PGBMagicWandBalance",
                    ColumnName = "int13"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.PGB3MovesBalance",
                    ColumnName = "int15"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.PGBArrowVolleyBalance",
                    ColumnName = "int17"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.IGBSuperCharmStarBalance",
                    ColumnName = "int19"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.IGBCharmBombBalance",
                    ColumnName = "int21"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.IGBSuperVolleyBalance",
                    ColumnName = "int23"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "GameActivity.TotalGamesPlayed",
                    ColumnName = "int3"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.ScrollBalance",
                    ColumnName = "int71"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "GameActivity.TournamentLeagueStatus_Player",
                    ColumnName = "int82"
                }
            };
            // Identical in content and order to levelTraits. Code outside the constructor never
            // sees this field before it is assigned, because the runtime finishes the static
            // constructor before any static member can be read. Inside the constructor, fields
            // assigned further down, such as shopViewTraits, still hold their default value while
            // this statement runs.
            facebookTraits = new Mediator.Analytics.AnalyticsEventTraitData[]
{
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    // The ten Economy balances on int5 to int23 keep a fixed gap of two between
                    // neighbours in this order. Starting from GoldBalance at index 2 on int5,
                    // index k holds column int(2k+1) up to index 11 (int23). The pattern stops at
                    // index 12, where TotalGamesPlayed sits on int3.
                    TraitName = "GameActivity.AtEndOfContent_Player",
                    ColumnName = "int1"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "GameActivity.HighestLevel_Player",
                    ColumnName = "int2"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.GoldBalance",
                    ColumnName = "int5"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.LifeBalance",
                    ColumnName = "int7"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.CherryBalance",
                    ColumnName = "int9"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.IGBArrowBalance",
                    ColumnName = "int11"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.PGBMagicWandBalance",
                    ColumnName = "int13"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.PGB3MovesBalance",
                    ColumnName = "int15"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.PGBArrowVolleyBalance",
                    ColumnName = "int17"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.IGBSuperCharmStarBalance",
                    ColumnName = "int19"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.IGBCharmBombBalance",
                    ColumnName = "int21"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.IGBSuperVolleyBalance",
                    ColumnName = "int23"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "GameActivity.TotalGamesPlayed",
                    ColumnName = "int3"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.ScrollBalance",
                    ColumnName = "int71"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "GameActivity.TournamentLeagueStatus_Player",
                    ColumnName = "int82"
                }
};
            // Identical in content and order to levelTraits. The field holds an ordinary array, so
            // its elements stay writable whatever modifier the field has. Any code that replaces
            // or alters an entry through this field changes it for every later reader of
            // appUpgradeTraits.
            appUpgradeTraits = new Mediator.Analytics.AnalyticsEventTraitData[]
{
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    // Same fifteen pairs as levelTraits. The constructor's only work for this
                    // table is these literal assignments, so its Length is always 15 once type
                    // initialization has finished.
                    TraitName = "GameActivity.AtEndOfContent_Player",
                    ColumnName = "int1"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "GameActivity.HighestLevel_Player",
                    ColumnName = "int2"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.GoldBalance",
                    ColumnName = "int5"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.LifeBalance",
                    ColumnName = "int7"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.CherryBalance",
                    ColumnName = "int9"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.IGBArrowBalance",
                    ColumnName = "int11"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.PGBMagicWandBalance",
                    ColumnName = "int13"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.PGB3MovesBalance",
                    ColumnName = "int15"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.PGBArrowVolleyBalance",
                    ColumnName = "int17"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.IGBSuperCharmStarBalance",
                    ColumnName = "int19"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.IGBCharmBombBalance",
                    ColumnName = "int21"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.IGBSuperVolleyBalance",
                    ColumnName = "int23"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "GameActivity.TotalGamesPlayed",
                    ColumnName = "int3"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.ScrollBalance",
                    ColumnName = "int71"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "GameActivity.TournamentLeagueStatus_Player",
                    ColumnName = "int82"
                }
};
            // Same fifteen pairs as levelTraits in a different order. GoldBalance (int5) and
            // HighestLevel_Player (int2) are moved out of their usual indices 2 and 1 to indices
            // 11 and 12, after TotalGamesPlayed at 10. taleTraits and taleDownloadTraits repeat
            // this exact order, so an order change meant for all three has to be made in all three
            // literals.
            fTUETraits = new Mediator.Analytics.AnalyticsEventTraitData[]
{
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    // Index 0 still holds AtEndOfContent_Player int1, but index 1 is LifeBalance
                    // int7, where levelTraits has HighestLevel_Player int2. LifeBalance through
                    // IGBSuperVolleyBalance fill indices 1 to 9, TotalGamesPlayed is at 10,
                    // GoldBalance at 11, HighestLevel_Player at 12, ScrollBalance at 13 and
                    // TournamentLeagueStatus_Player at 14.
                    TraitName = "GameActivity.AtEndOfContent_Player",
                    ColumnName = "int1"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.LifeBalance",
                    ColumnName = "int7"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.CherryBalance",
                    ColumnName = "int9"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.IGBArrowBalance",
                    ColumnName = "int11"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.PGBMagicWandBalance",
                    ColumnName = "int13"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.PGB3MovesBalance",
                    ColumnName = "int15"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.PGBArrowVolleyBalance",
                    ColumnName = "int17"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.IGBSuperCharmStarBalance",
                    ColumnName = "int19"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.IGBCharmBombBalance",
                    ColumnName = "int21"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.IGBSuperVolleyBalance",
                    ColumnName = "int23"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "GameActivity.TotalGamesPlayed",
                    ColumnName = "int3"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.GoldBalance",
                    ColumnName = "int5"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "GameActivity.HighestLevel_Player",
                    ColumnName = "int2"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.ScrollBalance",
                    ColumnName = "int71"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "GameActivity.TournamentLeagueStatus_Player",
                    ColumnName = "int82"
                }
};
            // Same pairs and same order as fTUETraits, entry for entry: GoldBalance and
            // HighestLevel_Player sit at 11 and 12 after TotalGamesPlayed. It is a separate array
            // with separate entries, not a reference to fTUETraits.
            taleTraits = new Mediator.Analytics.AnalyticsEventTraitData[]
{
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    // Both this table and prizeBoxTraits put TotalGamesPlayed at index 10 and two
                    // moved entries at 11 and 12, but they move different pairs. Here they are
                    // GoldBalance int5 and HighestLevel_Player int2. In prizeBoxTraits they are
                    // AtEndOfContent_Player int1 and HighestLevel_Player int2.
                    TraitName = "GameActivity.AtEndOfContent_Player",
                    ColumnName = "int1"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.LifeBalance",
                    ColumnName = "int7"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.CherryBalance",
                    ColumnName = "int9"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.IGBArrowBalance",
                    ColumnName = "int11"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.PGBMagicWandBalance",
                    ColumnName = "int13"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.PGB3MovesBalance",
                    ColumnName = "int15"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.PGBArrowVolleyBalance",
                    ColumnName = "int17"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.IGBSuperCharmStarBalance",
                    ColumnName = "int19"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.IGBCharmBombBalance",
                    ColumnName = "int21"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.IGBSuperVolleyBalance",
                    ColumnName = "int23"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "GameActivity.TotalGamesPlayed",
                    ColumnName = "int3"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.GoldBalance",
                    ColumnName = "int5"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "GameActivity.HighestLevel_Player",
                    ColumnName = "int2"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.ScrollBalance",
                    ColumnName = "int71"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "GameActivity.TournamentLeagueStatus_Player",
                    ColumnName = "int82"
                }
};
            // The third table in the fTUETraits order, with fifteen entries. Like fTUETraits and
            // taleTraits, it lists LifeBalance at index 1 and GoldBalance at index 11.
            taleDownloadTraits = new Mediator.Analytics.AnalyticsEventTraitData[]
{
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    // From index 1 to index 9 this table runs the Economy columns int7, int9 …
                    // int23 in ascending order. int5 is left out at that point and appears at
                    // index 11 instead.
                    TraitName = "GameActivity.AtEndOfContent_Player",
                    ColumnName = "int1"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.LifeBalance",
                    ColumnName = "int7"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.CherryBalance",
                    ColumnName = "int9"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.IGBArrowBalance",
                    ColumnName = "int11"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.PGBMagicWandBalance",
                    ColumnName = "int13"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.PGB3MovesBalance",
                    ColumnName = "int15"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.PGBArrowVolleyBalance",
                    ColumnName = "int17"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.IGBSuperCharmStarBalance",
                    ColumnName = "int19"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.IGBCharmBombBalance",
                    ColumnName = "int21"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.IGBSuperVolleyBalance",
                    ColumnName = "int23"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "GameActivity.TotalGamesPlayed",
                    ColumnName = "int3"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.GoldBalance",
                    ColumnName = "int5"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "GameActivity.HighestLevel_Player",
                    ColumnName = "int2"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.ScrollBalance",
                    ColumnName = "int71"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "GameActivity.TournamentLeagueStatus_Player",
                    ColumnName = "int82"
                }
};

            // The smallest table: four entries, all with the GameActivity prefix and none from
            // Economy. Its columns are in ascending order, int1, int2, int3 and int82, at indices
            // 0 to 3. Of the fifteen shared pairs, it leaves out all ten odd-column balances and
            // ScrollBalance.
            levelPassOfferTraits = new Mediator.Analytics.AnalyticsEventTraitData[]
            {
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    // Length is 4 here, not the 15 of most tables. Reading index 4 or above, or
                    // looping up to another table's length, would go past the end of this array
                    // and throw IndexOutOfRangeException.
                    TraitName = "GameActivity.AtEndOfContent_Player",
                    ColumnName = "int1"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "GameActivity.HighestLevel_Player",
                    ColumnName = "int2"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "GameActivity.TotalGamesPlayed",
                    ColumnName = "int3"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "GameActivity.TournamentLeagueStatus_Player",
                    ColumnName = "int82"
                }
            };

            // Same fifteen pairs as levelTraits in a different order. Economy entries come first,
            // but PGB3MovesBalance (int15) is moved to index 9, after IGBSuperVolleyBalance.
            // ScrollBalance is at 10, and the four GameActivity pairs int1, int2, int3 and int82
            // fill indices 11 to 14. This is the only table where ScrollBalance comes before
            // AtEndOfContent_Player.
            limitedTimeShopTraits = new Mediator.Analytics.AnalyticsEventTraitData[]
{
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    // Index 0 is GoldBalance int5. Index 5 holds PGBArrowVolleyBalance int17
                    // directly after PGBMagicWandBalance int13, so int15 is skipped there and
                    // appears at index 9 instead. TotalGamesPlayed is at 13 rather than 12,
                    // because the GameActivity pairs come last in column order 1, 2, 3, 82.
                    TraitName = "Economy.GoldBalance",
                    ColumnName = "int5"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.LifeBalance",
                    ColumnName = "int7"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.CherryBalance",
                    ColumnName = "int9"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.IGBArrowBalance",
                    ColumnName = "int11"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.PGBMagicWandBalance",
                    ColumnName = "int13"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.PGBArrowVolleyBalance",
                    ColumnName = "int17"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.IGBSuperCharmStarBalance",
                    ColumnName = "int19"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.IGBCharmBombBalance",
                    ColumnName = "int21"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.IGBSuperVolleyBalance",
                    ColumnName = "int23"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.PGB3MovesBalance",
                    ColumnName = "int15"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.ScrollBalance",
                    ColumnName = "int71"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "GameActivity.AtEndOfContent_Player",
                    ColumnName = "int1"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "GameActivity.HighestLevel_Player",
                    ColumnName = "int2"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "GameActivity.TotalGamesPlayed",
                    ColumnName = "int3"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "GameActivity.TournamentLeagueStatus_Player",
                    ColumnName = "int82"
                }
};

            // Same fifteen pairs as levelTraits. Indices 0 to 11 match it exactly (int1, int2,
            // then int5 to int23). Only the last three positions differ: ScrollBalance moves from
            // 13 to 12, TournamentLeagueStatus_Player from 14 to 13, and TotalGamesPlayed from 12
            // to 14. The irregular indentation of the closing braces is layout only.
            leagueTraits = new Mediator.Analytics.AnalyticsEventTraitData[]
            {
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    // TotalGamesPlayed int3 is the final entry here, at index 14. It is the only
                    // entry whose position differs by two from levelTraits. ScrollBalance and
                    // TournamentLeagueStatus_Player each move up by one to fill the gap.
                    TraitName = "GameActivity.AtEndOfContent_Player",
                    ColumnName = "int1"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "GameActivity.HighestLevel_Player",
                    ColumnName = "int2"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.GoldBalance",
                    ColumnName = "int5"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.LifeBalance",
                    ColumnName = "int7"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.CherryBalance",
                    ColumnName = "int9"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.IGBArrowBalance",
                    ColumnName = "int11"
                 },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.PGBMagicWandBalance",
                    ColumnName = "int13"
                 },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.PGB3MovesBalance",
                    ColumnName = "int15"
                 },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.PGBArrowVolleyBalance",
                    ColumnName = "int17"
                 },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.IGBSuperCharmStarBalance",
                    ColumnName = "int19"
                 },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.IGBCharmBombBalance",
                    ColumnName = "int21"
                 },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.IGBSuperVolleyBalance",
                    ColumnName = "int23"
                 },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.ScrollBalance",
                    ColumnName = "int71"
                 },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "GameActivity.TournamentLeagueStatus_Player",
                    ColumnName = "int82"
                 },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "GameActivity.TotalGamesPlayed",
                    ColumnName = "int3"
                }
            };

            // Same fifteen pairs as levelTraits, here sorted by ascending column number: int1,
            // int2, int3, int5, int7 … int23, int71, int82. It is the only fifteen-entry table in
            // strict column order. levelPassOfferTraits is also ascending, but it has only four
            // entries.
            activityRewardTraits = new Mediator.Analytics.AnalyticsEventTraitData[]
            {
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    // Index 2 is TotalGamesPlayed int3, so every Economy balance from GoldBalance
                    // (index 3) to IGBSuperVolleyBalance (index 12) sits one index later than in
                    // levelTraits. For example, LifeBalance int7 is at 4 here and at 3 there.
                    // ScrollBalance and TournamentLeagueStatus_Player stay at 13 and 14.
                    TraitName = "GameActivity.AtEndOfContent_Player",
                    ColumnName = "int1"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "GameActivity.HighestLevel_Player",
                    ColumnName = "int2"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "GameActivity.TotalGamesPlayed",
                    ColumnName = "int3"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.GoldBalance",
                    ColumnName = "int5"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.LifeBalance",
                    ColumnName = "int7"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.CherryBalance",
                    ColumnName = "int9"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.IGBArrowBalance",
                    ColumnName = "int11"
                 },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.PGBMagicWandBalance",
                    ColumnName = "int13"
                 },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.PGB3MovesBalance",
                    ColumnName = "int15"
                 },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.PGBArrowVolleyBalance",
                    ColumnName = "int17"
                 },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.IGBSuperCharmStarBalance",
                    ColumnName = "int19"
                 },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.IGBCharmBombBalance",
                    ColumnName = "int21"
                 },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.IGBSuperVolleyBalance",
                    ColumnName = "int23"
                 },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.ScrollBalance",
                    ColumnName = "int71"
                 },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "GameActivity.TournamentLeagueStatus_Player",
                    ColumnName = "int82"
                 }
            };

            // Same fifteen pairs as levelTraits. Indices 0 to 9 match it (int1, int2, int5 to
            // int19), then the order changes. TournamentLeagueStatus_Player is at 10,
            // TotalGamesPlayed at 11, ScrollBalance at 12, and IGBCharmBombBalance and
            // IGBSuperVolleyBalance come last at 13 and 14.
            rewardPreviewTraits = new Mediator.Analytics.AnalyticsEventTraitData[]
            {
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    // IGBCharmBombBalance int21 and IGBSuperVolleyBalance int23 follow
                    // IGBSuperCharmStarBalance directly in levelTraits, at 10 and 11, but come
                    // last here at 13 and 14. TournamentLeagueStatus_Player moves the other way,
                    // from 14 to 10, and TotalGamesPlayed goes from 12 to 11.
                    TraitName = "GameActivity.AtEndOfContent_Player",
                    ColumnName = "int1"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "GameActivity.HighestLevel_Player",
                    ColumnName = "int2"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.GoldBalance",
                    ColumnName = "int5"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.LifeBalance",
                    ColumnName = "int7"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.CherryBalance",
                    ColumnName = "int9"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.IGBArrowBalance",
                    ColumnName = "int11"
                 },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.PGBMagicWandBalance",
                    ColumnName = "int13"
                 },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.PGB3MovesBalance",
                    ColumnName = "int15"
                 },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.PGBArrowVolleyBalance",
                    ColumnName = "int17"
                 },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.IGBSuperCharmStarBalance",
                    ColumnName = "int19"
                 },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "GameActivity.TournamentLeagueStatus_Player",
                    ColumnName = "int82"
                 },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "GameActivity.TotalGamesPlayed",
                    ColumnName = "int3"
                },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.ScrollBalance",
                    ColumnName = "int71"
                 },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.IGBCharmBombBalance",
                    ColumnName = "int21"
                 },
                new Mediator.Analytics.AnalyticsEventTraitData
                {
                    TraitName = "Economy.IGBSuperVolleyBalance",
                    ColumnName = "int23"
                 }
            };

            // Unlike the other tables, the size is written out as 16. The compiler requires the
            // initializer to hold exactly that many entries, so adding or removing a pair without
            // changing the number is a compile error. The comma after the last entry is allowed
            // and adds nothing. Indices 0 to 14 repeat levelTraits in order.
            shopViewTraits = new Mediator.Analytics.AnalyticsEventTraitData[16] {
                new Mediator.Analytics.AnalyticsEventTraitData{
                    // The extra sixteenth pair, at index 15, sets this table apart. It is the only
                    // trait name in any table that starts with "$" instead of "GameActivity." or
                    // "Economy.", and the only column that starts with "char" instead of "int".
                    // Like the others, it is stored exactly as written.
                    TraitName = "GameActivity.AtEndOfContent_Player",
                    ColumnName = "int1"
                }, 
                new Mediator.Analytics.AnalyticsEventTraitData{
                    TraitName = "GameActivity.HighestLevel_Player",
                    ColumnName = "int2"
                }, 
                new Mediator.Analytics.AnalyticsEventTraitData{
                    TraitName = "Economy.GoldBalance",
                    ColumnName = "int5"
                }, 
                new Mediator.Analytics.AnalyticsEventTraitData{
                    TraitName = "Economy.LifeBalance",
                    ColumnName = "int7"
                }, 
                new Mediator.Analytics.AnalyticsEventTraitData{
                    TraitName = "Economy.CherryBalance",
                    ColumnName = "int9"
                }, 
                new Mediator.Analytics.AnalyticsEventTraitData{
                    TraitName = "Economy.IGBArrowBalance",
                    ColumnName = "int11"
                }, 
                new Mediator.Analytics.AnalyticsEventTraitData{
                    TraitName = "Economy.PGBMagicWandBalance",
                    ColumnName = "int13"
                }, 
                new Mediator.Analytics.AnalyticsEventTraitData{
                    TraitName = "Economy.PGB3MovesBalance",
                    ColumnName = "int15"
                }, 
                new Mediator.Analytics.AnalyticsEventTraitData{
                    TraitName = "Economy.PGBArrowVolleyBalance",
                    ColumnName = "int17"
                }, 
                new Mediator.Analytics.AnalyticsEventTraitData{
                    TraitName = "Economy.IGBSuperCharmStarBalance",
                    ColumnName = "int19"
                }, 
                new Mediator.Analytics.AnalyticsEventTraitData{
                    TraitName = "Economy.IGBCharmBombBalance",
                    ColumnName = "int21"
                }, 
                new Mediator.Analytics.AnalyticsEventTraitData{
                    TraitName = "Economy.IGBSuperVolleyBalance",
                    ColumnName = "int23"
                }, 
                new Mediator.Analytics.AnalyticsEventTraitData{
                    TraitName = "GameActivity.TotalGamesPlayed",
                    ColumnName = "int3"
                }, 
                new Mediator.Analytics.AnalyticsEventTraitData{
                    TraitName = "Economy.ScrollBalance",
                    ColumnName = "int71"
                }, 
                new Mediator.Analytics.AnalyticsEventTraitData{
                    TraitName = "GameActivity.TournamentLeagueStatus_Player",
                    ColumnName = "int82"
                }, 
                new Mediator.Analytics.AnalyticsEventTraitData{
                    TraitName = "$Device.Store",
                    ColumnName = "char43"
                },
            };

        }
    }
}
