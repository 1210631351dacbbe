/*
 * Holds the runtime data for a style: availability, cost and navigation fields, plus an optional
 * StyleDefinition that supplies the icon and prefab. StylesMetadata is an asset holding the
 * localization source, font associations and per-style localization keys. The text methods resolve
 * through I2 localization and fall back to the key itself when no translation exists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class StyleMetadata
{
    public string StyleId;
    public StyleLocalization LocalizationKeys;
}

public class StylesMetadata : ScriptableObject
{
    [Sirenix.OdinInspector.Required]
    public I2.Loc.LanguageSource LocalizationSourcePrefab;
    public CkFontLoader.LanguageFontAssociation[] LanguageFontAssociations;
    public List<StyleMetadata> StyleMetadata;
}

public class Style
{
    private StyleDefinition _definition;

    public string Id { get; private set; }

    public StyleLocalization LocalizationKeys;

    public bool Purchasable;

    public string Category;

    public int SortPriority;

    /// <summary>
    /// This and the other availability levels and dates start at -1 and DateTime.MinValue until
    /// assigned.
    /// </summary>
    public int DisplayLevel = -1;
    public DateTime DisplayDate = DateTime.MinValue;

    public int PurchasableLevel = -1;
    public DateTime PurchasableDate = DateTime.MinValue;

    public int CountdownShowLevel = -1;
    public DateTime CountdownShowDate = DateTime.MinValue;

    public LevelPassOfferDisplayClient.OfferData.CostType CostType = LevelPassOfferDisplayClient.OfferData.CostType.unknown;
    public int CostAmount;

    public string DirectNavigationTarget;

    /// <summary>
    /// Icon and Prefab return null until SetDefinition supplies a definition.
    /// </summary>
    public Sprite Icon
    {
        get
        {
            if(_definition != null)
            {
                return _definition.Icon;
            }

            return null;
        }
    }

    public GameObject Prefab
    {
        get
        {
            if(_definition != null)
            {
                return _definition.Prefab;
            }

            return null;
        }
    }

    /// <summary>
    /// Leaves Id null; because the setter is private, only the other constructor assigns it.
    /// </summary>
    public Style()
    {
    }

    public Style(string id)
    {
        Id = id;
    }

    public void SetDefinition(StyleDefinition styleDefinition)
    {
        _definition = styleDefinition;
    }

    public StyleDefinition GetStyleDefinition()
    {
        return _definition;
    }

    public string GetTitleTextLocKey()
    {
        if(LocalizationKeys == null)
        {
            Log.Error("LocalizationKeys array is not inited for style with id: " + Id);
            return string.Empty;
        }

        return LocalizationKeys.Name;
    }

    public string GetTitleTextLocalized()
    {
        string locKey = GetTitleTextLocKey();
        // The key doubles as the fallback text, and missing LocalizationKeys yields an empty key.
        return I2.Loc.LocalizationManager.GetTermTranslation(locKey, locKey);
    }

    public string GetLocalizedUnlockMethodText()
    {
        if(LocalizationKeys == null)
        {
            Log.Error("LocalizationKeys array is not inited for style with id: " + Id);
            return string.Empty;
        }

        string[] replacementKeys = LocalizationKeys.ReplacementKeys;
        if(replacementKeys == null)
        {
            Log.Error("replacementKeys array is not inited for style with id: " + Id);
            return string.Empty;
        }

        // The translated text carries numbered placeholders filled from ReplacementKeys by index.
        // For example, "Reach level {0}" with one key translating to "12" becomes "Reach level
        // 12".
        string unlockMethodTranslation = I2.Loc.LocalizationManager.GetTermTranslation(LocalizationKeys.UnlockMethod, LocalizationKeys.UnlockMethod);
        for (int i = 0; i < replacementKeys.Length; i++)
        {
            string replacementKey = replacementKeys[i];
            // A null or empty entry is skipped, so its placeholder stays in the text.
            if(string.IsNullOrEmpty(replacementKey))
            {
                Log.Error("Null entry has been found in ReplacementKey array at index: " + i);
                continue;
            }

            // The out parameter overwrites replacementKey, so on failure it is reloaded from the
            // array and the raw key is inserted instead.
            if(I2.Loc.LocalizationManager.TryGetTermTranslation(replacementKey, out replacementKey) == false)
            {
                Log.Warning("Can't find translation for replacementKey, using it's value to replace the pattern");
                replacementKey = replacementKeys[i];
            }

            // The doubled braces escape to literals, so index 2 produces the pattern "{2}".
            string pattern = string.Format("{{{0}}}", i);
            unlockMethodTranslation = unlockMethodTranslation.Replace(pattern, replacementKey);
        }

        return unlockMethodTranslation;
    }
}
