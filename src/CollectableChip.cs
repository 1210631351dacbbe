using UnityEngine;

/// <summary>
/// The collectable part of a piece: what it counts for when it leaves the board (type and value)
/// and the states other effects put it in (goo, jar, multiplier, enchantment).
/// </summary>
public class CollectableChip : MonoBehaviour
{
    public CollectionType type;

    /// <summary>
    /// How many of its type the piece is worth.
    /// </summary>
    public int collectionCount = 1;

    public int collectionMultiplier = 1;

    /// <summary>
    /// Collected by the effect it triggers, not by being cleared itself.
    /// </summary>
    public bool isIndirectType;

    public bool isGooEffected;
    public bool isJarAffected;
    public bool isJarAnimWaiting;
    public bool isJarAnimPlaying;
    public bool isMultiplierAnimPlaying;

    /// <summary>
    /// Where the enchantment visual sits (inside the bubble while the piece has one).
    /// </summary>
    public Transform enchantedHolder
    {
        get { return holder; }
        set
        {
            holder = value;
            if (enchantedVisual)
            {
                enchantedVisual.transform.SetParent(value ? value : transform, false);
            }
        }
    }

    /// <summary>
    /// The enchantment shown on the piece (prefab, optional).
    /// </summary>
    public GameObject enchantedEffect;

    int enchantLevel;
    Transform holder;
    GameObject enchantedVisual;

    /// <summary>
    /// What clearing the piece adds to its target: 0 when its type is not a target of the level.
    /// Each enchantment level adds the base worth once more; the multiplier scales the sum.
    /// </summary>
    public int GetCollectionValue()
    {
        if (LevelProfile.Main != null && !LevelProfile.Main.IsTarget(type, true))
        {
            return 0;
        }
        return collectionCount * (1 + enchantLevel) * collectionMultiplier;
    }

    public bool isEnchanted()
    {
        return enchantLevel > 0;
    }

    /// <summary>
    /// Raises the enchantment, at most twice ("double enchanted"). playEffect plays the enchant
    /// animation on the piece; instant shows the enchanted visual at once (a layout that starts
    /// enchanted).
    /// </summary>
    public void Enchant(bool playEffect, bool instant)
    {
        if (enchantLevel >= 2)
        {
            return;
        }
        enchantLevel++;
        if (enchantedEffect && !enchantedVisual)
        {
            enchantedVisual = Instantiate(enchantedEffect);
            enchantedVisual.transform.SetParent(holder ? holder : transform, false);
        }
        if (playEffect && !instant)
        {
            var chip = GetComponent<Chip>();
            if (chip)
            {
                chip.Play("Enchant");
            }
        }
    }
}
