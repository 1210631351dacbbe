/*
 * Reports true only when the level's current progression type matches the one chosen in the
 * inspector.
 */
using SharedCore.InspectorComparors;

    public class LevelProgressionTypeConditionComparor : BoolInspectorComparor
    {
        public ProgressionType LevelProgressionType;

        public override bool GetComparisonValue()
        {
        return Level.CurrentProgressionType == LevelProgressionType;
        }
    }
