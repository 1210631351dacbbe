using UnityEngine;

/// <summary>
/// A prize box bought with cherries (Bitty or Fancy) or won in a seasonal event. The component
/// sits on the box dialog and remembers where the purchase was opened from.
/// </summary>
public class PrizeBox : MonoBehaviour
{
    public enum Type
    {
        Bitty,
        Fancy,
        SE,
        SE3Star,
        Random
    }

    /// <summary>
    /// Sent to analytics as the enum's integer value.
    /// </summary>
    public enum PrizeBoxSource
    {
        CherryShop = 1,
        QuestDialog = 2
    }

    /// <summary>
    /// The changes a box brings, as Game3Utility.GetPrizeBoxEventData fills them.
    /// </summary>
    public class EventData
    {
        public int cherryChange;
        public int livesChange;
        public int currencyChange;
        public int pgbRewardCode;
        public int igbRewardCode;
        public int prizeBoxType;
    }

    public PrizeBoxSource PrizeBoxDialogSource = PrizeBoxSource.QuestDialog;
}
