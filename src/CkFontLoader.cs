using System;
using System.Collections.Generic;
using System.Linq;
using I2.Loc;
using TMPro;
using UnityEngine;

/// <summary>
/// Extra fonts for languages that the default fonts do not cover. Screens register their
/// language-font associations; the fonts of the current language are loaded from their bundles and
/// handed to I2 (as a bundle manager) by font name, and fonts no longer needed are dropped. They are
/// reloaded when the language changes.
/// </summary>
public class CkFontLoader : MonoService<CkFontLoader>, IResourceManager_Bundles
{
    [Serializable]
    public class LanguageFontAssociation
    {
        /// <summary>
        /// The I2 language name or code.
        /// </summary>
        public string Language;
        public BundledFont[] Fonts;
    }

    private readonly List<LanguageFontAssociation> _associations = new List<LanguageFontAssociation>();
    private readonly Dictionary<string, TMP_FontAsset> _fonts = new Dictionary<string, TMP_FontAsset>();

    private void OnEnable()
    {
        if (!ResourceManager.pInstance.mBundleManagers.Contains(this))
        {
            ResourceManager.pInstance.mBundleManagers.Add(this);
        }
        LocalizationManager.OnLocalizeEvent += OnLanguageChanged;
    }

    private void OnDisable()
    {
        ResourceManager.pInstance.mBundleManagers.Remove(this);
        LocalizationManager.OnLocalizeEvent -= OnLanguageChanged;
    }

    private void OnLanguageChanged()
    {
        LoadCurrentLanguageFonts(true);
    }

    public void LoadAuxiliaryLanguageFontAssociations(LanguageFontAssociation[] associations, bool unloadUnusedAssets)
    {
        _associations.AddRange(associations.Where(association => !_associations.Contains(association)));
        LoadCurrentLanguageFonts(unloadUnusedAssets);
    }

    public void UnloadLanguageFontAssociations(LanguageFontAssociation[] associations, bool unloadUnusedAssets)
    {
        _associations.RemoveAll(associations.Contains);
        LoadCurrentLanguageFonts(unloadUnusedAssets);
    }

    /// <summary>
    /// The loaded font of that name.
    /// </summary>
    public T LoadFromBundle<T>(string path) where T : UnityEngine.Object
    {
        TMP_FontAsset font;
        return _fonts.TryGetValue(path, out font) ? font as T : null;
    }

    private void LoadCurrentLanguageFonts(bool unloadUnusedAssets)
    {
        string language = LocalizationManager.CurrentLanguage;
        string code = LocalizationManager.CurrentLanguageCode;
        List<BundledFont> needed = _associations.Where(association => association.Language == language || association.Language == code)
            .SelectMany(association => association.Fonts).Where(font => font != null).ToList();
        foreach (string name in _fonts.Keys.Where(name => needed.All(font => font.FontName != name)).ToList())
        {
            _fonts.Remove(name);
        }
        foreach (BundledFont font in needed.Where(font => !_fonts.ContainsKey(font.FontName)))
        {
            TMP_FontAsset asset = ContentAssistant.main.LoadResource<TMP_FontAsset>(font.BundledFontReference);
            if (asset != null)
            {
                _fonts[font.FontName] = asset;
            }
        }
        if (unloadUnusedAssets)
        {
            Resources.UnloadUnusedAssets();
        }
    }
}
