/*
 * Each submitter copies the fields of its data object into AnalyticsCustomVariables under fixed
 * slot names and passes them to InternalSubmitEvent with its event number. The EventData classes
 * are the payloads the caller fills in.
 */
using SyleRex.TG.Mediator.Analytics;

namespace SyleRex.TG {
    /// <summary>
    /// The local events the game raises besides those in TGLocalEvents.cs, numbered after them:
    /// strings go to the "char" slots, numbers to the "int" slots, in the order of their fields.
    /// </summary>
    public static partial class TGLocalEvents {
        /// <summary>
        /// The slots follow the field order, so adding a field takes the next free slot of its
        /// kind. Reordering fields would move values into other slots.
        /// </summary>
        public static void SubmitGameStateChanged_Event(GameStateChanged_EventData data) {
            var customVariables = new AnalyticsCustomVariables();
            customVariables.AddStringVariable("OriginState", data.OriginState, "char1");
            customVariables.AddStringVariable("DestinationState", data.DestinationState, "char2");
            customVariables.AddInt64Variable("ActiveSales", data.ActiveSales, "int1");
            customVariables.AddInt64Variable("PlayerCurrentRegionFirstLevel", data.PlayerCurrentRegionFirstLevel, "int2");
            customVariables.AddInt64Variable("PlayerCurrentRegionLevelCount", data.PlayerCurrentRegionLevelCount, "int3");
            customVariables.AddInt64Variable("PlayerMaxLevel", data.PlayerMaxLevel, "int4");
            customVariables.AddInt64Variable("ActiveStreak", data.ActiveStreak, "int5");
            // The event is identified by this number alone, so each event keeps its own.
            InternalSubmitEvent(1002, customVariables);
        }

        public class GameStateChanged_EventData {
            public string OriginState;
            public string DestinationState;
            /// <summary>
            /// The numeric fields are nullable, so a caller may leave any of them unset.
            /// </summary>
            public long? ActiveSales;
            public long? PlayerCurrentRegionFirstLevel;
            public long? PlayerCurrentRegionLevelCount;
            public long? PlayerMaxLevel;
            public long? ActiveStreak;
        }

        public static void SubmitUpsellAction_Event(UpsellAction_EventData data) {
            var customVariables = new AnalyticsCustomVariables();
            customVariables.AddInt64Variable("Result", data.Result, "int1");
            // Its only value goes to int1.
            InternalSubmitEvent(1003, customVariables);
        }

        public class UpsellAction_EventData {
            public long? Result;
        }
    }
}
