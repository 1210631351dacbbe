/// <summary>
/// Multiplies or adds Value according to EffectType and leaves the input unchanged for OTHER; with
/// a Value of 2, an input of 10 becomes 20 or 12.
/// </summary>
public class InstantBuff : BuffBase
{
    public InstantBuff(RewardType b, float v) : base(b, v)
    {
    }

    public override float ApplyEffect(float currentValue)
    {
        if(EffectType == EEffectType.MULTIPLIER)
        {
            return currentValue * Value;
        }

        if(EffectType == EEffectType.ADDITIVE)
        {
            return currentValue + Value;
        }

        return currentValue;
    }
}
