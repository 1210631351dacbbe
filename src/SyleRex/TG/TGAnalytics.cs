/*
 * Turns game-side data records into analytics events. Each public Submit method copies the fields
 * of its record into a new AnalyticsCustomVariables, giving every value a name and a typed slot
 * key. It then passes that object to InternalSubmitEvent with a fixed event id (101 for levels up
 * to 109 for ads) and one of the static trait tables. InternalSubmitEvent asks SdkStateChecker
 * whether initialization has finished, and only then forwards id, variables and traits to the
 * shared static controller. Apart from that controller reference, the class keeps no state between
 * calls: the trait arrays are built once when the type is initialized, and every call reuses them.
 */
using JetBrains.Annotations;
using SyleRex.TG.Mediator.Analytics;
using SyleRex.TG.Mediator.Utils;
using UnityEngine;

namespace SyleRex.TG
{
    public static partial class TGAnalytics
    {
        #region Private static members

        /// <summary>
        /// Shared AnalyticsController that receives every forwarded event. It must hold a
        /// controller by the time SdkStateChecker reports initialization complete, because
        /// InternalSubmitEvent dereferences it right after that check; if it is still null then,
        /// the call throws NullReferenceException. The UsedImplicitly attribute only tells
        /// JetBrains code analysis to treat the field as used.
        /// </summary>
        [UsedImplicitly] private static AnalyticsController controller;

        /// <summary>
        /// Trait list sent with event 101 by SubmitLevel. Each entry is built from two integers,
        /// and in every table of this class the second integer is 0 or 1. The first fifteen entries
        /// match the opening of lifeTraits, extraMoveTraits and boostTraits. Everything from the
        /// (9, 1) entry to the end matches extraMoveTraits and boostTraits entry for entry. Nothing
        /// in code ties these tables together, so an edit to one is not carried to the others.
        /// Readonly fixes only the array reference: an element written at run time would change
        /// every later event that sends this table.
        /// </summary>
        private static readonly AnalyticsEventTraitData[] levelTraits = {
		    new AnalyticsEventTraitData(18, 0),
		    new AnalyticsEventTraitData(19, 0),
		    new AnalyticsEventTraitData(20, 0),
		    new AnalyticsEventTraitData(21, 0),
		    new AnalyticsEventTraitData(4, 1),
		    new AnalyticsEventTraitData(6, 1),
		    new AnalyticsEventTraitData(10, 1),
		    new AnalyticsEventTraitData(12, 1),
		    new AnalyticsEventTraitData(14, 1),
		    new AnalyticsEventTraitData(16, 1),
		    new AnalyticsEventTraitData(18, 1),
		    new AnalyticsEventTraitData(20, 1),
		    new AnalyticsEventTraitData(22, 1),
		    new AnalyticsEventTraitData(5, 1),
		    new AnalyticsEventTraitData(5, 1),
		    new AnalyticsEventTraitData(22, 0),
		    new AnalyticsEventTraitData(5, 0),
		    new AnalyticsEventTraitData(23, 0),
		    new AnalyticsEventTraitData(7, 0),
		    new AnalyticsEventTraitData(4, 0),
		    new AnalyticsEventTraitData(24, 0),
		    new AnalyticsEventTraitData(25, 0),
		    new AnalyticsEventTraitData(26, 0),
		    new AnalyticsEventTraitData(27, 0),
		    new AnalyticsEventTraitData(28, 0),
		    new AnalyticsEventTraitData(29, 0),
		    new AnalyticsEventTraitData(30, 0),
		    new AnalyticsEventTraitData(31, 0),
		    new AnalyticsEventTraitData(32, 0),
		    new AnalyticsEventTraitData(33, 0),
		    new AnalyticsEventTraitData(34, 0),
		    new AnalyticsEventTraitData(35, 0),
		    new AnalyticsEventTraitData(36, 0),
		    new AnalyticsEventTraitData(37, 0),
		    new AnalyticsEventTraitData(38, 0),
		    new AnalyticsEventTraitData(39, 0),
		    new AnalyticsEventTraitData(40, 0),
		    new AnalyticsEventTraitData(41, 0),
		    new AnalyticsEventTraitData(42, 0),
		    new AnalyticsEventTraitData(43, 0),
		    new AnalyticsEventTraitData(44, 0),
		    new AnalyticsEventTraitData(45, 0),
		    new AnalyticsEventTraitData(9, 1),
		    new AnalyticsEventTraitData(11, 1),
		    new AnalyticsEventTraitData(13, 1),
		    new AnalyticsEventTraitData(15, 1),
		    new AnalyticsEventTraitData(17, 1),
		    new AnalyticsEventTraitData(19, 1),
		    new AnalyticsEventTraitData(21, 1),
		    new AnalyticsEventTraitData(23, 1),
		    new AnalyticsEventTraitData(25, 1),
		    new AnalyticsEventTraitData(26, 1),
		    new AnalyticsEventTraitData(26, 1),
		    new AnalyticsEventTraitData(120, 0),
		    new AnalyticsEventTraitData(65, 0),
		    new AnalyticsEventTraitData(46, 0),
		    new AnalyticsEventTraitData(47, 0),
		    new AnalyticsEventTraitData(24, 1),
		    new AnalyticsEventTraitData(25, 1),
		    new AnalyticsEventTraitData(26, 1),
		    new AnalyticsEventTraitData(27, 1),
		    new AnalyticsEventTraitData(28, 1),
		    new AnalyticsEventTraitData(29, 1),
		    new AnalyticsEventTraitData(30, 1),
		    new AnalyticsEventTraitData(31, 1),
		    new AnalyticsEventTraitData(32, 1),
		    new AnalyticsEventTraitData(33, 1),
		    new AnalyticsEventTraitData(34, 1),
		    new AnalyticsEventTraitData(35, 1),
		    new AnalyticsEventTraitData(36, 1),
		    new AnalyticsEventTraitData(37, 1),
		    new AnalyticsEventTraitData(38, 1),
		    new AnalyticsEventTraitData(39, 1),
		    new AnalyticsEventTraitData(40, 1),
		    new AnalyticsEventTraitData(41, 1),
		    new AnalyticsEventTraitData(42, 1),
		    new AnalyticsEventTraitData(43, 1),
		    new AnalyticsEventTraitData(44, 1),
		    new AnalyticsEventTraitData(45, 1),
		    new AnalyticsEventTraitData(69, 0),
		    new AnalyticsEventTraitData(74, 0),
		    new AnalyticsEventTraitData(75, 0),
		    new AnalyticsEventTraitData(76, 0),
		    new AnalyticsEventTraitData(78, 0),
		    new AnalyticsEventTraitData(73, 0),
		    new AnalyticsEventTraitData(66, 1),
		    new AnalyticsEventTraitData(67, 1),
		    new AnalyticsEventTraitData(68, 1),
		    new AnalyticsEventTraitData(70, 1),
		    new AnalyticsEventTraitData(71, 1),
		    new AnalyticsEventTraitData(72, 1)
	    };
        
        /// <summary>
        /// Trait list sent with event 102 by SubmitLife. It opens with the same fifteen entries as
        /// levelTraits. Where levelTraits continues (22, 0), (5, 0), (23, 0), (7, 0), (4, 0), this
        /// table has (48, 0), (4, 0), (49, 0), (3, 0), (2, 0), followed by a shorter run of (n, 0)
        /// entries. After the run ending (47, 0) it leaves out the (24, 1) to (45, 1) entries and
        /// the (69, 0) to (78, 0) group. It keeps only (73, 0) before the closing six entries that
        /// end with (72, 1).
        /// </summary>
        private static readonly AnalyticsEventTraitData[] lifeTraits = {
		    new AnalyticsEventTraitData(18, 0),
		    new AnalyticsEventTraitData(19, 0),
		    new AnalyticsEventTraitData(20, 0),
		    new AnalyticsEventTraitData(21, 0),
		    new AnalyticsEventTraitData(4, 1),
		    new AnalyticsEventTraitData(6, 1),
		    new AnalyticsEventTraitData(10, 1),
		    new AnalyticsEventTraitData(12, 1),
		    new AnalyticsEventTraitData(14, 1),
		    new AnalyticsEventTraitData(16, 1),
		    new AnalyticsEventTraitData(18, 1),
		    new AnalyticsEventTraitData(20, 1),
		    new AnalyticsEventTraitData(22, 1),
		    new AnalyticsEventTraitData(5, 1),
		    new AnalyticsEventTraitData(5, 1),
		    new AnalyticsEventTraitData(48, 0),
		    new AnalyticsEventTraitData(4, 0),
		    new AnalyticsEventTraitData(49, 0),
		    new AnalyticsEventTraitData(3, 0),
		    new AnalyticsEventTraitData(2, 0),
		    new AnalyticsEventTraitData(24, 0),
		    new AnalyticsEventTraitData(25, 0),
		    new AnalyticsEventTraitData(26, 0),
		    new AnalyticsEventTraitData(27, 0),
		    new AnalyticsEventTraitData(28, 0),
		    new AnalyticsEventTraitData(29, 0),
		    new AnalyticsEventTraitData(30, 0),
		    new AnalyticsEventTraitData(32, 0),
		    new AnalyticsEventTraitData(39, 0),
		    new AnalyticsEventTraitData(40, 0),
		    new AnalyticsEventTraitData(41, 0),
		    new AnalyticsEventTraitData(42, 0),
		    new AnalyticsEventTraitData(43, 0),
		    new AnalyticsEventTraitData(44, 0),
		    new AnalyticsEventTraitData(45, 0),
		    new AnalyticsEventTraitData(9, 1),
		    new AnalyticsEventTraitData(11, 1),
		    new AnalyticsEventTraitData(13, 1),
		    new AnalyticsEventTraitData(15, 1),
		    new AnalyticsEventTraitData(17, 1),
		    new AnalyticsEventTraitData(19, 1),
		    new AnalyticsEventTraitData(21, 1),
		    new AnalyticsEventTraitData(23, 1),
		    new AnalyticsEventTraitData(25, 1),
		    new AnalyticsEventTraitData(26, 1),
		    new AnalyticsEventTraitData(26, 1),
		    new AnalyticsEventTraitData(120, 0),
		    new AnalyticsEventTraitData(65, 0),
		    new AnalyticsEventTraitData(46, 0),
		    new AnalyticsEventTraitData(47, 0),
		    new AnalyticsEventTraitData(73, 0),
		    new AnalyticsEventTraitData(66, 1),
		    new AnalyticsEventTraitData(67, 1),
		    new AnalyticsEventTraitData(68, 1),
		    new AnalyticsEventTraitData(70, 1),
		    new AnalyticsEventTraitData(71, 1),
		    new AnalyticsEventTraitData(72, 1)
	    };
        
