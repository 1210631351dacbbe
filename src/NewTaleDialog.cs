/*
 * Adds title text, description text and icon image references to a dialog panel.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class NewTaleDialog : DialogPanel
{
    public TextMeshProUGUI TextTitle;
    public TextMeshProUGUI TextDescrip;
    public Image TaleIconImage;
}
