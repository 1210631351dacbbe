/*
 * Fills one wardrobe slot icon from a Style. SetStyleIcon asks StylesAssistant whether the style
 * is owned, purchasable now and new, then shows either the normal or the locked icon, chooses
 * between the timer and currency price views, fills the price tag through SetStyleTagData, and
 * toggles the new-style decorations. Passing forceDisable shows the locked icon whatever the
 * style's state.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// View for every style icon in wardrobe slot
/// </summary>
public class CollectionsClaudeStyleIcon : MonoBehaviour
{
	const string _logPrefix = "[CollectionsClaudeStyleIcon]";
	public Image StyleIcon;
	public Image LockedStyleIcon;
	public Image LockedStyleTagDarkener;

	/// <summary>
	/// Last style passed to SetStyleIcon, null included.
	/// </summary>
	public Style EquipedStyle;

	[Header("Time based")]
	[Header("Style icon states")]

	/// <summary>
	/// part of state view. when style is time locked or not
	/// </summary>
	public GameObject[] PurchasableTimerView;

	[Header("Purchasable")]
	public Image CurrencySprite;
	public TMPro.TMP_Text CurrencyPriceLabel;

	public GameObject[] PurchasableCurrencyView;

	/// <summary>
	/// Shows "new" label above slot item
	/// </summary>
	public GameObject[] NewStyleView;

	[Header("Decore")]
	public GameObject[] NewStyleObjects;

	public void SetStyleIcon(Style style, bool forceDisable = false)
	{
		EquipedStyle = style;
		if (EquipedStyle == null)
		{
			Log.Warning(_logPrefix, "Error, SetStyleIcon provided style is null ");
			StyleIcon.overrideSprite = null;
			LockedStyleIcon.overrideSprite = null;
			return;
		}

		string styleIconId = style.Id;
		bool isOwned = MonoService<StylesAssistant>.Instance.IsStyleOwned(styleIconId);
		bool isPurchasable = MonoService<StylesAssistant>.Instance.IsStylePurchasable(style);
		// Unlocked means owned or purchasable now; unlocked styles show StyleIcon, all others
		// LockedStyleIcon.
		bool isUnlocked = isOwned || isPurchasable;

		// Only the purchasable and unlocked flags are overridden; isOwned stays, so an owned style
		// still skips both price views.
		if (forceDisable)
		{
			isPurchasable = false;
			isUnlocked = false;
		}

		if (StyleIcon)
		{
			StyleIcon.overrideSprite = EquipedStyle.Icon;
			StyleIcon.gameObject.SetActive(isUnlocked);
		}

		if (LockedStyleIcon)
		{
			LockedStyleIcon.overrideSprite = EquipedStyle.Icon;
			LockedStyleIcon.gameObject.SetActive(!(isUnlocked));
		}

		// This branch covers not owned but purchasable now; since stylePurchaseableByCurrency is
		// set to false, it hides the timer view and shows the currency view.
		bool ShowPurchasableTimerView = !isOwned && isPurchasable;
		if (ShowPurchasableTimerView)
		{
			bool stylePurchaseableByCurrency = false;
			SetActive(PurchasableTimerView, stylePurchaseableByCurrency);

			SetActive(PurchasableCurrencyView, !(stylePurchaseableByCurrency));
			SetStyleTagData(style);
		}
		else
		{
			// Otherwise the tag shows for a style flagged Purchasable that is not owned; the
			// darkener marks it when it cannot be bought now. Example: Purchasable true, not
			// owned, IsStylePurchasable false gives tag shown and darkener on.
			bool ShowPurchasableCurrencyView = (style.Purchasable && !(isOwned));
			SetActive(PurchasableCurrencyView, ShowPurchasableCurrencyView);
			if (ShowPurchasableCurrencyView)
			{
				SetStyleTagData(style);
				if (LockedStyleTagDarkener)
				{
					LockedStyleTagDarkener.gameObject.SetActive(ShowPurchasableCurrencyView && !(isPurchasable));
				}

			}
				

			SetActive(PurchasableTimerView, false);
		}

		bool isNewStyle = MonoService<StylesAssistant>.Instance.IsStyleNew(styleIconId);
		SetActive(NewStyleObjects, isNewStyle);
	}

	private void SetStyleTagData(Style style)
	{
		// The CostType enum name is used as the icon key for ContentAssistant.
		string offerId = style.CostType.ToString();
		if (ContentAssistant.main.HasCostTypeIcon(offerId))
		{
			Sprite costSprite = ContentAssistant.main.GetCostTypeIcon(offerId);
			if (costSprite != null)
			{
				// With no icon under that key the previous sprite stays; the price label below is
				// set either way.
				CurrencySprite.overrideSprite = costSprite;
			}
			else
			{
				Log.Error(_logPrefix, "Can't find sprite icon for offer: " + offerId);
			}
		}

		CurrencyPriceLabel.text = style.CostAmount.ToString();
	}

	

	/// <summary>
	/// Null entries are skipped, but the array itself must be assigned.
	/// </summary>
	void SetActive(GameObject[] gameObjects, bool isActive)
	{
		for (int i = 0; i < gameObjects.Length; i++)
		{
			if (gameObjects[i])
			{
				gameObjects[i].SetActive(isActive);
			}
		}
	}
}
