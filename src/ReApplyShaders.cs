using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Materials loaded from an asset bundle keep shaders compiled for another platform. This looks
/// the shader of every material under the object up again by name, once, when it starts.
/// </summary>
public class ReApplyShaders : MonoBehaviour
{
    private void Start()
    {
        foreach (Renderer renderer in GetComponentsInChildren<Renderer>(true))
        {
            foreach (Material material in renderer.sharedMaterials)
            {
                ReApply(material);
            }
        }
        foreach (Graphic graphic in GetComponentsInChildren<Graphic>(true))
        {
            ReApply(graphic.material);
        }
    }

    private static void ReApply(Material material)
    {
        if (material != null && material.shader != null)
        {
            material.shader = Shader.Find(material.shader.name);
        }
    }
}
