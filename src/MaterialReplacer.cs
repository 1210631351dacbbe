/*
 * Changes the shader on each material of one skinned renderer whose name contains a chosen
 * material's name, and leaves the other materials as they are.
 */
using UnityEngine;

public class MaterialReplacer : MonoBehaviour
{
    public SkinnedMeshRenderer skinnedRendererToSearch;

    public Material SearchForMaterial;

    public Shader replacementShader;

    public void ReplaceMaterials()
    {
        if (skinnedRendererToSearch != null)
        {
            if (skinnedRendererToSearch.materials.Length > 0)
            {
                if (replacementShader != null)
                {
                    if (SearchForMaterial != null)
                    {
                        // Renderer.materials returns per-renderer copies whose names gain an
                        // (Instance) suffix, so names are matched with Contains, and the edited
                        // array has to be assigned back for the change to apply.
                        var mats = skinnedRendererToSearch.materials;

                        for (int i = 0; i < mats.Length; i++)
                        {
                            if (mats[i].name.Contains(SearchForMaterial.name))
                            {
                                var newMat = new Material(mats[i]);

                                newMat.shader = replacementShader;

                                mats[i] = newMat;
                            }
                        }

                        skinnedRendererToSearch.materials = mats;
                    }
                }
            }
        }
    }
}
