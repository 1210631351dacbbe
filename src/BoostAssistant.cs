/// <summary>
/// Which boost rewards are in force on the level being played: the CRBs placed on the board and
/// the instant move buffs.
/// </summary>
public class BoostAssistant : MonoService<BoostAssistant>
{
    public bool IsBuffActive(RewardType buff)
    {
        return BuffsActiveCount(buff) > 0;
    }

    public int BuffsActiveCount(RewardType buff)
    {
        var session = SessionAssistant.main;
        if (!session)
        {
            return 0;
        }
        switch (buff)
        {
            case RewardType.crb_color_bomb:
                return session.CRBColorBombsActive;
            case RewardType.crb_line_clear:
                return session.CRBLineClearsActive;
            case RewardType.crb_enchantment_potion:
                return session.CRBEnchantementPotionsActive;
            default:
                return session.CountBuffsActive(buff);
        }
    }
}
