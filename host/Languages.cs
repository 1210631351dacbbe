using System.IO;
using I2.Loc;
using UnityEngine;
using static Host.GameStart;

namespace Host
{
    /// <summary>
    /// The game's texts and fonts: I2's global language source, which I2 loads from Resources
    /// ("I2Languages"), its languages and terms read from data/I2Languages.json as Unity reads the
    /// source's serialized fields; beside it the font loader with the fonts of its languages,
    /// blank font assets in the "fonts" bundle.
    /// </summary>
    internal static class Languages
    {
        /// <summary>The area's part: its assets (it has no scene objects).</summary>
        internal static void Build()
        {
            var source = Prefab<LanguageSource>("I2Languages");
            JsonUtility.FromJsonOverwrite(File.ReadAllText(Path.Combine(Find("data"), "data", "I2Languages.json")), source);
            var font = ScriptableObject.CreateInstance<BundledFont>();
            font.Name = font.FontName = "Default";
            font.BundledFontReference = new AssetByGuidBundleReference { AssetBundleName = "fonts", AssetName = "default", AssetType = typeof(TMPro.TMP_FontAsset) };
            Bundle("fonts", "assets/fonts/default.asset", ScriptableObject.CreateInstance<TMPro.TMP_FontAsset>());
            var loader = source.gameObject.AddComponent<I2FontLoader>();
            // The source lives on through the scenes, as I2's global sources do.
            loader.DoNotDestroyOnLoad = true;
            Set(loader, "LanguageFontAssociations", new[] { new CkFontLoader.LanguageFontAssociation { Language = "English", Fonts = new[] { font } } });
        }
    }
}