        /// <summary>
        /// Trait list sent with event 103 by SubmitExtraMove. Only the block after the shared
        /// fifteen-entry opening is its own: it starts (50, 0), (51, 0), (52, 0), (29, 0), (4, 0),
        /// (49, 0), then lists 24 to 28, 30 to 32 and 39 to 45, each with 0. From the (9, 1) entry
        /// onward it is identical to the tail of levelTraits and boostTraits.
        /// </summary>
        private static readonly AnalyticsEventTraitData[] extraMoveTraits = {
		    new AnalyticsEventTraitData(18, 0),
		    new AnalyticsEventTraitData(19, 0),
		    new AnalyticsEventTraitData(20, 0),
		    new AnalyticsEventTraitData(21, 0),
		    new AnalyticsEventTraitData(4, 1),
		    new AnalyticsEventTraitData(6, 1),
		    new AnalyticsEventTraitData(10, 1),
		    new AnalyticsEventTraitData(12, 1),
		    new AnalyticsEventTraitData(14, 1),
		    new AnalyticsEventTraitData(16, 1),
		    new AnalyticsEventTraitData(18, 1),
		    new AnalyticsEventTraitData(20, 1),
		    new AnalyticsEventTraitData(22, 1),
		    new AnalyticsEventTraitData(5, 1),
		    new AnalyticsEventTraitData(5, 1),
		    new AnalyticsEventTraitData(50, 0),
		    new AnalyticsEventTraitData(51, 0),
		    new AnalyticsEventTraitData(52, 0),
		    new AnalyticsEventTraitData(29, 0),
		    new AnalyticsEventTraitData(4, 0),
		    new AnalyticsEventTraitData(49, 0),
		    new AnalyticsEventTraitData(24, 0),
		    new AnalyticsEventTraitData(25, 0),
		    new AnalyticsEventTraitData(26, 0),
		    new AnalyticsEventTraitData(27, 0),
		    new AnalyticsEventTraitData(28, 0),
		    new AnalyticsEventTraitData(30, 0),
		    new AnalyticsEventTraitData(31, 0),
		    new AnalyticsEventTraitData(32, 0),
		    new AnalyticsEventTraitData(39, 0),
		    new AnalyticsEventTraitData(40, 0),
		    new AnalyticsEventTraitData(41, 0),
		    new AnalyticsEventTraitData(42, 0),
		    new AnalyticsEventTraitData(43, 0),
		    new AnalyticsEventTraitData(44, 0),
		    new AnalyticsEventTraitData(45, 0),
		    new AnalyticsEventTraitData(9, 1),
		    new AnalyticsEventTraitData(11, 1),
		    new AnalyticsEventTraitData(13, 1),
		    new AnalyticsEventTraitData(15, 1),
		    new AnalyticsEventTraitData(17, 1),
		    new AnalyticsEventTraitData(19, 1),
		    new AnalyticsEventTraitData(21, 1),
		    new AnalyticsEventTraitData(23, 1),
		    new AnalyticsEventTraitData(25, 1),
		    new AnalyticsEventTraitData(26, 1),
		    new AnalyticsEventTraitData(26, 1),
		    new AnalyticsEventTraitData(120, 0),
		    new AnalyticsEventTraitData(65, 0),
		    new AnalyticsEventTraitData(46, 0),
		    new AnalyticsEventTraitData(47, 0),
		    new AnalyticsEventTraitData(24, 1),
		    new AnalyticsEventTraitData(25, 1),
		    new AnalyticsEventTraitData(26, 1),
		    new AnalyticsEventTraitData(27, 1),
		    new AnalyticsEventTraitData(28, 1),
		    new AnalyticsEventTraitData(29, 1),
		    new AnalyticsEventTraitData(30, 1),
		    new AnalyticsEventTraitData(31, 1),
		    new AnalyticsEventTraitData(32, 1),
		    new AnalyticsEventTraitData(33, 1),
		    new AnalyticsEventTraitData(34, 1),
		    new AnalyticsEventTraitData(35, 1),
		    new AnalyticsEventTraitData(36, 1),
		    new AnalyticsEventTraitData(37, 1),
		    new AnalyticsEventTraitData(38, 1),
		    new AnalyticsEventTraitData(39, 1),
		    new AnalyticsEventTraitData(40, 1),
		    new AnalyticsEventTraitData(41, 1),
		    new AnalyticsEventTraitData(42, 1),
		    new AnalyticsEventTraitData(43, 1),
		    new AnalyticsEventTraitData(44, 1),
		    new AnalyticsEventTraitData(45, 1),
		    new AnalyticsEventTraitData(69, 0),
		    new AnalyticsEventTraitData(74, 0),
		    new AnalyticsEventTraitData(75, 0),
		    new AnalyticsEventTraitData(76, 0),
		    new AnalyticsEventTraitData(78, 0),
		    new AnalyticsEventTraitData(73, 0),
		    new AnalyticsEventTraitData(66, 1),
		    new AnalyticsEventTraitData(67, 1),
		    new AnalyticsEventTraitData(68, 1),
		    new AnalyticsEventTraitData(70, 1),
		    new AnalyticsEventTraitData(71, 1),
		    new AnalyticsEventTraitData(72, 1)
	    };
        
        /// <summary>
        /// Trait list sent with event 104 by SubmitBoost. It differs from extraMoveTraits only at
        /// the start of its middle block. That block opens (53, 0), (54, 0), (55, 0), (29, 0), (4,
        /// 0), (49, 0), (56, 0), (57, 0) in place of the entries built on 50 to 52. The (n, 0)
        /// selection that follows and the whole tail are the same.
        /// </summary>
        private static readonly AnalyticsEventTraitData[] boostTraits = {
		    new AnalyticsEventTraitData(18, 0),
		    new AnalyticsEventTraitData(19, 0),
		    new AnalyticsEventTraitData(20, 0),
		    new AnalyticsEventTraitData(21, 0),
		    new AnalyticsEventTraitData(4, 1),
		    new AnalyticsEventTraitData(6, 1),
		    new AnalyticsEventTraitData(10, 1),
		    new AnalyticsEventTraitData(12, 1),
		    new AnalyticsEventTraitData(14, 1),
		    new AnalyticsEventTraitData(16, 1),
		    new AnalyticsEventTraitData(18, 1),
		    new AnalyticsEventTraitData(20, 1),
		    new AnalyticsEventTraitData(22, 1),
		    new AnalyticsEventTraitData(5, 1),
		    new AnalyticsEventTraitData(5, 1),
		    new AnalyticsEventTraitData(53, 0),
		    new AnalyticsEventTraitData(54, 0),
		    new AnalyticsEventTraitData(55, 0),
		    new AnalyticsEventTraitData(29, 0),
		    new AnalyticsEventTraitData(4, 0),
		    new AnalyticsEventTraitData(49, 0),
		    new AnalyticsEventTraitData(56, 0),
		    new AnalyticsEventTraitData(57, 0),
		    new AnalyticsEventTraitData(24, 0),
		    new AnalyticsEventTraitData(25, 0),
		    new AnalyticsEventTraitData(26, 0),
		    new AnalyticsEventTraitData(27, 0),
		    new AnalyticsEventTraitData(28, 0),
		    new AnalyticsEventTraitData(30, 0),
		    new AnalyticsEventTraitData(31, 0),
		    new AnalyticsEventTraitData(32, 0),
		    new AnalyticsEventTraitData(39, 0),
		    new AnalyticsEventTraitData(40, 0),
		    new AnalyticsEventTraitData(41, 0),
		    new AnalyticsEventTraitData(42, 0),
		    new AnalyticsEventTraitData(43, 0),
		    new AnalyticsEventTraitData(44, 0),
		    new AnalyticsEventTraitData(45, 0),
		    new AnalyticsEventTraitData(9, 1),
		    new AnalyticsEventTraitData(11, 1),
		    new AnalyticsEventTraitData(13, 1),
		    new AnalyticsEventTraitData(15, 1),
		    new AnalyticsEventTraitData(17, 1),
		    new AnalyticsEventTraitData(19, 1),
		    new AnalyticsEventTraitData(21, 1),
		    new AnalyticsEventTraitData(23, 1),
		    new AnalyticsEventTraitData(25, 1),
		    new AnalyticsEventTraitData(26, 1),
		    new AnalyticsEventTraitData(26, 1),
		    new AnalyticsEventTraitData(120, 0),
		    new AnalyticsEventTraitData(65, 0),
		    new AnalyticsEventTraitData(46, 0),
		    new AnalyticsEventTraitData(47, 0),
		    new AnalyticsEventTraitData(24, 1),
		    new AnalyticsEventTraitData(25, 1),
		    new AnalyticsEventTraitData(26, 1),
		    new AnalyticsEventTraitData(27, 1),
		    new AnalyticsEventTraitData(28, 1),
		    new AnalyticsEventTraitData(29, 1),
		    new AnalyticsEventTraitData(30, 1),
		    new AnalyticsEventTraitData(31, 1),
		    new AnalyticsEventTraitData(32, 1),
		    new AnalyticsEventTraitData(33, 1),
		    new AnalyticsEventTraitData(34, 1),
		    new AnalyticsEventTraitData(35, 1),
		    new AnalyticsEventTraitData(36, 1),
		    new AnalyticsEventTraitData(37, 1),
		    new AnalyticsEventTraitData(38, 1),
		    new AnalyticsEventTraitData(39, 1),
		    new AnalyticsEventTraitData(40, 1),
		    new AnalyticsEventTraitData(41, 1),
		    new AnalyticsEventTraitData(42, 1),
		    new AnalyticsEventTraitData(43, 1),
		    new AnalyticsEventTraitData(44, 1),
		    new AnalyticsEventTraitData(45, 1),
		    new AnalyticsEventTraitData(69, 0),
		    new AnalyticsEventTraitData(74, 0),
		    new AnalyticsEventTraitData(75, 0),
		    new AnalyticsEventTraitData(76, 0),
		    new AnalyticsEventTraitData(78, 0),
		    new AnalyticsEventTraitData(73, 0),
		    new AnalyticsEventTraitData(66, 1),
		    new AnalyticsEventTraitData(67, 1),
		    new AnalyticsEventTraitData(68, 1),
		    new AnalyticsEventTraitData(70, 1),
		    new AnalyticsEventTraitData(71, 1),
		    new AnalyticsEventTraitData(72, 1)
	    };
        
