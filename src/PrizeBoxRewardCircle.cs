using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One reward circle of the seasonal event status dialog: shows the icon of the prize code it is
/// given ("5_gold", "igb_arrow", "pgb_3moves" ...). The icon is the sprite named like the code.
/// </summary>
public class PrizeBoxRewardCircle : MonoBehaviour
{
    public Image prizeImage;

    public List<Sprite> prizeSprites = new List<Sprite>();

    public void SetPrize(string prize)
    {
        Sprite sprite = prizeSprites.Find(s => s != null && s.name == prize);
        if (sprite == null)
        {
            Debug.LogError("PrizeBoxRewardCircle: no sprite for prize " + prize);
            return;
        }
        prizeImage.sprite = sprite;
    }
}
