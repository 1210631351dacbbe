// Stand-in for TextMesh Pro: text components that keep their text, font and colour (nothing is drawn).
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_FontAsset : ScriptableObject { }

    public abstract class TMP_Text : MaskableGraphic
    {
        string content = string.Empty;

        public virtual string text
        {
            get { return content; }
            set { content = value ?? string.Empty; }
        }

        public TMP_FontAsset font { get; set; }

        /// <summary>Asks for the mesh to be rebuilt; nothing is drawn here, so there is nothing to rebuild.</summary>
        public void SetAllDirty() { }
    }

    public class TextMeshProUGUI : TMP_Text
    {
        /// <summary>Re-find the shader and material of a font that came from an asset bundle; nothing is drawn here.</summary>
        public void FixBundleShader() { }

        public void UpdateMaterialBundle() { }
    }

    public class TextMeshPro : TMP_Text { }

    public class TMP_InputField : Selectable
    {
        public string text { get; set; } = string.Empty;
    }
}