        /// <summary>
        /// Trait list sent with event 105 by SubmitCherryTree. It has no (n, 1) entries before its
        /// closing group, and it has none of the shared fifteen-entry opening apart from (18, 0) to
        /// (21, 0). It ends with the (74, 0), (75, 0), (76, 0), (78, 0), (73, 0) group and the six
        /// entries 66, 67, 68, 70, 71 and 72 with 1. That same ending also closes prizeBoxTraits
        /// and lapsedSpenderTraits.
        /// </summary>
        private static readonly AnalyticsEventTraitData[] cherryTreeTraits = {
		    new AnalyticsEventTraitData(4, 0),
		    new AnalyticsEventTraitData(4, 0),
		    new AnalyticsEventTraitData(4, 0),
		    new AnalyticsEventTraitData(8, 0),
		    new AnalyticsEventTraitData(8, 0),
		    new AnalyticsEventTraitData(18, 0),
		    new AnalyticsEventTraitData(19, 0),
		    new AnalyticsEventTraitData(20, 0),
		    new AnalyticsEventTraitData(21, 0),
		    new AnalyticsEventTraitData(74, 0),
		    new AnalyticsEventTraitData(75, 0),
		    new AnalyticsEventTraitData(76, 0),
		    new AnalyticsEventTraitData(78, 0),
		    new AnalyticsEventTraitData(73, 0),
		    new AnalyticsEventTraitData(66, 1),
		    new AnalyticsEventTraitData(67, 1),
		    new AnalyticsEventTraitData(68, 1),
		    new AnalyticsEventTraitData(70, 1),
		    new AnalyticsEventTraitData(71, 1),
		    new AnalyticsEventTraitData(72, 1)
	    };
        
        /// <summary>
        /// Trait list sent with event 106 by SubmitPrizeBox. Its opening looks like the shared
        /// fifteen-entry block of levelTraits but is not the same. It adds (8, 1) between (6, 1)
        /// and (10, 1) and has no (5, 1) entries, so that block cannot be copied in as is. After
        /// (22, 1) come (24, 0) and (27, 0), then the closing eleven entries it shares with
        /// cherryTreeTraits.
        /// </summary>
        private static readonly AnalyticsEventTraitData[] prizeBoxTraits = {
		    new AnalyticsEventTraitData(18, 0),
		    new AnalyticsEventTraitData(19, 0),
		    new AnalyticsEventTraitData(20, 0),
		    new AnalyticsEventTraitData(21, 0),
		    new AnalyticsEventTraitData(4, 1),
		    new AnalyticsEventTraitData(6, 1),
		    new AnalyticsEventTraitData(8, 1),
		    new AnalyticsEventTraitData(10, 1),
		    new AnalyticsEventTraitData(12, 1),
		    new AnalyticsEventTraitData(14, 1),
		    new AnalyticsEventTraitData(16, 1),
		    new AnalyticsEventTraitData(18, 1),
		    new AnalyticsEventTraitData(20, 1),
		    new AnalyticsEventTraitData(22, 1),
		    new AnalyticsEventTraitData(24, 0),
		    new AnalyticsEventTraitData(27, 0),
		    new AnalyticsEventTraitData(74, 0),
		    new AnalyticsEventTraitData(75, 0),
		    new AnalyticsEventTraitData(76, 0),
		    new AnalyticsEventTraitData(78, 0),
		    new AnalyticsEventTraitData(73, 0),
		    new AnalyticsEventTraitData(66, 1),
		    new AnalyticsEventTraitData(67, 1),
		    new AnalyticsEventTraitData(68, 1),
		    new AnalyticsEventTraitData(70, 1),
		    new AnalyticsEventTraitData(71, 1),
		    new AnalyticsEventTraitData(72, 1)
	    };
        
        /// <summary>
        /// Trait list sent with event 107 by SubmitGameEventReward. Every entry has 0 as its second
        /// value except (66, 1), (67, 1), (68, 1), (71, 1) and (72, 1) near the end. The slot
        /// between (68, 1) and (71, 1), which holds (70, 1) in several other tables, holds (85, 0)
        /// here.
        /// </summary>
        private static readonly AnalyticsEventTraitData[] gameEventRewardTraits = {
		    new AnalyticsEventTraitData(18, 0),
		    new AnalyticsEventTraitData(20, 0),
		    new AnalyticsEventTraitData(22, 0),
		    new AnalyticsEventTraitData(24, 0),
		    new AnalyticsEventTraitData(25, 0),
		    new AnalyticsEventTraitData(26, 0),
		    new AnalyticsEventTraitData(29, 0),
		    new AnalyticsEventTraitData(30, 0),
		    new AnalyticsEventTraitData(32, 0),
		    new AnalyticsEventTraitData(33, 0),
		    new AnalyticsEventTraitData(1, 0),
		    new AnalyticsEventTraitData(120, 0),
		    new AnalyticsEventTraitData(8, 0),
		    new AnalyticsEventTraitData(70, 0),
		    new AnalyticsEventTraitData(74, 0),
		    new AnalyticsEventTraitData(76, 0),
		    new AnalyticsEventTraitData(6, 0),
		    new AnalyticsEventTraitData(77, 0),
		    new AnalyticsEventTraitData(78, 0),
		    new AnalyticsEventTraitData(79, 0),
		    new AnalyticsEventTraitData(81, 0),
		    new AnalyticsEventTraitData(80, 0),
		    new AnalyticsEventTraitData(73, 0),
		    new AnalyticsEventTraitData(40, 0),
		    new AnalyticsEventTraitData(39, 0),
		    new AnalyticsEventTraitData(38, 0),
		    new AnalyticsEventTraitData(10, 0),
		    new AnalyticsEventTraitData(9, 0),
		    new AnalyticsEventTraitData(83, 0),
		    new AnalyticsEventTraitData(84, 0),
		    new AnalyticsEventTraitData(66, 1),
		    new AnalyticsEventTraitData(67, 1),
		    new AnalyticsEventTraitData(68, 1),
		    new AnalyticsEventTraitData(85, 0),
		    new AnalyticsEventTraitData(71, 1),
		    new AnalyticsEventTraitData(72, 1)
	    };
        
        /// <summary>
        /// Trait list sent with event 108 by SubmitLapsedSpender: (4, 0) and (24, 0), followed by
        /// the same closing eleven entries as cherryTreeTraits and prizeBoxTraits.
        /// </summary>
        private static readonly AnalyticsEventTraitData[] lapsedSpenderTraits = {
		    new AnalyticsEventTraitData(4, 0),
		    new AnalyticsEventTraitData(24, 0),
		    new AnalyticsEventTraitData(74, 0),
		    new AnalyticsEventTraitData(75, 0),
		    new AnalyticsEventTraitData(76, 0),
		    new AnalyticsEventTraitData(78, 0),
		    new AnalyticsEventTraitData(73, 0),
		    new AnalyticsEventTraitData(66, 1),
		    new AnalyticsEventTraitData(67, 1),
		    new AnalyticsEventTraitData(68, 1),
		    new AnalyticsEventTraitData(70, 1),
		    new AnalyticsEventTraitData(71, 1),
		    new AnalyticsEventTraitData(72, 1)
	    };
        
        /// <summary>
        /// Trait list sent with event 109 by SubmitAd. Its closing (n, 1) group is 66, 67, 68, 69,
        /// 71, 72. It includes 69 and leaves out 70, unlike the closing groups of cherryTreeTraits,
        /// prizeBoxTraits and lapsedSpenderTraits.
        /// </summary>
        private static readonly AnalyticsEventTraitData[] adTraits = {
		    new AnalyticsEventTraitData(8, 0),
		    new AnalyticsEventTraitData(24, 0),
		    new AnalyticsEventTraitData(25, 0),
		    new AnalyticsEventTraitData(26, 0),
		    new AnalyticsEventTraitData(27, 0),
		    new AnalyticsEventTraitData(28, 0),
		    new AnalyticsEventTraitData(29, 0),
		    new AnalyticsEventTraitData(30, 0),
		    new AnalyticsEventTraitData(74, 0),
		    new AnalyticsEventTraitData(75, 0),
		    new AnalyticsEventTraitData(76, 0),
		    new AnalyticsEventTraitData(78, 0),
		    new AnalyticsEventTraitData(79, 0),
		    new AnalyticsEventTraitData(81, 0),
		    new AnalyticsEventTraitData(80, 0),
		    new AnalyticsEventTraitData(73, 0),
		    new AnalyticsEventTraitData(31, 0),
		    new AnalyticsEventTraitData(32, 0),
		    new AnalyticsEventTraitData(40, 0),
		    new AnalyticsEventTraitData(39, 0),
		    new AnalyticsEventTraitData(38, 0),
		    new AnalyticsEventTraitData(36, 0),
		    new AnalyticsEventTraitData(33, 0),
		    new AnalyticsEventTraitData(6, 0),
		    new AnalyticsEventTraitData(4, 0),
		    new AnalyticsEventTraitData(66, 1),
		    new AnalyticsEventTraitData(67, 1),
		    new AnalyticsEventTraitData(68, 1),
		    new AnalyticsEventTraitData(69, 1),
		    new AnalyticsEventTraitData(71, 1),
		    new AnalyticsEventTraitData(72, 1)
	    };
        
