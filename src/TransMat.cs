/*
 * Singleton that survives scene loads and, in Awake, sets up a shared slot material: it enables
 * shader keywords, sets _BackScale and assigns the back texture when one is given.
 */
using UnityEngine;

public class TransMat : MonoSingleton<TransMat>
{

    public Material SlotMaterial = null;
    public Texture2D someSmallTexture = null;

    protected override void Awake()
    {
        base.Awake();
        DontDestroyOnLoad(gameObject);
        if (SlotMaterial != null)
        {



            if (someSmallTexture != null)
            {
                MonoSingleton<TransMat>.Instance.SlotMaterial.SetTexture("_BackTex", someSmallTexture);
            }


            SlotMaterial.EnableKeyword("_BackTex");
            SlotMaterial.EnableKeyword("_BackScale");
            SlotMaterial.EnableKeyword("_AspectK");

            SlotMaterial.EnableKeyword("_Blend");

            float scale = 5.67f;
            // _BackScale receives twice the local value, 11.34.
            MonoSingleton<TransMat>.Instance.SlotMaterial.SetFloat("_BackScale", scale * 2);

            if (someSmallTexture != null)
            {
                MonoSingleton<TransMat>.Instance.SlotMaterial.SetTexture("_BackTex", someSmallTexture);
            }
        }
    }
}
