using System;
using System.Collections.Generic;
using System.Linq;
using Berry.Utils;

/// <summary>
/// One level as read from its file (see LevelLayoutParser): the board layout by coordinate, the
/// piece colours, the move limit, the collection targets and the level options. Main is the level
/// being played.
/// </summary>
[Serializable]
public class LevelProfile
{
    public const string MainLevelProfileSetMessage = "MainLevelProfileSetMessage";

    static LevelProfile main;

    /// <summary>
    /// Setting it tells the listeners (Level) that another level was chosen.
    /// </summary>
    public static LevelProfile Main
    {
        get { return main; }
        set
        {
            main = value;
            if (value != null)
            {
                SharedCore.Messenger.Broadcast(MainLevelProfileSetMessage);
            }
        }
    }

    public int level;
    public int width;
    public int height;
    public int backgroundID;
    public int limit;
    public Limitation limitation = Limitation.Moves;
    public FieldTarget target = FieldTarget.Collect;

    /// <summary>
    /// Collecting every target scores 100000; moves left over add to it.
    /// </summary>
    public float firstStarScore = 100000f;
    public float secondStarScore = 150000f;
    public float thirdStarScore = 200000f;

    public BubbleConfig bubbleConfig = new BubbleConfig();

    /// <summary>
    /// Which standard pieces (CharmKingLevel.StandardPieceNames, same order as the colour ids) fall
    /// on this level.
    /// </summary>
    public bool[] pieceTypes = new bool[7];

    public bool hasBees;
    public bool hasCrystals;
    public bool isBarrelActive;
    public bool isBuriedCrystalActive;
    public List<CollectionTargetData> collectionTargets = new List<CollectionTargetData>();
    public List<Boost.Type> availablePreGameBoosts = new List<Boost.Type>();
    public Dictionary<int2, SlotSettings> slots = new Dictionary<int2, SlotSettings>();

    public int Version { get; set; }
    public bool LoadedFromEditor { get; set; }
    public LimitedTimeEventAssistant.EventType LevelEventType { get; set; }

    public List<CollectionTargetData> GetCollectionTargets()
    {
        return collectionTargets;
    }

    public int GetStarsForScore(int score)
    {
        return score >= thirdStarScore ? 3 : score >= secondStarScore ? 2 : score >= firstStarScore ? 1 : 0;
    }

    /// <summary>
    /// A type is a target while its count is still short; withReached also counts targets already
    /// reached.
    /// </summary>
    public bool IsTarget(CollectionType type, bool withReached = false)
    {
        var data = collectionTargets.Find(t => t.type == type);
        if (data == null)
        {
            return false;
        }
        if (withReached || !SessionAssistant.main)
        {
            return true;
        }
        try
        {
            return SessionAssistant.main.GetCollectionCount(type) < data.count;
        }
        catch (KeyNotFoundException)
        {
            // Nothing counted yet in this session.
            return true;
        }
    }

    public bool IsTarget(CollectableChip chip, bool withReached = false)
    {
        return chip && IsTarget(chip.type, withReached);
    }

    public bool IsBoostAvailable(Boost.Type boost)
    {
        return availablePreGameBoosts.Contains(boost);
    }

    /// <summary>
    /// A copy that a play may change: the slot settings and lists are copied too.
    /// </summary>
    public LevelProfile GetClone()
    {
        var clone = (LevelProfile)MemberwiseClone();
        clone.pieceTypes = (bool[])pieceTypes.Clone();
        clone.collectionTargets = collectionTargets.Select(t => new CollectionTargetData { type = t.type, count = t.count, order = t.order }).ToList();
        clone.availablePreGameBoosts = new List<Boost.Type>(availablePreGameBoosts);
        clone.slots = slots.ToDictionary(p => p.Key, p => p.Value.GetClone());
        return clone;
    }
}
