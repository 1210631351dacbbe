/*
 * Fills one icon of the are-you-sure popup with a sprite, an event name translated from its term
 * key, and an optional counter shown with an x prefix.
 */
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
public class AreYouSureIconObject : MonoBehaviour
{
    [SerializeField]
    private Image IconSprite;
    [SerializeField]
    private TextMeshProUGUI Counter;
    [SerializeField]
    private TextMeshProUGUI EventNameLabel;

    public void SetAreYouSureIconProperties(Sprite sprite, string eventNameLocKey, string counterValue = null)
    {
        IconSprite.sprite = sprite;
        EventNameLabel.text = LocalizationManager.GetTermTranslation(eventNameLocKey);
        // A null or empty counter clears the text, so a reused icon shows no old count.
        if (!string.IsNullOrEmpty(counterValue))
        {
            Counter.text = "x" + counterValue;
        }
        else
        {
            Counter.text = string.Empty;
        }
    }
}
