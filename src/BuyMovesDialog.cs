/*
 * Shows the end-of-game extra moves price, and on purchase either sends the player to the gold
 * dialog when the balance is too low, or takes the price, adds five moves, records the purchase,
 * saves locally and resumes the session. Closing without buying also resumes the session.
 */
using JALDATIX;
using SharedCore;
using TMPro;
using UnityEngine;

public class BuyMovesDialog : MonoBehaviour
{
    public TextMeshProUGUI priceLabel;

    private void OnEnable()
    {
        this.priceLabel.text = MonoSingleton<JALDATIX.Config>.Instance.itemPrices.end_game_extra_moves.ToString();
    }

    public void OnBuy()
    {
        int endGameExtraMoves = MonoSingleton<JALDATIX.Config>.Instance.itemPrices.end_game_extra_moves;
        // The test is strictly less than, so a balance equal to the price is enough; for example,
        // a price of 900 and a balance of 900 buys the moves and leaves 0.
        if (MonoSingleton<ApiManager>.Instance.CurrencyBalance < endGameExtraMoves)
        {
            SharedCore.Messenger.Broadcast<int>(InAppPurchaseEventMonitor.SetPurchaseSurfacePoint, 3);
            UIAssistant.main.ShowDialog("GetGoldDialog", new object[]
            {
                InAppPurchaseEventMonitor.SurfacePoint.ExtraMoves
            });
        }
        else
        {
            SessionAssistant.main.movesCount += 5;
            GameplayData.Instance.ExtraMovesPurchasedCount++;
            MonoService<AnalyticsAssistant>.Instance.RegisterEventMonitor<MovesPurchasedEventMonitor>(new object[]
            {
                MovesPurchasedEventMonitor.MovesPurchasedEventArgs.Create(1, null)
            });
            long? movesCurrencyUse = SyleRex.TG.TGTraits.Economy.MovesCurrencyUse;
            // The tracked spend stays null if it was never set; otherwise the price is added to
            // it.
            SyleRex.TG.TGTraits.Economy.MovesCurrencyUse = ((movesCurrencyUse == null) ? null : new long?(movesCurrencyUse.GetValueOrDefault() + (long)endGameExtraMoves));
            MonoSingleton<ApiManager>.Instance.CurrencyBalance -= endGameExtraMoves;
            MonoSingleton<ApiManager>.Instance.SaveLocal(false, 0f);
            SessionAssistant.main.Continue();
        }
    }

    public void OnClose()
    {
        SessionAssistant.main.Continue();
    }
}