        /// <summary>
        /// Trait table in the same two-integer form, with first values reaching 153, higher than in
        /// most tables here. It ends with the full run (66, 1) to (72, 1), including both 69 and
        /// 70. Like the other tables, it is handed over by reference wherever it is passed.
        /// </summary>
        private static readonly AnalyticsEventTraitData[] questTraits = {
		    new AnalyticsEventTraitData(103, 0),
		    new AnalyticsEventTraitData(64, 1),
		    new AnalyticsEventTraitData(64, 1),
		    new AnalyticsEventTraitData(104, 1),
		    new AnalyticsEventTraitData(107, 1),
		    new AnalyticsEventTraitData(109, 1),
		    new AnalyticsEventTraitData(105, 1),
		    new AnalyticsEventTraitData(106, 1),
		    new AnalyticsEventTraitData(100, 1),
		    new AnalyticsEventTraitData(102, 1),
		    new AnalyticsEventTraitData(101, 1),
		    new AnalyticsEventTraitData(108, 1),
		    new AnalyticsEventTraitData(99, 1),
		    new AnalyticsEventTraitData(110, 1),
		    new AnalyticsEventTraitData(118, 0),
		    new AnalyticsEventTraitData(153, 0),
		    new AnalyticsEventTraitData(114, 0),
		    new AnalyticsEventTraitData(115, 0),
		    new AnalyticsEventTraitData(116, 0),
		    new AnalyticsEventTraitData(117, 0),
		    new AnalyticsEventTraitData(113, 0),
		    new AnalyticsEventTraitData(111, 0),
		    new AnalyticsEventTraitData(112, 0),
		    new AnalyticsEventTraitData(136, 0),
		    new AnalyticsEventTraitData(138, 0),
		    new AnalyticsEventTraitData(139, 0),
		    new AnalyticsEventTraitData(137, 0),
		    new AnalyticsEventTraitData(121, 0),
		    new AnalyticsEventTraitData(120, 0),
		    new AnalyticsEventTraitData(122, 0),
		    new AnalyticsEventTraitData(146, 0),
		    new AnalyticsEventTraitData(149, 0),
		    new AnalyticsEventTraitData(151, 0),
		    new AnalyticsEventTraitData(144, 0),
		    new AnalyticsEventTraitData(145, 0),
		    new AnalyticsEventTraitData(137, 0),
		    new AnalyticsEventTraitData(138, 0),
		    new AnalyticsEventTraitData(100, 0),
		    new AnalyticsEventTraitData(120, 0),
		    new AnalyticsEventTraitData(120, 0),
		    new AnalyticsEventTraitData(120, 0),
		    new AnalyticsEventTraitData(119, 0),
		    new AnalyticsEventTraitData(150, 0),
		    new AnalyticsEventTraitData(148, 0),
		    new AnalyticsEventTraitData(64, 1),
		    new AnalyticsEventTraitData(64, 1),
		    new AnalyticsEventTraitData(64, 1),
		    new AnalyticsEventTraitData(64, 1),
		    new AnalyticsEventTraitData(52, 1),
		    new AnalyticsEventTraitData(52, 1),
		    new AnalyticsEventTraitData(120, 0),
		    new AnalyticsEventTraitData(64, 1),
		    new AnalyticsEventTraitData(152, 0),
		    new AnalyticsEventTraitData(140, 0),
		    new AnalyticsEventTraitData(141, 0),
		    new AnalyticsEventTraitData(142, 0),
		    new AnalyticsEventTraitData(143, 0),
		    new AnalyticsEventTraitData(66, 1),
		    new AnalyticsEventTraitData(67, 1),
		    new AnalyticsEventTraitData(68, 1),
		    new AnalyticsEventTraitData(69, 1),
		    new AnalyticsEventTraitData(70, 1),
		    new AnalyticsEventTraitData(71, 1),
		    new AnalyticsEventTraitData(72, 1)
	    };
        
        /// <summary>
        /// Trait table in the same two-integer form. Every entry before the end has 0 as its second
        /// value. It closes with the same six (n, 1) entries as cherryTreeTraits: 66, 67, 68, 70,
        /// 71 and 72.
        /// </summary>
        private static readonly AnalyticsEventTraitData[] pushNotificationTraits = {
		    new AnalyticsEventTraitData(98, 0),
		    new AnalyticsEventTraitData(97, 0),
		    new AnalyticsEventTraitData(8, 0),
		    new AnalyticsEventTraitData(28, 0),
		    new AnalyticsEventTraitData(129, 0),
		    new AnalyticsEventTraitData(130, 0),
		    new AnalyticsEventTraitData(132, 0),
		    new AnalyticsEventTraitData(134, 0),
		    new AnalyticsEventTraitData(6, 0),
		    new AnalyticsEventTraitData(136, 0),
		    new AnalyticsEventTraitData(110, 0),
		    new AnalyticsEventTraitData(137, 0),
		    new AnalyticsEventTraitData(138, 0),
		    new AnalyticsEventTraitData(4, 0),
		    new AnalyticsEventTraitData(118, 0),
		    new AnalyticsEventTraitData(120, 0),
		    new AnalyticsEventTraitData(66, 1),
		    new AnalyticsEventTraitData(67, 1),
		    new AnalyticsEventTraitData(68, 1),
		    new AnalyticsEventTraitData(70, 1),
		    new AnalyticsEventTraitData(71, 1),
		    new AnalyticsEventTraitData(72, 1)
	    };
        
        /// <summary>
        /// Short trait table: four (n, 0) entries, 24, 25, 26 and 1, followed by the full run (66,
        /// 1) to (72, 1).
        /// </summary>
        private static readonly AnalyticsEventTraitData[] facebookTraits = {
		    new AnalyticsEventTraitData(24, 0),
		    new AnalyticsEventTraitData(25, 0),
		    new AnalyticsEventTraitData(26, 0),
		    new AnalyticsEventTraitData(1, 0),
		    new AnalyticsEventTraitData(66, 1),
		    new AnalyticsEventTraitData(67, 1),
		    new AnalyticsEventTraitData(68, 1),
		    new AnalyticsEventTraitData(69, 1),
		    new AnalyticsEventTraitData(70, 1),
		    new AnalyticsEventTraitData(71, 1),
		    new AnalyticsEventTraitData(72, 1)
	    };
        
        /// <summary>
        /// Trait table with six (n, 0) entries, 18, 20, 22, 24, 38 and 36, followed by the full run
        /// (66, 1) to (72, 1).
        /// </summary>
        private static readonly AnalyticsEventTraitData[] appUpgradeTraits = {
		    new AnalyticsEventTraitData(18, 0),
		    new AnalyticsEventTraitData(20, 0),
		    new AnalyticsEventTraitData(22, 0),
		    new AnalyticsEventTraitData(24, 0),
		    new AnalyticsEventTraitData(38, 0),
		    new AnalyticsEventTraitData(36, 0),
		    new AnalyticsEventTraitData(66, 1),
		    new AnalyticsEventTraitData(67, 1),
		    new AnalyticsEventTraitData(68, 1),
		    new AnalyticsEventTraitData(69, 1),
		    new AnalyticsEventTraitData(70, 1),
		    new AnalyticsEventTraitData(71, 1),
		    new AnalyticsEventTraitData(72, 1)
	    };
        
        /// <summary>
        /// The shortest table ending in the full run (66, 1) to (72, 1), with only (36, 0) and (24,
        /// 0) before it.
        /// </summary>
        private static readonly AnalyticsEventTraitData[] fTUETraits = {
		    new AnalyticsEventTraitData(36, 0),
		    new AnalyticsEventTraitData(24, 0),
		    new AnalyticsEventTraitData(66, 1),
		    new AnalyticsEventTraitData(67, 1),
		    new AnalyticsEventTraitData(68, 1),
		    new AnalyticsEventTraitData(69, 1),
		    new AnalyticsEventTraitData(70, 1),
		    new AnalyticsEventTraitData(71, 1),
		    new AnalyticsEventTraitData(72, 1)
	    };
        
        /// <summary>
        /// Trait table whose (n, 1) ending differs from the shared pattern: after 66, 67, 68 and 70
        /// it has (155, 1) and (156, 1) instead of 71 and 72. Its (n, 0) entries are 24 to 30 and
        /// 154.
        /// </summary>
        private static readonly AnalyticsEventTraitData[] taleTraits = {
		    new AnalyticsEventTraitData(24, 0),
		    new AnalyticsEventTraitData(25, 0),
		    new AnalyticsEventTraitData(26, 0),
		    new AnalyticsEventTraitData(27, 0),
		    new AnalyticsEventTraitData(28, 0),
		    new AnalyticsEventTraitData(29, 0),
		    new AnalyticsEventTraitData(30, 0),
		    new AnalyticsEventTraitData(154, 0),
		    new AnalyticsEventTraitData(66, 1),
		    new AnalyticsEventTraitData(67, 1),
		    new AnalyticsEventTraitData(68, 1),
		    new AnalyticsEventTraitData(70, 1),
		    new AnalyticsEventTraitData(155, 1),
		    new AnalyticsEventTraitData(156, 1)
	    };
        
        /// <summary>
        /// Trait table made only of (n, 0) entries, with no closing (n, 1) group. It includes 155
        /// and 156 with 0, where taleTraits has them with 1.
        /// </summary>
        private static readonly AnalyticsEventTraitData[] taleDownloadTraits = {
		    new AnalyticsEventTraitData(24, 0),
		    new AnalyticsEventTraitData(25, 0),
		    new AnalyticsEventTraitData(26, 0),
		    new AnalyticsEventTraitData(32, 0),
		    new AnalyticsEventTraitData(155, 0),
		    new AnalyticsEventTraitData(156, 0),
		    new AnalyticsEventTraitData(157, 0)
	    };
        
        /// <summary>
        /// Trait table of (n, 0) entries ending with a four-entry (n, 1) group: 66, 67, 68 and 70.
        /// </summary>
        private static readonly AnalyticsEventTraitData[] levelPassOfferTraits = {
		    new AnalyticsEventTraitData(29, 0),
		    new AnalyticsEventTraitData(30, 0),
		    new AnalyticsEventTraitData(32, 0),
		    new AnalyticsEventTraitData(33, 0),
		    new AnalyticsEventTraitData(25, 0),
		    new AnalyticsEventTraitData(26, 0),
		    new AnalyticsEventTraitData(87, 0),
		    new AnalyticsEventTraitData(109, 0),
		    new AnalyticsEventTraitData(108, 0),
		    new AnalyticsEventTraitData(105, 0),
		    new AnalyticsEventTraitData(107, 0),
		    new AnalyticsEventTraitData(104, 0),
		    new AnalyticsEventTraitData(109, 0),
		    new AnalyticsEventTraitData(66, 1),
		    new AnalyticsEventTraitData(67, 1),
		    new AnalyticsEventTraitData(68, 1),
		    new AnalyticsEventTraitData(70, 1)
	    };
        
        /// <summary>
        /// Trait table of (n, 0) entries ending with (66, 1), (67, 1), (68, 1), (71, 1) and (72,
        /// 1). Both 69 and 70 are absent from the ending.
        /// </summary>
        private static readonly AnalyticsEventTraitData[] limitedTimeShopTraits = {
		    new AnalyticsEventTraitData(24, 0),
		    new AnalyticsEventTraitData(25, 0),
		    new AnalyticsEventTraitData(26, 0),
		    new AnalyticsEventTraitData(29, 0),
		    new AnalyticsEventTraitData(30, 0),
		    new AnalyticsEventTraitData(32, 0),
		    new AnalyticsEventTraitData(33, 0),
		    new AnalyticsEventTraitData(87, 0),
		    new AnalyticsEventTraitData(74, 0),
		    new AnalyticsEventTraitData(120, 0),
		    new AnalyticsEventTraitData(76, 0),
		    new AnalyticsEventTraitData(4, 0),
		    new AnalyticsEventTraitData(6, 0),
		    new AnalyticsEventTraitData(8, 0),
		    new AnalyticsEventTraitData(120, 0),
		    new AnalyticsEventTraitData(120, 0),
		    new AnalyticsEventTraitData(104, 0),
		    new AnalyticsEventTraitData(105, 0),
		    new AnalyticsEventTraitData(107, 0),
		    new AnalyticsEventTraitData(109, 0),
		    new AnalyticsEventTraitData(108, 0),
		    new AnalyticsEventTraitData(137, 0),
		    new AnalyticsEventTraitData(138, 0),
		    new AnalyticsEventTraitData(158, 0),
		    new AnalyticsEventTraitData(66, 1),
		    new AnalyticsEventTraitData(67, 1),
		    new AnalyticsEventTraitData(68, 1),
		    new AnalyticsEventTraitData(71, 1),
		    new AnalyticsEventTraitData(72, 1)
	    };
        
