/*
 * When its bundle is initialized, broadcasts "StylesAssistant.StyleAvailable" once per style
 * definition reference, in array order; a null array sends nothing.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "BundleInitializer", menuName = "Styles/Style Bundle Initializer", order = 10000)]
public class StyleBundleInitializer : IBundleInitialize
{
    public AssetByGuidBundleReference[] StyleDefinitionBundleAssets;

    public override void Initialize()
    {
        if (StyleDefinitionBundleAssets != null)
        {
            for (int i = 0; i < StyleDefinitionBundleAssets.Length; i++)
            {
                SharedCore.Messenger.Broadcast("StylesAssistant.StyleAvailable", StyleDefinitionBundleAssets[i]);
            }
        }
    }
}
