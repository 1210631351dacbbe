/*
 * Shop panel for the two prize boxes. When enabled, it copies each box's configured price into its
 * label. Each buy method opens the matching purchase dialog, passing PrizeBoxSourceModule as the
 * dialog argument, and then registers a reward-preview analytics monitor with a prize-box source.
 */
using JALDATIX;
using TMPro;
using UnityEngine;

public class CherryBoxesModule : MonoBehaviour
{
    public GameObject BoxBitty;
    public GameObject BoxFancy;


    public TextMeshProUGUI bittyBoxPriceText;
    public TextMeshProUGUI fancyBoxPriceText;
    
    /// <summary>
    /// Both purchase dialogs receive this value. It defaults to CherryShop but can be set per
    /// instance in the inspector.
    /// </summary>
    public PrizeBox.PrizeBoxSource PrizeBoxSourceModule = PrizeBox.PrizeBoxSource.CherryShop;
    
   


    // Setting the text of the box button to whatever is in the config
    private void OnEnable()
    {
        // This runs on every enable, so a price changed in Config shows the next time the panel
        // opens. Either label may be left unassigned.
        if(bittyBoxPriceText != null)
            bittyBoxPriceText.text = Config.Instance.bittyBox.price.ToString();

        if(fancyBoxPriceText != null)
            fancyBoxPriceText.text = Config.Instance.fancyBox.price.ToString();
    }

    private void Start()
    {
    }

    public bool IsButtonsClickable()
    {
        return true;
    }
    

    public void BuyBittyBox()
    {
        if(IsButtonsClickable())
        {
            UIAssistant.Instance.ShowDialog("BuyBittyBoxDialog", new object[] { PrizeBoxSourceModule });
            AnalyticsAssistant.Instance.RegisterEventMonitor<RewardPreviewEventMonitor>(RewardPreviewEventMonitor.RewardPreviewEventMonitorEventArgs.Create( null, RewardPreviewEventMonitor.RewardSource.PrizeBox ));
        }

    }

    public void BuyFancyBox()
    {
        if (IsButtonsClickable())
        {
            UIAssistant.Instance.ShowDialog("BuyFancyBoxDialog", new object[] {PrizeBoxSourceModule});
            AnalyticsAssistant.Instance.RegisterEventMonitor<RewardPreviewEventMonitor>(RewardPreviewEventMonitor.RewardPreviewEventMonitorEventArgs.Create( null, RewardPreviewEventMonitor.RewardSource.PrizeBox ));
        }
    }
}