        /// <summary>
        /// Trait table with seven (n, 0) entries, 138, 137, 158 and 175 to 178, ending with (66,
        /// 1), (67, 1), (68, 1) and (70, 1).
        /// </summary>
        private static readonly AnalyticsEventTraitData[] leagueTraits = {
		    new AnalyticsEventTraitData(138, 0),
		    new AnalyticsEventTraitData(137, 0),
		    new AnalyticsEventTraitData(158, 0),
		    new AnalyticsEventTraitData(175, 0),
		    new AnalyticsEventTraitData(176, 0),
		    new AnalyticsEventTraitData(177, 0),
		    new AnalyticsEventTraitData(178, 0),
		    new AnalyticsEventTraitData(66, 1),
		    new AnalyticsEventTraitData(67, 1),
		    new AnalyticsEventTraitData(68, 1),
		    new AnalyticsEventTraitData(70, 1)
	    };
        
        /// <summary>
        /// Trait table of ten (n, 0) entries, ending with (66, 1), (67, 1), (68, 1), (71, 1) and
        /// (72, 1), the same ending as limitedTimeShopTraits.
        /// </summary>
        private static readonly AnalyticsEventTraitData[] activityRewardTraits = {
		    new AnalyticsEventTraitData(24, 0),
		    new AnalyticsEventTraitData(25, 0),
		    new AnalyticsEventTraitData(26, 0),
		    new AnalyticsEventTraitData(32, 0),
		    new AnalyticsEventTraitData(29, 0),
		    new AnalyticsEventTraitData(30, 0),
		    new AnalyticsEventTraitData(54, 0),
		    new AnalyticsEventTraitData(55, 0),
		    new AnalyticsEventTraitData(83, 0),
		    new AnalyticsEventTraitData(179, 0),
		    new AnalyticsEventTraitData(66, 1),
		    new AnalyticsEventTraitData(67, 1),
		    new AnalyticsEventTraitData(68, 1),
		    new AnalyticsEventTraitData(71, 1),
		    new AnalyticsEventTraitData(72, 1)
	    };
        
        /// <summary>
        /// Trait table of six (n, 0) entries, one of them built from (0, 0). It ends with (66, 1),
        /// (67, 1), (68, 1), (70, 1) and (72, 1), without 71.
        /// </summary>
        private static readonly AnalyticsEventTraitData[] rewardPreviewTraits = {
		    new AnalyticsEventTraitData(29, 0),
		    new AnalyticsEventTraitData(30, 0),
		    new AnalyticsEventTraitData(33, 0),
		    new AnalyticsEventTraitData(6, 0),
		    new AnalyticsEventTraitData(4, 0),
		    new AnalyticsEventTraitData(0, 0),
		    new AnalyticsEventTraitData(66, 1),
		    new AnalyticsEventTraitData(67, 1),
		    new AnalyticsEventTraitData(68, 1),
		    new AnalyticsEventTraitData(70, 1),
		    new AnalyticsEventTraitData(72, 1)
	    };
        
        /// <summary>
        /// Trait table of eleven (n, 0) entries followed by the full run (66, 1) to (72, 1).
        /// </summary>
        private static readonly AnalyticsEventTraitData[] shopViewTraits = {
		    new AnalyticsEventTraitData(24, 0),
		    new AnalyticsEventTraitData(25, 0),
		    new AnalyticsEventTraitData(26, 0),
		    new AnalyticsEventTraitData(29, 0),
		    new AnalyticsEventTraitData(30, 0),
		    new AnalyticsEventTraitData(32, 0),
		    new AnalyticsEventTraitData(33, 0),
		    new AnalyticsEventTraitData(87, 0),
		    new AnalyticsEventTraitData(189, 0),
		    new AnalyticsEventTraitData(74, 0),
		    new AnalyticsEventTraitData(76, 0),
		    new AnalyticsEventTraitData(66, 1),
		    new AnalyticsEventTraitData(67, 1),
		    new AnalyticsEventTraitData(68, 1),
		    new AnalyticsEventTraitData(69, 1),
		    new AnalyticsEventTraitData(70, 1),
		    new AnalyticsEventTraitData(71, 1),
		    new AnalyticsEventTraitData(72, 1)
	    };
        
        /// <summary>
        /// Single exit point for every event in this class. The id picks the event (101 to 109 in
        /// the Submit methods below), variables holds the values and traits is the static table to
        /// send with them. If traits is left out, null is passed on unchanged. The method returns
        /// nothing, so callers cannot tell whether the event was forwarded or dropped.
        /// </summary>
        private static void InternalSubmitEvent(long id, AnalyticsCustomVariables variables, AnalyticsEventTraitData[] traits = null)
        {
	        // The event is dropped, not queued, while CheckInitComplete returns false. Nothing
	        // keeps id, variables or traits, so an event submitted too early is never sent later
	        // by this method. The string argument is passed to the checker as a description of the
	        // action being attempted.
	        if (!SdkStateChecker.CheckInitComplete("submit analytics event"))
		        return;

	        // Reached only after the check passes, and controller must not be null here. The trait
	        // array goes by reference, so every event with a given id hands the controller the
	        // same static array. The variables object is new for each call.
	        controller.SubmitEvent(id, variables, traits);
        }        
        #endregion
        
        
        #region Public structs from game code

        /// <summary>
        /// Reports one level event with id 101. Each value is read straight from data, with no
        /// range check or conversion. Each Add call pairs a name, the value and a slot key whose
        /// prefix follows the value kind: int for AddInt64Variable, char for AddStringVariable,
        /// double for AddFloat64Variable. Example: a LevelData with Level 12 and MovesTaken 18
        /// yields level = 12 in slot int25 and movesTaken = 18 in slot int38. That is followed by
        /// one call InternalSubmitEvent(101, vars, levelTraits).
        /// </summary>
        public static void SubmitLevel(LevelData data)
        {
	        // A new variables object for each call, so no value from an earlier event carries
	        // over. It is built in full before InternalSubmitEvent checks initialization, so when
	        // the SDK is not ready all these Add calls still run and their result is thrown away.
	        var vars = new AnalyticsCustomVariables();
	        vars.AddInt64Variable("lifeChange", data.LifeChange, "int6");
	        vars.AddInt64Variable("actionType", data.ActionType, "int24");
	        vars.AddInt64Variable("level", data.Level, "int25");
	        vars.AddInt64Variable("levelVer", data.LevelVer, "int26");
	        vars.AddInt64Variable("questLevelType", data.QuestLevelType, "int27");
	        vars.AddInt64Variable("gamesPlayedOnLevel", data.GamesPlayedOnLevel, "int28");
	        vars.AddInt64Variable("nonCoreGameEventId", data.NonCoreGameEventId, "int29");
	        vars.AddInt64Variable("levelPathAttempt", data.LevelPathAttempt, "int30");
	        vars.AddInt64Variable("completionStatus", data.CompletionStatus, "int31");
	        vars.AddInt64Variable("levelPassed", data.LevelPassed, "int32");
	        vars.AddInt64Variable("starsAtStart", data.StarsAtStart, "int33");
	        vars.AddInt64Variable("incrementalStarsEarned", data.IncrementalStarsEarned, "int34");
	        vars.AddInt64Variable("totalTime", data.TotalTime, "int35");
	        vars.AddInt64Variable("totalScore", data.TotalScore, "int36");
	        vars.AddInt64Variable("movesAvailable", data.MovesAvailable, "int37");
	        vars.AddInt64Variable("movesTaken", data.MovesTaken, "int38");
	        vars.AddInt64Variable("directMatches", data.DirectMatches, "int39");
	        vars.AddInt64Variable("cascadeMatches", data.CascadeMatches, "int40");
	        vars.AddInt64Variable("boardShuffles", data.BoardShuffles, "int41");
	        vars.AddInt64Variable("match3", data.Match3, "int42");
	        vars.AddInt64Variable("match4", data.Match4, "int43");
	        vars.AddInt64Variable("matchTL", data.MatchTL, "int44");
	        vars.AddInt64Variable("match5", data.Match5, "int45");
	        vars.AddInt64Variable("target1Goal", data.Target1Goal, "int46");
	        vars.AddInt64Variable("target2Goal", data.Target2Goal, "int47");
	        vars.AddInt64Variable("target3Goal", data.Target3Goal, "int48");
	        vars.AddInt64Variable("target4Goal", data.Target4Goal, "int49");
	        vars.AddInt64Variable("target1Collected", data.Target1Collected, "int50");
	        vars.AddInt64Variable("target2Collected", data.Target2Collected, "int51");
	        vars.AddInt64Variable("target3Collected", data.Target3Collected, "int52");
	        vars.AddInt64Variable("target4Collected", data.Target4Collected, "int53");
	        vars.AddInt64Variable("target1Type", data.Target1Type, "int54");
	        vars.AddInt64Variable("target2Type", data.Target2Type, "int55");
	        vars.AddInt64Variable("target3Type", data.Target3Type, "int56");
	        vars.AddInt64Variable("target4Type", data.Target4Type, "int57");
	        vars.AddInt64Variable("target1StrengthGoal", data.Target1StrengthGoal, "int58");
	        vars.AddInt64Variable("target2StrengthGoal", data.Target2StrengthGoal, "int59");
	        vars.AddInt64Variable("target3StrengthGoal", data.Target3StrengthGoal, "int60");
	        vars.AddInt64Variable("target4StrengthGoal", data.Target4StrengthGoal, "int61");
	        vars.AddInt64Variable("target1StrengthCollected", data.Target1StrengthCollected, "int62");
	        vars.AddInt64Variable("target2StrengthCollected", data.Target2StrengthCollected, "int63");
	        vars.AddInt64Variable("target3StrengthCollected", data.Target3StrengthCollected, "int64");
	        vars.AddInt64Variable("target4StrengthCollected", data.Target4StrengthCollected, "int65");
	        vars.AddInt64Variable("bonusBarFilled", data.BonusBarFilled, "int66");
	        vars.AddInt64Variable("extraMovesPurchased", data.ExtraMovesPurchased, "int67");
	        vars.AddInt64Variable("pgbUsed", data.PgbUsed, "int68");
	        vars.AddInt64Variable("igbUsed", data.IgbUsed, "int69");
	        // gameEventType is a string in slot char1. This method does not test it for null or
	        // empty before adding it, and the same holds for every string value here.
	        vars.AddStringVariable("gameEventType", data.GameEventType, "char1");
	        // minFPS and avgFPS are the only floating-point values in this event, added in slots
	        // double1 and double2.
	        vars.AddFloat64Variable("minFPS", data.MinFPS, "double1");
	        vars.AddFloat64Variable("avgFPS", data.AvgFPS, "double2");
	        // Slot keys are not added in numeric order. pathId takes int120 between double2 and
	        // int70, and later calls jump between int72, int74, int73, int83 and int8. To find the
	        // value behind a slot, search for its key rather than counting calls.
	        vars.AddInt64Variable("pathId", data.PathId, "int120");
	        vars.AddInt64Variable("scrollChange", data.ScrollChange, "int70");
	        vars.AddInt64Variable("crbUsed", data.CrbUsed, "int72");
	        vars.AddInt64Variable("unlimitedLivesActive", data.UnlimitedLivesActive, "int74");
	        vars.AddStringVariable("coreGameEventId", data.CoreGameEventId, "char4");
	        vars.AddInt64Variable("crbColorBombActive", data.CrbColorBombActive, "int75");
	        vars.AddInt64Variable("crbLineClearActive", data.CrbLineClearActive, "int76");
	        vars.AddInt64Variable("crbEnchantmentPotionActive", data.CrbEnchantmentPotionActive, "int78");
	        vars.AddInt64Variable("streakCount", data.StreakCount, "int73");
	        vars.AddStringVariable("tournamentPointsEarned", data.TournamentPointsEarned, "char6");
	        vars.AddStringVariable("buffActive", data.BuffActive, "char40");
	        vars.AddStringVariable("badgesSpawned", data.BadgesSpawned, "char7");
	        vars.AddStringVariable("badgesCollected", data.BadgesCollected, "char8");
	        vars.AddStringVariable("tempCurrencyBalance", data.TempCurrencyBalance, "char10");
	        vars.AddStringVariable("tournamentSegmentId", data.TournamentSegmentId, "char9");
	        // tempCurrencyChange is an integer in int83, while tempCurrencyBalance above goes in
	        // as a string in char10. A balance and its change therefore travel with different
	        // value kinds.
	        vars.AddInt64Variable("tempCurrencyChange", data.TempCurrencyChange, "int83");
	        vars.AddInt64Variable("cherryChange", data.CherryChange, "int8");
	        // Event id 101 and levelTraits are fixed for this method; changing either changes how
	        // every level event is reported.
	        InternalSubmitEvent(101, vars, levelTraits);
        }
        
