/*
 * On start, replaces each listed material's main texture with one decoded from a PNG or JPG
 * TextAsset in Resources. It handles one material per frame and reports progress in
 * PercentComplete. The original textures are recorded first and put back in OnDestroy.
 */
using System.Collections;
using UnityEngine;
using System.Diagnostics;
using SharedCore;

public class PngMaterialReplacer:MonoBehaviour
{
    public Material[] MatsToUpdate;
    public float PercentComplete;

    private Material[] matsToRevert;
    private Texture2D[] toRevert;

    private IEnumerator Start()
    {
        PercentComplete = 0;
        // Survives scene loads, so the textures stay replaced until this object is destroyed and
        // OnDestroy puts the originals back.
        DontDestroyOnLoad(gameObject);
        yield return null;
        int count = MatsToUpdate.Length;
        Texture2D[] bufs = new Texture2D[count];
        for (int x = 0; x < count; x++)
        {
            bufs[x] = new Texture2D(1, 1);
            bufs[x].name = "PngMaterialReplacer";
        }

        matsToRevert = new Material[count];
        toRevert = new Texture2D[count];

        for (int x = 0; x < count; x++)
        {
            Material mat = MatsToUpdate[x];
            // The current texture's name is used as the Resources path, with a .png or .jpg suffix
            // added.
            string path = mat.mainTexture.name;

            matsToRevert[x] = mat;
            toRevert[x] = mat.mainTexture as Texture2D;

            TextAsset txt = null;
            try
            {
                txt = Resources.Load<TextAsset>(path + ".png");
                // Resources.Load returns null for a missing asset, so ToString throws and the
                // catch tries the .jpg name.
                txt.ToString();
            }
            catch
            {
                try
                {
                    txt = Resources.Load<TextAsset>(path + ".jpg");
                }
                catch
                {
                    UnityEngine.Debug.LogError("Couldn't find texture " + path);
                }
            }

            if (txt == null)
            {
                continue;
            }

            byte[] bytes = txt.bytes;

            bufs[x].LoadImage(bytes);
            bufs[x].name = mat.mainTexture.name;
            bufs[x].wrapMode = mat.mainTexture.wrapMode;
            bufs[x].filterMode = mat.mainTexture.filterMode;
 
        mat.mainTexture = bufs[x];

            // Progress after material x; for example, with four materials, finishing the second
            // gives 0.5.
            PercentComplete = (float)(x + 1) / (float)MatsToUpdate.Length;
            Log.Message((int)(PercentComplete*100)+"% mat=" + mat.mainTexture.name+", path="+path+", b="+(bytes == null? "nul":bytes.Length+"")+", tex.w="+bufs[x].width);
            yield return null;

        }
    }

    private void OnDestroy()
    {
        for (int x = 0; x < toRevert.Length; x++)
        {
            matsToRevert[x].mainTexture = toRevert[x];
        }
    }
}
