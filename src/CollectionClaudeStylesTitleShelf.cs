/*
 * Wraps a named list of styles as a category. It also adds a shelf variant that shows the
 * category's localized title and its owned-over-total count, then fills its spots through the base
 * shelf.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class StyleDefinitionCategory
{
    public StyleDefinitionCategory(string categoryName, List<Style> styles)
    {
        CategoryName = categoryName;
        Styles = styles;
    }

    public string CategoryName { get; private set; }
    public List<Style> Styles { get; private set; }

    /// <summary>
    /// Counts the styles in the category that StylesAssistant reports as owned. Returns 0 when that
    /// service has no instance.
    /// </summary>
    public int AmountOfOwnedStyles()
    {
        if (!MonoService<StylesAssistant>.HasInstance())
        {
            Debug.LogError("StyleAssistant has no instance");
            return 0;
        }

        int amount = 0;
        for (int i = 0; i < Styles.Count; i++)
        {
            if (MonoService<StylesAssistant>.Instance.IsStyleOwned(Styles[i].Id))
            {
                amount++;
            }
        }
        return amount;
    }

    public int AmountOfStylesInCategory()
    {
        return Styles.Count;
    }
}

public class CollectionClaudeStylesTitleShelf : CollectionClaudeStylesShelf
{
    private const string _logPrefix = "[CollectionClaudeStylesShelf]";

    [Header("Prefabs")]
    public TMP_Text CategoryNameLabel;
    public TMP_Text CategoryStatus;
    protected string _categoryNameI2;

    protected override void OnEnable()
    {
        base.OnEnable();
    }

    public override void SetStyleCategory(List<Style> stylesInThisShelf,StyleDefinitionCategory styleDefinitionCategory)
    {
        _categoryNameI2 = styleDefinitionCategory.CategoryName;
        _styles = stylesInThisShelf;

        // The category name serves as both the localization term and the fallback text.
        CategoryNameLabel.text = I2.Loc.LocalizationManager.GetTermTranslation(_categoryNameI2, _categoryNameI2);
        // The count covers the whole category, not just this shelf's slice. A category of 10
        // styles with 3 owned reads "3/10" on every titled shelf.
        CategoryStatus.text = string.Format("{0}/{1}", styleDefinitionCategory.AmountOfOwnedStyles(), styleDefinitionCategory.AmountOfStylesInCategory());

        base.SetStyleCategory(stylesInThisShelf,styleDefinitionCategory);
    }
}