        /// <summary>
        /// Reports event 102 from a LifeData record. Several names carry a last prefix yet reuse
        /// the slot keys that SubmitLevel gives their unprefixed forms. lastLevel takes int25,
        /// lastLevelVer int26, lastPathId int120 and lastCoreGameEventId char4. The same holds for
        /// lastNonCoreGameEventId in int29, lastLevelPathAttempt in int30 and lastLevelPassed in
        /// int32.
        /// </summary>
        public static void SubmitLife(LifeData data)
        {
	        var vars = new AnalyticsCustomVariables();
	        vars.AddInt64Variable("goldChange", data.GoldChange, "int4");
	        vars.AddInt64Variable("lastLevel", data.LastLevel, "int25");
	        vars.AddInt64Variable("lastLevelVer", data.LastLevelVer, "int26");
	        // currencyPlansId takes int27, the key that SubmitLevel uses for questLevelType,
	        // SubmitExtraMove for movesPlansId and SubmitBoost for boostType. A slot key therefore
	        // has a meaning only together with the event id.
	        vars.AddInt64Variable("currencyPlansId", data.CurrencyPlansId, "int27");
	        vars.AddInt64Variable("lastNonCoreGameEventId", data.LastNonCoreGameEventId, "int29");
	        vars.AddInt64Variable("lastLevelPathAttempt", data.LastLevelPathAttempt, "int30");
	        vars.AddInt64Variable("lastLevelPassed", data.LastLevelPassed, "int32");
	        // gamesPlayedOnLastLevel is added after lastLevelPassed even though its slot int28
	        // sorts before int29 to int32. The call order here does not follow slot numbers.
	        vars.AddInt64Variable("gamesPlayedOnLastLevel", data.GamesPlayedOnLastLevel, "int28");
	        vars.AddInt64Variable("lifeChange", data.LifeChange, "int6");
	        vars.AddInt64Variable("actionType", data.ActionType, "int24");
	        vars.AddInt64Variable("lastPathId", data.LastPathId, "int120");
	        vars.AddInt64Variable("unlimitedLivesActive", data.UnlimitedLivesActive, "int74");
	        vars.AddStringVariable("lastCoreGameEventId", data.LastCoreGameEventId, "char4");
	        vars.AddInt64Variable("crbColorBombActive", data.CrbColorBombActive, "int75");
	        vars.AddInt64Variable("crbLineClearActive", data.CrbLineClearActive, "int76");
	        vars.AddInt64Variable("crbEnchantmentPotionActive", data.CrbEnchantmentPotionActive, "int78");
	        vars.AddInt64Variable("streakCount", data.StreakCount, "int73");
	        vars.AddStringVariable("buffActive", data.BuffActive, "char40");
	        vars.AddStringVariable("tempCurrencyBalance", data.TempCurrencyBalance, "char10");
	        vars.AddStringVariable("tournamentSegmentId", data.TournamentSegmentId, "char9");
	        // Sent as event 102 with lifeTraits. As with every Submit method, the caller gets no
	        // result to show whether the event was dropped for incomplete initialization.
	        InternalSubmitEvent(102, vars, lifeTraits);
        }
        
        /// <summary>
        /// Reports event 103 from an ExtraMoveData record. It sends the same level context as
        /// SubmitLevel in the same slots: level int25, levelVer int26, pathId int120, and target
        /// goals, collections, types and strengths int46 to int65. It adds the seven booster change
        /// values in the even slots int10 to int22. Every value is copied from data as is.
        /// </summary>
        public static void SubmitExtraMove(ExtraMoveData data)
        {
	        var vars = new AnalyticsCustomVariables();
	        vars.AddInt64Variable("goldChange", data.GoldChange, "int4");
	        vars.AddInt64Variable("actionType", data.ActionType, "int24");
	        vars.AddInt64Variable("level", data.Level, "int25");
	        vars.AddInt64Variable("levelVer", data.LevelVer, "int26");
	        vars.AddInt64Variable("movesPlansId", data.MovesPlansId, "int27");
	        vars.AddInt64Variable("gamesPlayedOnLevel", data.GamesPlayedOnLevel, "int28");
	        vars.AddInt64Variable("nonCoreGameEventId", data.NonCoreGameEventId, "int29");
	        vars.AddInt64Variable("levelPathAttempt", data.LevelPathAttempt, "int30");
	        vars.AddInt64Variable("completionStatus", data.CompletionStatus, "int31");
	        // purchaseCount and movesCount take int33 and int34, the slots that SubmitLevel fills
	        // with starsAtStart and incrementalStarsEarned.
	        vars.AddInt64Variable("purchaseCount", data.PurchaseCount, "int33");
	        vars.AddInt64Variable("movesCount", data.MovesCount, "int34");
	        vars.AddInt64Variable("pathId", data.PathId, "int120");
	        // The seven booster change values are added in the key order int10, int18, int22,
	        // int20, int12, int14, int16, not by slot number. SubmitBoost and SubmitPrizeBox add
	        // the same seven names under the same keys, in other orders.
	        vars.AddInt64Variable("igbArrowChange", data.IgbArrowChange, "int10");
	        vars.AddInt64Variable("igbSuperCharmStarChange", data.IgbSuperCharmStarChange, "int18");
	        vars.AddInt64Variable("igbSuperVolleyChange", data.IgbSuperVolleyChange, "int22");
	        vars.AddInt64Variable("igbCharmBombChange", data.IgbCharmBombChange, "int20");
	        vars.AddInt64Variable("pgbMagicWandChange", data.PgbMagicWandChange, "int12");
	        vars.AddInt64Variable("pgb3MovesChange", data.Pgb3MovesChange, "int14");
	        vars.AddInt64Variable("pgbArrowVolleyChange", data.PgbArrowVolleyChange, "int16");
	        vars.AddInt64Variable("unlimitedLivesActive", data.UnlimitedLivesActive, "int74");
	        vars.AddStringVariable("coreGameEventId", data.CoreGameEventId, "char4");
	        vars.AddInt64Variable("crbColorBombActive", data.CrbColorBombActive, "int75");
	        vars.AddInt64Variable("crbLineClearActive", data.CrbLineClearActive, "int76");
	        vars.AddInt64Variable("crbEnchantmentPotionActive", data.CrbEnchantmentPotionActive, "int78");
	        vars.AddInt64Variable("streakCount", data.StreakCount, "int73");
	        vars.AddStringVariable("buffActive", data.BuffActive, "char40");
	        vars.AddStringVariable("tempCurrencyBalance", data.TempCurrencyBalance, "char10");
	        vars.AddStringVariable("tournamentSegmentId", data.TournamentSegmentId, "char9");
	        // movesTaken in int38 and the target values that follow match SubmitLevel key for key.
	        // Those fields can be compared across events 101, 103 and 104.
	        vars.AddInt64Variable("movesTaken", data.MovesTaken, "int38");
	        vars.AddInt64Variable("target1Goal", data.Target1Goal, "int46");
	        vars.AddInt64Variable("target2Goal", data.Target2Goal, "int47");
	        vars.AddInt64Variable("target3Goal", data.Target3Goal, "int48");
	        vars.AddInt64Variable("target4Goal", data.Target4Goal, "int49");
	        vars.AddInt64Variable("target1Collected", data.Target1Collected, "int50");
	        vars.AddInt64Variable("target2Collected", data.Target2Collected, "int51");
	        vars.AddInt64Variable("target3Collected", data.Target3Collected, "int52");
	        vars.AddInt64Variable("target4Collected", data.Target4Collected, "int53");
	        vars.AddInt64Variable("target1Type", data.Target1Type, "int54");
	        vars.AddInt64Variable("target2Type", data.Target2Type, "int55");
	        vars.AddInt64Variable("target3Type", data.Target3Type, "int56");
	        vars.AddInt64Variable("target4Type", data.Target4Type, "int57");
	        vars.AddInt64Variable("target1StrengthGoal", data.Target1StrengthGoal, "int58");
	        vars.AddInt64Variable("target2StrengthGoal", data.Target2StrengthGoal, "int59");
	        vars.AddInt64Variable("target3StrengthGoal", data.Target3StrengthGoal, "int60");
	        vars.AddInt64Variable("target4StrengthGoal", data.Target4StrengthGoal, "int61");
	        vars.AddInt64Variable("target1StrengthCollected", data.Target1StrengthCollected, "int62");
	        vars.AddInt64Variable("target2StrengthCollected", data.Target2StrengthCollected, "int63");
	        vars.AddInt64Variable("target3StrengthCollected", data.Target3StrengthCollected, "int64");
	        vars.AddInt64Variable("target4StrengthCollected", data.Target4StrengthCollected, "int65");
	        vars.AddInt64Variable("pgbUsed", data.PgbUsed, "int68");
	        vars.AddInt64Variable("igbUsed", data.IgbUsed, "int69");
	        // movesRemaining takes int39, the slot that SubmitLevel fills with directMatches. It
	        // is the last value added before the event is sent.
	        vars.AddInt64Variable("movesRemaining", data.MovesRemaining, "int39");
	        // Event id 103 with extraMoveTraits; vars is not touched again after this hand-off.
	        InternalSubmitEvent(103, vars, extraMoveTraits);
        }
        
