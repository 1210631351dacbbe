/*
 * Serializable property data for a Charm King level, with nested bubble and quest settings. The
 * field initialisers supply the defaults a new level starts with. The properties panel edits this
 * object in place and deep-copies it for undo.
 */
using System;
using System.Collections.Generic;

namespace Match3Editor
{
    [System.Serializable]
    public class CharmKingLevelPropertiesData
    {
        [System.Serializable]
        public class CharmKingBubbleConfig
        {
            public int maximumOnBoard;
            public int minimumOnBoard;
            public int maxTurns;
            public int total;
        }

        [System.Serializable]
        public class CharmKingQuestConfig
        {
            public bool isValidForDailyChallenge;
            public int dailyChangeWeight;
            /// <summary>
            /// Defaults to "easy". The properties panel selects the difficulty by option text, so
            /// this string must match a dropdown label to be shown.
            /// </summary>
            public string difficulty = "easy";
            public int dailyChangeReward = 1;
            public int maxProgressionReward = 1;
        }

        public bool isBarrelConfigActive;
        public bool isBurriedCrystalActive;
        public int backgroundId = 1;
        public int moveCount = 50;

        /// <summary>
        /// Holds the names of the pregame boosts that are enabled; the panel adds and removes names
        /// as boost toggles change.
        /// </summary>
        public List<string> availablePreGameBoosts = new List<string>();

        public CharmKingBubbleConfig bubbleConfig = new CharmKingBubbleConfig();
        public CharmKingQuestConfig questConfig = new CharmKingQuestConfig();
    }
}
