/*
 * Fills a fixed row of shelf spots with a slice of styles and answers which spot holds a given
 * style. SetStyleCategory stores the slice and, spot by spot, derives a lock state and a tag from
 * StylesAssistant ownership, purchasability and the equipped style. Spots past the end of the
 * slice take the state chosen in the inspector. The stored slice backs ContainsStyle and
 * GetSpotWithStyle, so lookups reflect the last SetStyleCategory call. Subclasses extend
 * SetStyleCategory and OnEnable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CollectionClaudeStylesShelf : MonoBehaviour
{
    private const string _logPrefix = "[CollectionClaudeStylesShelf]";
    /// <summary>
    /// Holds the slice last given to SetStyleCategory. It is null until then, which makes
    /// ContainsStyle return false.
    /// </summary>
    protected List<Style> _styles;

    public List<CollectionsClaudeStyleShelfItem> StyleSpots;

    [Header("Display behaviour")]

    public CollectionsClaudeStyleShelfItem.ShelfItemState DisplayEmptyItemAsState;

    protected virtual void OnEnable()
    {
    }

    public bool ContainsStyle(string styleId)
    {
        return _styles != null && _styles.Any(style => style.Id == styleId);
    }

    public GameObject GetSpotWithStyle(string styleId)
    {
        // The list check runs first. The spot search then matches on the style each spot was given
        // in SetStyleCategory; filled spots come before empty ones.
        if (ContainsStyle(styleId))
        {
            CollectionsClaudeStyleShelfItem item = StyleSpots.FirstOrDefault(shelfItem =>shelfItem.m_Style.Id == styleId);
            if (item)
            {
                return item.gameObject;
            }
        }
        return null;
    }

    public virtual void SetStyleCategory(List<Style> stylesInThisShelf, StyleDefinitionCategory styleDefinitionCategory)
    {
        _styles = stylesInThisShelf;
        if (_styles != null)
        {
            // Styles beyond the spot count are reported but never displayed, since the loop below
            // runs over spots only.
            if (StyleSpots.Count < _styles.Count)
            {
                Log.Error(_logPrefix, string.Format("There are less items in the shelf than styles provided. Spots {0} Styles {1}", StyleSpots.Count, stylesInThisShelf.Count));
            }
            for (int i = 0; i < StyleSpots.Count; i++)
            {
                Style currentStyle = null;
                CollectionsClaudeStyleShelfItem.ShelfItemState styleState=CollectionsClaudeStyleShelfItem.ShelfItemState.Default;
                CollectionsClaudeStyleShelfItem.ShelfItemStateTags tags=CollectionsClaudeStyleShelfItem.ShelfItemStateTags.NoTag;

                // Example: with 4 spots and 3 styles, spots 0 to 2 get a style with a computed
                // state and tag, and spot 3 gets a null style with DisplayEmptyItemAsState and
                // NoTag.
                if (_styles.Count > i)
                {
                    currentStyle = _styles[i];
                    styleState = GetStyleState(currentStyle);
                    tags = GetStyleTag(currentStyle);
                }
                else
                {
                    styleState = DisplayEmptyItemAsState;
                }

                StyleSpots[i].SetState(currentStyle, styleState, tags);
            }
        }
        else
        {
            Log.Error(_logPrefix, "styles collection is empty");
        }
    }

    private CollectionsClaudeStyleShelfItem.ShelfItemState GetStyleState(Style style)
    {
        CollectionsClaudeStyleShelfItem.ShelfItemState state = CollectionsClaudeStyleShelfItem.ShelfItemState.Default;
        if (style == null)
        {
            Log.Error("Style is null");
            return CollectionsClaudeStyleShelfItem.ShelfItemState.Locked;
        }

        // A style counts as unlocked when it is owned or purchasable. Anything else, including a
        // null style, is Locked.
        if (MonoService<StylesAssistant>.Instance.IsStyleOwned(style.Id) || MonoService<StylesAssistant>.Instance.IsStylePurchasable(style))
        {
            state = CollectionsClaudeStyleShelfItem.ShelfItemState.Unlocked;
        }
        else
        {
            state = CollectionsClaudeStyleShelfItem.ShelfItemState.Locked;
        }
        return state;
    }

    private CollectionsClaudeStyleShelfItem.ShelfItemStateTags GetStyleTag(Style style)
    {
        CollectionsClaudeStyleShelfItem.ShelfItemStateTags tags = CollectionsClaudeStyleShelfItem.ShelfItemStateTags.NoTag;
        if (style == null)
        {
            Log.Error("Style is null");
            return tags;
        }
        string styleId = style.Id;

        // Only an owned style that is also the equipped one gets SelectedTag. NewTag is never
        // produced here.
        if (MonoService<StylesAssistant>.Instance.IsStyleOwned(style.Id))
        {
            string currentStyleId = MonoService<StylesAssistant>.Instance.GetCurrentStyleId();
            if (currentStyleId == styleId)
            {
                tags = CollectionsClaudeStyleShelfItem.ShelfItemStateTags.SelectedTag;
            }
        }
        return tags;
    }
}
