/*
 * Asset that pairs a display name and a font name with a bundle reference.
 */
using UnityEngine;
using UnityEngine.UI;

public class BundledFont : ScriptableObject
{    
    public string Name;
    public string FontName;
    public AssetByGuidBundleReference BundledFontReference;
}
