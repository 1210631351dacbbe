using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The products of a multi-product sale side by side, one SalePurchasableComponent each, with the
/// bonus reward for buying them all. While a purchase runs the sale buttons are locked, and a
/// reveal image may cover the row.
/// </summary>
public class SkinnableSaleMultipleProductsCarousel : MonoBehaviour
{
    [Tooltip("One per product of the sale, in the order of the sale's products")]
    public SalePurchasableComponent[] Products;
    public GameObject RevealImage;
    public Animation RevealImageAnimation;
    [Tooltip("Shows bought / buyable products of the sale")]
    public TextMeshProUGUI BonusPurchasedCountText;

    protected SkinnableSaleAssistant.ISkinnableSale sale;

    private int _buttonLockouts;

    public bool HasBonusReward
    {
        get { return sale != null && sale.HasBonusReward; }
    }

    public List<RewardData> BonusReward
    {
        get { return sale != null && sale.BonusRewards != null ? sale.BonusRewards : new List<RewardData>(); }
    }

    public bool HasRevealImageAnimation
    {
        get { return RevealImageAnimation != null; }
    }

    public virtual void Initialize(SkinnableSaleAssistant.ISkinnableSale sale, SkinnableSaleDialog dialog = null)
    {
        this.sale = sale;
        _buttonLockouts = 0;
        List<SkinnableSaleAssistant.ProductItem> products = SkinnableSaleAssistant.GetProducts(sale);
        for (int i = 0; i < Products.Length; i++)
        {
            bool hasProduct = products != null && i < products.Count;
            Products[i].gameObject.SetActive(hasProduct);
            if (hasProduct)
            {
                Products[i].AssignProduct(products[i]);
                Products[i].Initialize(sale, this);
            }
        }
        SetButtonsInteractable(true);
        SetRevealImage(false);
        UpdateBonusPurchasedCount();
    }

    public int GetSaleId()
    {
        return sale.SaleId;
    }

    /// <summary>
    /// The purchases made of the sale's products, each counted up to its limit.
    /// </summary>
    public int GetPurchasedCount()
    {
        int count = 0;
        List<SkinnableSaleAssistant.ProductItem> products = SkinnableSaleAssistant.GetProducts(sale);
        if (products != null)
        {
            foreach (SkinnableSaleAssistant.ProductItem product in products)
            {
                int purchases = ApiManager.Instance.GetSalePurchaseCount(sale.SaleId, product.PackageId.ToString());
                count += product.MaxPurchasesAllowed > 0 ? Mathf.Min(purchases, product.MaxPurchasesAllowed) : purchases;
            }
        }
        return count;
    }

    /// <summary>
    /// The purchases that buy the sale out: the sum of its products' limits.
    /// </summary>
    public int GetMaxPurchases()
    {
        int count = 0;
        List<SkinnableSaleAssistant.ProductItem> products = SkinnableSaleAssistant.GetProducts(sale);
        if (products != null)
        {
            foreach (SkinnableSaleAssistant.ProductItem product in products)
            {
                count += Mathf.Max(product.MaxPurchasesAllowed, 0);
            }
        }
        return count;
    }

    public void UpdateBonusPurchasedCount()
    {
        if (BonusPurchasedCountText != null)
        {
            BonusPurchasedCountText.text = GetPurchasedCount() + "/" + GetMaxPurchases();
        }
    }

    /// <summary>
    /// Locks the sale buttons until every lockout is matched by an unlock.
    /// </summary>
    public void RequestSaleButtonLockout()
    {
        _buttonLockouts++;
        SetButtonsInteractable(false);
    }

    public void RequestSaleButtonUnlock()
    {
        _buttonLockouts = Mathf.Max(0, _buttonLockouts - 1);
        if (_buttonLockouts == 0)
        {
            SetButtonsInteractable(true);
        }
    }

    public void SetRevealImage(bool show)
    {
        if (RevealImage != null)
        {
            RevealImage.SetActive(show);
        }
        if (show && HasRevealImageAnimation)
        {
            RevealImageAnimation.Play();
        }
    }

    private void SetButtonsInteractable(bool interactable)
    {
        foreach (Button button in GetComponentsInChildren<Button>(true))
        {
            button.interactable = interactable;
        }
    }
}
