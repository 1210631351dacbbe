/// <summary>
/// Base class for a buff holding a fixed reward type and value. The effect kind is worked out once
/// from the enum name, and only for types ordered before context_delay: "multiplier" gives
/// MULTIPLIER, otherwise "additive" gives ADDITIVE, otherwise OTHER. Subclasses supply ApplyEffect.
/// </summary>
public abstract class BuffBase
{
    public enum EEffectType
    {
        ADDITIVE,
        MULTIPLIER,
        OTHER
    }

    public readonly RewardType BuffType = RewardType.TOTAL;
    public readonly float Value = 0;

    string buffTypeToString = null;
    public string BuffTypeToString
    {
        get
        {
            if (BuffType < RewardType.context_delay && string.IsNullOrEmpty(buffTypeToString))
                buffTypeToString = BuffType.ToString();

            return buffTypeToString;
        }
    }


    EEffectType? effectType = null;
    public EEffectType EffectType
    {
        get
        {
            if (effectType == null)
            {
                if (BuffTypeToString.Contains("multiplier"))
                {
                    effectType = EEffectType.MULTIPLIER;
                }
                else
                    if (BuffTypeToString.Contains("additive"))
                {
                    effectType = EEffectType.ADDITIVE;
                }
                else
                {
                    effectType = EEffectType.OTHER;
                }
            }

            return (EEffectType)effectType;
        }
    }

    public BuffBase(RewardType b, float v)
    {
        BuffType = b;
        Value = v;
    }

    public abstract float ApplyEffect(float currentValue);
}
