/*
 * Implements a popup that announces a style. ShowScreen takes the style as its first argument and
 * fills the icon, title and unlock-method labels. Go starts the style's unlock animation, switches
 * to the collections tab and hides the popup, while X only hides it.
 */
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class NewStyleAvailablePopup : DialogPanel
{
    [Space]
    [SerializeField] private Image _styleIcon;
    [SerializeField] private TMP_Text _styleTitleLabel;
    [SerializeField] private TMP_Text _styleDescriptionLabel;

    private Style _style;

    public override void ShowScreen(params object[] input)
    {
        base.ShowScreen(input);

        if (input.Length > 0)
        {
            // A non-Style argument becomes null and the update methods return early. With no
            // arguments, _style keeps whatever an earlier ShowScreen set.
            _style = input[0] as Style;
        }

        UpdateSprite();
        UpdateLabels();
    }

    private void UpdateSprite()
    {
        if(_style == null)
        {
            return;
        }

        if (_styleIcon)
        {
            _styleIcon.overrideSprite = _style.Icon;
        }
    }

    private void UpdateLabels()
    {
        if(_style == null)
        {
            return;
        }

        if (_styleTitleLabel)
        {
            _styleTitleLabel.text = _style.GetTitleTextLocalized();
        }

        if (_styleDescriptionLabel)
        {
            _styleDescriptionLabel.text = _style.GetLocalizedUnlockMethodText();
        }
    }

    public void OnButtonClick_Go()
    {
        // The coroutine is started on StylesAssistant, so it is not tied to this popup's
        // GameObject, which is hidden two lines later.
        MonoService<StylesAssistant>.Instance.StartCoroutine(MonoService<StylesAssistant>.Instance.DoNewStyleUnlockAnim(_style));
        MainMenuBottomBarController.PerformClick(typeof(MainMenuCollectionsButton));
        UIAssistant.Instance.HidePopup(nameof(NewStyleAvailablePopup));
        Debug.LogFormat("<color=green> NewStyleAvailablePopup GO pressed</color>");
    }

    public void OnButtonClick_X()
    {
        UIAssistant.Instance.HidePopup(nameof(NewStyleAvailablePopup));
    }
}
