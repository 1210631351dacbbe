/*
 * Swaps a chip effect's material for one of nine inspector materials, chosen by the parent chip's
 * id when that chip is colored. Exactly one target is changed. The sprite renderer takes priority,
 * then the particle system's renderer, then the trail renderer. For sprites, the sprite can also
 * be rebuilt from the new material's main texture.
 */
using UnityEngine;

public class ChipFXmaterialSwapper : MonoBehaviour {


    [Tooltip(" Drag object with SpriteRenderer here, its material will be replaced by the one specified below, by chip color type)")]
    public SpriteRenderer mySpriteRenderer;
    public bool alsoSwapSpriteTexture;
    [Tooltip(" Drag object with ParticleSystem here, its material will be replaced by the one specified below, by chip color type)")]
    public ParticleSystem myParticleSystem;
    [Tooltip(" Drag object with TrailRenderer here, its material will be replaced by the one specified below, by chip color type)")]
    public TrailRenderer myTrailRenderer;

    [Tooltip(" materials to swap. Note:- for sprites, this won't swap the texture, unless 'alsoSwapSpriteTexture' flag is set")]
    public Material Green;
    public Material Orange;
    public Material White;
    public Material Blue;
    public Material Yellow;
    public Material Red;
    public Material Purple;
    public Material Pink;
    public Material Barrel;

    Material[] mats;

    void Start()
    {

        // The array order sets the id mapping, so id 5 gives Red and id 8 gives Barrel.
        mats = new Material[9];
        mats[0] = Green;
        mats[1] = Orange;
        mats[2] = White;
        mats[3] = Blue;
        mats[4] = Yellow;
        mats[5] = Red;
        mats[6] = Purple;
        mats[7] = Pink;
        mats[8] = Barrel;

        Chip myParentChip = this.gameObject.GetComponentInParent<Chip>();

        if (myParentChip != null)
        {
            if (myParentChip.IsColored())
            {
                int myColorIndex = myParentChip.id;

                // Ids outside the Chip.colors range leave the target unchanged.
                if (myColorIndex < 0 || myColorIndex >= Chip.colors.Length)
                {
                    return;
                }
                  
                Material mat = mats[myColorIndex];


                // Only the first assigned target in this order is swapped; any others keep their
                // material.
                if (mySpriteRenderer)
                {
                    swapSpriteMaterial(mat);
                }
                else if (myParticleSystem)
                {
                    swapParticleSystemMaterial(mat);
                }
                else if (myTrailRenderer)
                {
                    swapTrailMaterial(mat);
                }
                else
                {
                    Log.Warning("ChipFXcolorSwapper has no ref assigned for material swap. assign just one please. " + gameObject.transform.name);
                    return;
                    
                }
            }
        }
    }

    void tryFindMissingRefs()
    {
        if (!mySpriteRenderer)
        {
            mySpriteRenderer = GetComponent<SpriteRenderer>();
        }
        if (!myParticleSystem)
        {
            myParticleSystem = GetComponent<ParticleSystem>();
        }
        if (!myTrailRenderer)
        {
            myTrailRenderer = GetComponent<TrailRenderer>();
        }
    }

    void Reset()
    {
    }

    void swapSpriteMaterial(Material mat)
    {
        // Assigning .material changes only this renderer, not others sharing its previous
        // material.
        mySpriteRenderer.material = mat;
        if (alsoSwapSpriteTexture)
        {
            //rect auto generated from texture size
            Rect rect = new Rect(0, 0, mat.mainTexture.width, mat.mainTexture.height);
            //vector2 for pivot scale 1-0 from topright to bottom left on texture
            Vector2 pivot = mySpriteRenderer.sprite.pivot;
            // The rect covers the whole texture. The old sprite's pixel pivot is divided by the
            // new texture size to get the 0 to 1 pivot that Sprite.Create expects, so a pivot of
            // (64, 64) on a 128×128 texture becomes (0.5, 0.5). The main texture must be a
            // Texture2D for the cast below.
            pivot.x /= mat.mainTexture.width;
            pivot.y /= mat.mainTexture.height;
            //get texture from material
            Texture2D tempTex = (Texture2D)mat.mainTexture;
            //create new spritre with texture
            mySpriteRenderer.sprite = Sprite.Create(tempTex, rect, pivot);
        }
    }

    void swapParticleSystemMaterial(Material mat)
    {
        Renderer myRenderer = myParticleSystem.GetComponent<Renderer>();

        if (myRenderer)
        {
            // If the particle system has no Renderer, nothing is swapped and nothing is logged.
            myRenderer.material = mat;
        }

    }

    void swapTrailMaterial(Material mat)
    {
        myTrailRenderer.material = mat;
    }
}