        /// <summary>
        /// Reports event 104 from a BoostData record. Its variables match SubmitExtraMove except
        /// where buying moves differs from using a boost. int27 carries boostType instead of
        /// movesPlansId, and there is no purchaseCount or movesCount, so slots int33 and int34 stay
        /// empty for this event.
        /// </summary>
        public static void SubmitBoost(BoostData data)
        {
	        var vars = new AnalyticsCustomVariables();
	        vars.AddInt64Variable("goldChange", data.GoldChange, "int4");
	        vars.AddInt64Variable("actionType", data.ActionType, "int24");
	        vars.AddInt64Variable("level", data.Level, "int25");
	        vars.AddInt64Variable("levelVer", data.LevelVer, "int26");
	        // boostType is an integer code copied as is; this method does not check it against any
	        // set of known values.
	        vars.AddInt64Variable("boostType", data.BoostType, "int27");
	        vars.AddInt64Variable("gamesPlayedOnLevel", data.GamesPlayedOnLevel, "int28");
	        vars.AddInt64Variable("nonCoreGameEventId", data.NonCoreGameEventId, "int29");
	        vars.AddInt64Variable("levelPathAttempt", data.LevelPathAttempt, "int30");
	        vars.AddInt64Variable("completionStatus", data.CompletionStatus, "int31");
	        // The booster change values here are added as int12, int10, int14, int16, int18,
	        // int20, int22, another order of the same seven keys.
	        vars.AddInt64Variable("pgbMagicWandChange", data.PgbMagicWandChange, "int12");
	        vars.AddInt64Variable("igbArrowChange", data.IgbArrowChange, "int10");
	        vars.AddInt64Variable("pgb3MovesChange", data.Pgb3MovesChange, "int14");
	        vars.AddInt64Variable("pgbArrowVolleyChange", data.PgbArrowVolleyChange, "int16");
	        vars.AddInt64Variable("igbSuperCharmStarChange", data.IgbSuperCharmStarChange, "int18");
	        vars.AddInt64Variable("igbCharmBombChange", data.IgbCharmBombChange, "int20");
	        vars.AddInt64Variable("igbSuperVolleyChange", data.IgbSuperVolleyChange, "int22");
	        vars.AddInt64Variable("pathId", data.PathId, "int120");
	        vars.AddInt64Variable("unlimitedLivesActive", data.UnlimitedLivesActive, "int74");
	        vars.AddStringVariable("coreGameEventId", data.CoreGameEventId, "char4");
	        vars.AddInt64Variable("crbColorBombActive", data.CrbColorBombActive, "int75");
	        vars.AddInt64Variable("crbLineClearActive", data.CrbLineClearActive, "int76");
	        vars.AddInt64Variable("crbEnchantmentPotionActive", data.CrbEnchantmentPotionActive, "int78");
	        vars.AddInt64Variable("streakCount", data.StreakCount, "int73");
	        vars.AddStringVariable("buffActive", data.BuffActive, "char40");
	        vars.AddStringVariable("tempCurrencyBalance", data.TempCurrencyBalance, "char10");
	        vars.AddStringVariable("tournamentSegmentId", data.TournamentSegmentId, "char9");
	        vars.AddInt64Variable("movesTaken", data.MovesTaken, "int38");
	        vars.AddInt64Variable("target1Goal", data.Target1Goal, "int46");
	        vars.AddInt64Variable("target2Goal", data.Target2Goal, "int47");
	        vars.AddInt64Variable("target3Goal", data.Target3Goal, "int48");
	        vars.AddInt64Variable("target4Goal", data.Target4Goal, "int49");
	        vars.AddInt64Variable("target1Collected", data.Target1Collected, "int50");
	        vars.AddInt64Variable("target2Collected", data.Target2Collected, "int51");
	        vars.AddInt64Variable("target3Collected", data.Target3Collected, "int52");
	        vars.AddInt64Variable("target4Collected", data.Target4Collected, "int53");
	        vars.AddInt64Variable("target1Type", data.Target1Type, "int54");
	        vars.AddInt64Variable("target2Type", data.Target2Type, "int55");
	        vars.AddInt64Variable("target3Type", data.Target3Type, "int56");
	        vars.AddInt64Variable("target4Type", data.Target4Type, "int57");
	        vars.AddInt64Variable("target1StrengthGoal", data.Target1StrengthGoal, "int58");
	        vars.AddInt64Variable("target2StrengthGoal", data.Target2StrengthGoal, "int59");
	        vars.AddInt64Variable("target3StrengthGoal", data.Target3StrengthGoal, "int60");
	        vars.AddInt64Variable("target4StrengthGoal", data.Target4StrengthGoal, "int61");
	        vars.AddInt64Variable("target1StrengthCollected", data.Target1StrengthCollected, "int62");
	        vars.AddInt64Variable("target2StrengthCollected", data.Target2StrengthCollected, "int63");
	        vars.AddInt64Variable("target3StrengthCollected", data.Target3StrengthCollected, "int64");
	        vars.AddInt64Variable("target4StrengthCollected", data.Target4StrengthCollected, "int65");
	        vars.AddInt64Variable("pgbUsed", data.PgbUsed, "int68");
	        vars.AddInt64Variable("igbUsed", data.IgbUsed, "int69");
	        // movesRemaining in int39, as in SubmitExtraMove, is again the last value added.
	        vars.AddInt64Variable("movesRemaining", data.MovesRemaining, "int39");
	        // Event id 104 with boostTraits.
	        InternalSubmitEvent(104, vars, boostTraits);
        }
        
        /// <summary>
        /// Reports event 105 from a CherryTreeData record with a short fixed set of values and no
        /// level or path context. It sends the cherry and gold changes, actionType and harvestCount
        /// in int25. It also sends the status values that every Submit method here includes:
        /// unlimitedLivesActive, the three crb flags in int75, int76 and int78, streakCount in
        /// int73, buffActive in char40 and tempCurrencyBalance in char10.
        /// </summary>
        public static void SubmitCherryTree(CherryTreeData data)
        {
	        var vars = new AnalyticsCustomVariables();
	        vars.AddInt64Variable("cherryChange", data.CherryChange, "int8");
	        vars.AddInt64Variable("actionType", data.ActionType, "int24");
	        vars.AddInt64Variable("harvestCount", data.HarvestCount, "int25");
	        vars.AddInt64Variable("unlimitedLivesActive", data.UnlimitedLivesActive, "int74");
	        vars.AddInt64Variable("crbColorBombActive", data.CrbColorBombActive, "int75");
	        vars.AddInt64Variable("crbLineClearActive", data.CrbLineClearActive, "int76");
	        vars.AddInt64Variable("crbEnchantmentPotionActive", data.CrbEnchantmentPotionActive, "int78");
	        vars.AddInt64Variable("streakCount", data.StreakCount, "int73");
	        vars.AddStringVariable("buffActive", data.BuffActive, "char40");
	        vars.AddStringVariable("tempCurrencyBalance", data.TempCurrencyBalance, "char10");
	        // goldChange is added last here, after tempCurrencyBalance, but still uses int4 as in
	        // the other events.
	        vars.AddInt64Variable("goldChange", data.GoldChange, "int4");
	        // Event id 105 with cherryTreeTraits.
	        InternalSubmitEvent(105, vars, cherryTreeTraits);
        }
        
        /// <summary>
        /// Reports event 106 from a PrizeBoxData record. It carries one change value per reward
        /// kind: gold int4, lives int6, cherries int8 and the seven booster changes int10 to int22,
        /// added in slot order. It also sends actionType, prizeBoxType in int25 and the shared
        /// status values.
        /// </summary>
        public static void SubmitPrizeBox(PrizeBoxData data)
        {
	        var vars = new AnalyticsCustomVariables();
	        vars.AddInt64Variable("goldChange", data.GoldChange, "int4");
	        vars.AddInt64Variable("lifeChange", data.LifeChange, "int6");
	        vars.AddInt64Variable("cherryChange", data.CherryChange, "int8");
	        vars.AddInt64Variable("igbArrowChange", data.IgbArrowChange, "int10");
	        vars.AddInt64Variable("pgbMagicWandChange", data.PgbMagicWandChange, "int12");
	        vars.AddInt64Variable("pgb3MovesChange", data.Pgb3MovesChange, "int14");
	        vars.AddInt64Variable("pgbArrowVolleyChange", data.PgbArrowVolleyChange, "int16");
	        vars.AddInt64Variable("igbSuperCharmStarChange", data.IgbSuperCharmStarChange, "int18");
	        vars.AddInt64Variable("igbCharmBombChange", data.IgbCharmBombChange, "int20");
	        vars.AddInt64Variable("igbSuperVolleyChange", data.IgbSuperVolleyChange, "int22");
	        vars.AddInt64Variable("actionType", data.ActionType, "int24");
	        vars.AddInt64Variable("prizeBoxType", data.PrizeBoxType, "int25");
	        vars.AddInt64Variable("unlimitedLivesActive", data.UnlimitedLivesActive, "int74");
	        vars.AddInt64Variable("crbColorBombActive", data.CrbColorBombActive, "int75");
	        vars.AddInt64Variable("crbLineClearActive", data.CrbLineClearActive, "int76");
	        vars.AddInt64Variable("crbEnchantmentPotionActive", data.CrbEnchantmentPotionActive, "int78");
	        vars.AddInt64Variable("streakCount", data.StreakCount, "int73");
	        vars.AddStringVariable("buffActive", data.BuffActive, "char40");
	        vars.AddStringVariable("tempCurrencyBalance", data.TempCurrencyBalance, "char10");
	        // prizeBoxSource goes in int27, but it is added after the status values rather than
	        // next to prizeBoxType in int25.
	        vars.AddInt64Variable("prizeBoxSource", data.PrizeBoxSource, "int27");
	        // Event id 106 with prizeBoxTraits.
	        InternalSubmitEvent(106, vars, prizeBoxTraits);
        }
        
        /// <summary>
        /// Reports event 107 from a GameEventRewardData record, the widest reward event here. It
        /// sends every change value that SubmitPrizeBox sends, plus scrollChange and
        /// tempCurrencyChange. It adds the granted amounts for unlimited lives, the three crb items
        /// and buffs, and the context of the last level played, taken from the same slots
        /// SubmitLife uses.
        /// </summary>
        public static void SubmitGameEventReward(GameEventRewardData data)
        {
	        var vars = new AnalyticsCustomVariables();
	        vars.AddInt64Variable("goldChange", data.GoldChange, "int4");
	        vars.AddInt64Variable("igbArrowChange", data.IgbArrowChange, "int10");
	        vars.AddInt64Variable("pgbMagicWandChange", data.PgbMagicWandChange, "int12");
	        vars.AddInt64Variable("pgb3MovesChange", data.Pgb3MovesChange, "int14");
	        vars.AddInt64Variable("pgbArrowVolleyChange", data.PgbArrowVolleyChange, "int16");
	        vars.AddInt64Variable("igbSuperCharmStarChange", data.IgbSuperCharmStarChange, "int18");
	        vars.AddInt64Variable("igbCharmBombChange", data.IgbCharmBombChange, "int20");
	        vars.AddInt64Variable("igbSuperVolleyChange", data.IgbSuperVolleyChange, "int22");
	        vars.AddInt64Variable("actionType", data.ActionType, "int24");
	        vars.AddInt64Variable("lastLevel", data.LastLevel, "int25");
	        vars.AddInt64Variable("lastLevelVer", data.LastLevelVer, "int26");
	        // rewardVariant goes in int27 and gameEventId in int29. SubmitAd puts gameEventId in
	        // int31, so the same name does not mean the same slot across events.
	        vars.AddInt64Variable("rewardVariant", data.RewardVariant, "int27");
	        vars.AddInt64Variable("gameEventId", data.GameEventId, "int29");
	        vars.AddInt64Variable("lastLevelPathAttempt", data.LastLevelPathAttempt, "int30");
	        vars.AddInt64Variable("lastLevelPassed", data.LastLevelPassed, "int32");
	        vars.AddStringVariable("gameEventType", data.GameEventType, "char1");
	        vars.AddInt64Variable("lastPathId", data.LastPathId, "int120");
	        vars.AddInt64Variable("cherryChange", data.CherryChange, "int8");
	        vars.AddInt64Variable("scrollChange", data.ScrollChange, "int70");
	        vars.AddInt64Variable("unlimitedLivesActive", data.UnlimitedLivesActive, "int74");
	        vars.AddInt64Variable("crbColorBombActive", data.CrbColorBombActive, "int75");
	        vars.AddInt64Variable("crbLineClearActive", data.CrbLineClearActive, "int76");
	        vars.AddInt64Variable("lifeChange", data.LifeChange, "int6");
	        // unlimitedLivesGrantedTime is an integer in int77, while the buff grant values below
	        // are strings in char39 and char38. The three crb granted counts use int79, int81 and
	        // int80 and are added in that order.
	        vars.AddInt64Variable("unlimitedLivesGrantedTime", data.UnlimitedLivesGrantedTime, "int77");
	        vars.AddInt64Variable("crbEnchantmentPotionActive", data.CrbEnchantmentPotionActive, "int78");
	        vars.AddInt64Variable("crbColorBombGrantedCount", data.CrbColorBombGrantedCount, "int79");
	        vars.AddInt64Variable("crbEnchantmentPotionGrantedCount", data.CrbEnchantmentPotionGrantedCount, "int81");
	        vars.AddInt64Variable("crbLineClearGrantedCount", data.CrbLineClearGrantedCount, "int80");
	        vars.AddInt64Variable("streakCount", data.StreakCount, "int73");
	        // rewardSource takes int33; in SubmitAd the same slot carries rewardType.
	        vars.AddInt64Variable("rewardSource", data.RewardSource, "int33");
	        vars.AddStringVariable("buffActive", data.BuffActive, "char40");
	        vars.AddStringVariable("buffGrantedTime", data.BuffGrantedTime, "char39");
	        vars.AddStringVariable("buffGrantedCount", data.BuffGrantedCount, "char38");
	        vars.AddStringVariable("tempCurrencyBalance", data.TempCurrencyBalance, "char10");
	        vars.AddInt64Variable("tempCurrencyChange", data.TempCurrencyChange, "int83");
	        vars.AddStringVariable("tournamentSegmentId", data.TournamentSegmentId, "char9");
	        // previousLeague in int84 is the last value added, and no other Submit method here
	        // uses that slot.
	        vars.AddInt64Variable("previousLeague", data.PreviousLeague, "int84");
	        // Event id 107 with gameEventRewardTraits.
	        InternalSubmitEvent(107, vars, gameEventRewardTraits);
        }
        
        /// <summary>
        /// Reports event 108 from a LapsedSpenderData record with the smallest variable set in this
        /// class: goldChange and actionType plus the status values every Submit method sends.
        /// </summary>
        public static void SubmitLapsedSpender(LapsedSpenderData data)
        {
	        var vars = new AnalyticsCustomVariables();
	        vars.AddInt64Variable("goldChange", data.GoldChange, "int4");
	        vars.AddInt64Variable("actionType", data.ActionType, "int24");
	        vars.AddInt64Variable("unlimitedLivesActive", data.UnlimitedLivesActive, "int74");
	        vars.AddInt64Variable("crbColorBombActive", data.CrbColorBombActive, "int75");
	        vars.AddInt64Variable("crbLineClearActive", data.CrbLineClearActive, "int76");
	        vars.AddInt64Variable("crbEnchantmentPotionActive", data.CrbEnchantmentPotionActive, "int78");
	        vars.AddInt64Variable("streakCount", data.StreakCount, "int73");
	        vars.AddStringVariable("buffActive", data.BuffActive, "char40");
	        vars.AddStringVariable("tempCurrencyBalance", data.TempCurrencyBalance, "char10");
	        // Event id 108 with lapsedSpenderTraits.
	        InternalSubmitEvent(108, vars, lapsedSpenderTraits);
        }
        
        /// <summary>
        /// Reports event 109 from an AdData record. The ad description fills int25 to int28 with
        /// adType, adSource, adContentLength and adAccepted. That pushes level and levelVer to
        /// int29 and int30, so code reading an ad event must not assume SubmitLevel's int25 and
        /// int26 layout.
        /// </summary>
        public static void SubmitAd(AdData data)
        {
	        var vars = new AnalyticsCustomVariables();
	        vars.AddInt64Variable("cherryChange", data.CherryChange, "int8");
	        vars.AddInt64Variable("actionType", data.ActionType, "int24");
	        vars.AddInt64Variable("adType", data.AdType, "int25");
	        vars.AddInt64Variable("adSource", data.AdSource, "int26");
	        vars.AddInt64Variable("adContentLength", data.AdContentLength, "int27");
	        // adAccepted is an integer copied without any mapping, so whatever number data holds
	        // is sent.
	        vars.AddInt64Variable("adAccepted", data.AdAccepted, "int28");
	        vars.AddInt64Variable("level", data.Level, "int29");
	        vars.AddInt64Variable("levelVer", data.LevelVer, "int30");
	        vars.AddInt64Variable("unlimitedLivesActive", data.UnlimitedLivesActive, "int74");
	        vars.AddInt64Variable("crbColorBombActive", data.CrbColorBombActive, "int75");
	        vars.AddInt64Variable("crbLineClearActive", data.CrbLineClearActive, "int76");
	        vars.AddInt64Variable("crbEnchantmentPotionActive", data.CrbEnchantmentPotionActive, "int78");
	        // The crb granted counts use the same keys and the same 79, 81, 80 order as
	        // SubmitGameEventReward.
	        vars.AddInt64Variable("crbColorBombGrantedCount", data.CrbColorBombGrantedCount, "int79");
	        vars.AddInt64Variable("crbEnchantmentPotionGrantedCount", data.CrbEnchantmentPotionGrantedCount, "int81");
	        vars.AddInt64Variable("crbLineClearGrantedCount", data.CrbLineClearGrantedCount, "int80");
	        vars.AddInt64Variable("streakCount", data.StreakCount, "int73");
	        vars.AddInt64Variable("gameEventId", data.GameEventId, "int31");
	        // adStreak in int32 is a separate value from streakCount in int73, added just above.
	        vars.AddInt64Variable("adStreak", data.AdStreak, "int32");
	        vars.AddStringVariable("buffActive", data.BuffActive, "char40");
	        vars.AddStringVariable("buffGrantedTime", data.BuffGrantedTime, "char39");
	        vars.AddStringVariable("buffGrantedCount", data.BuffGrantedCount, "char38");
	        vars.AddInt64Variable("lifeChange", data.LifeChange, "int6");
	        // adNetwork in int36 and rewardType in int33 are added out of slot order near the end,
	        // followed by tempCurrencyBalance and then goldChange in int4.
	        vars.AddInt64Variable("adNetwork", data.AdNetwork, "int36");
	        vars.AddInt64Variable("rewardType", data.RewardType, "int33");
	        vars.AddStringVariable("tempCurrencyBalance", data.TempCurrencyBalance, "char10");
	        vars.AddInt64Variable("goldChange", data.GoldChange, "int4");
	        // Event id 109 with adTraits, whose closing group includes 69 and leaves out 70.
	        InternalSubmitEvent(109, vars, adTraits);
        }
        #endregion
    }
}
