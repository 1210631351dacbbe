/*
 * Tints a chip's visual effect to match the chip it belongs to. At start it finds the Chip on this
 * object or a parent, and only if that chip is colored does it use the chip's id to pick a color.
 * The color comes from Chip.colors or from the nine inspector colors. It is applied to every
 * assigned target among a sprite renderer, a particle system and a trail renderer. When none is
 * assigned, it first searches this object for them. Tinting shared materials changes every object
 * that uses them.
 */
using UnityEngine;

public class ChipFXcolorSwapper : MonoBehaviour {


    [Tooltip(" Drag object with SpriteRender here if you want to do color swap on that (material must have color paramater)")]
    public SpriteRenderer mySpriteRenderer;
    [Tooltip(" Set true to tint sprite color, otherwise tints material color (better)")]
    public bool tintSpriteElseMaterial = false;
    [Tooltip(" Drag object with ParticleSystem here if you want to do color swap on that (material must have color paramater)")]
    public ParticleSystem myParticleSystem;
    [Tooltip(" Drag object with TrailRenderer here if you want to do color swap on that (material must have color paramater)")]
    public TrailRenderer myTrailRenderer;
    [Tooltip(" multiplier, to alter color brightness at end of trail.")]
    public float trailEndBrightnessMultiply;
    [Tooltip(" multiplier, to set color alpha at end of trail.")]
    public float trailEndAlpha;

    
    /// <summary>
    /// Filled only when useColorFromChip is false; the chip id indexes it directly.
    /// </summary>
    Color[] colors;
    [Tooltip(" If true, uses Color taken from parent chip, otherwise uses custom color defined below")]
    public bool useColorFromChip = true;
    [Tooltip(" if True, changes shared material color (affects all objects using same shared material) better performance. Otherwise clones another material and tints that.")]
    public bool useSharedMaterialColor = true;
    [Tooltip(" Custom tint colors, per chip color type.")]
    public Color Green = new Color(0, 1, 0);
    public Color Orange = new Color(1, 0.65f, 0);
    public Color White = new Color(1, 1, 1);
    public Color Blue = new Color(0, 0.35f, 1);
    public Color Yellow = new Color(1, 1, 0);
    public Color Red = new Color(1, 0, 0);
    public Color Purple = new Color(0.5f, 0, 1);
    public Color Pink = new Color(1, 0.75f, 0.75f);
    public Color Barrel = new Color(0.7f, 0.5f, 0.3f);


    void Start()
    {

        if (!useColorFromChip)
        {
            // Entry order must follow chip id order, since the id is the index, so id 3 picks Blue
            // and id 8 picks Barrel.
            colors = new Color[9];
            colors[0] = Green;
            colors[1] = Orange;
            colors[2] = White;
            colors[3] = Blue;
            colors[4] = Yellow;
            colors[5] = Red;
            colors[6] = Purple;
            colors[7] = Pink;
            colors[8] = Barrel;
        }

        Chip myParentChip = this.gameObject.GetComponentInParent<Chip>();

        if (myParentChip != null)
        {
            if (myParentChip.IsColored())
            {
                int myColorIndex =  myParentChip.id;

                // Ids outside Chip.colors leave every target untouched, with no warning logged.
                if (myColorIndex < 0 || myColorIndex >= Chip.colors.Length)
                {
                    return;
                }
                    
                Color col = Color.magenta;
                if (useColorFromChip)
                {
                    col = Chip.colors[myColorIndex];
                }
                else
                {
                    col = colors[myColorIndex];
                }
                bool didTint = false;

                // The search runs only when all three references are empty, and looks on this
                // GameObject alone, not on children.
                if (!mySpriteRenderer && !myParticleSystem && !myTrailRenderer)
                {
                    Log.Warning("ChipFXcolorSwapper has no refs assigned to swap color on object " + gameObject.transform.name + " auto finding...");
                    tryFindMissingRefs();
                }

                // The targets are not exclusive: each one assigned gets the same color, and
                // didTint records whether any did.
                if (mySpriteRenderer)
                {
                    if (tintSpriteElseMaterial)
                    {
                        tintSprite(col);
                        
                    }
                    else
                    {
                        tintSpriteMaterial(col);
                    }
                    didTint = true;
                }
                if (myParticleSystem)
                {
                    tintParticleSystemeMaterial(col);
                    didTint = true;
                }
                if (myTrailRenderer)
                {
                    tintTrail(col);
                    didTint = true;
                }

                if (!didTint)
                {
                    Log.Warning("ChipFXcolorSwapper had no object assigned. no colors swapped " + gameObject.transform.name);
                }
            }
        }
    }

    /// <summary>
    /// Fills only the references that are still empty, taking components from this same GameObject.
    /// </summary>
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

    /// <summary>
    /// Unity calls Reset in the editor when the component is added or reset, so the references
    /// start prefilled.
    /// </summary>
    void Reset()
    {
        tryFindMissingRefs();
    }

    void tintSprite(Color col)
    {
        mySpriteRenderer.color = col;
    }
    void tintSpriteMaterial(Color col)
    {
        //renderer attached
        if (!(mySpriteRenderer.sharedMaterial).name.Contains("Default"))
        {
            // Materials whose name contains "Default" fall through to a sprite color tint instead.
            // The shared path changes the asset for all its users, while .material gives this
            // renderer its own copy.
            if (useSharedMaterialColor)
            {
                mySpriteRenderer.sharedMaterial.color = col;
            }
            else
            {
                mySpriteRenderer.material.color = col;
            }

        }
        else
        {
            tintSprite(col);
        }
    }

    void tintParticleSystemeMaterial(Color col)
    {
        Renderer myRenderer = myParticleSystem.GetComponent<Renderer>();

        if (myRenderer)
        {
            // main is a module handle whose setters write straight into the particle system, so
            // assigning startColor through the local takes effect. It is set only when a Renderer
            // is found.
            var psMain = myParticleSystem.main;
            psMain.startColor = col;

            if (useSharedMaterialColor)
            {
                // Both the main color and "_TintColor" are set, so the tint lands whichever of the
                // two the shader reads. Shared materials with "Default" in the name are skipped
                // here.
                for (int i = 0; i < myRenderer.sharedMaterials.Length; i++)
                {
                    if (!(myRenderer.sharedMaterials[i]).name.Contains("Default"))
                    {
                        myRenderer.sharedMaterials[i].color = col;
                        myRenderer.sharedMaterials[i].SetColor("_TintColor", col);
                    }
                }
            }
            else
            {
                // This branch tints every per-renderer material copy, with no name check.
                for (int i = 0; i < myRenderer.materials.Length; i++)
                {
                    {
                        myRenderer.materials[i].color = col;
                        myRenderer.materials[i].SetColor("_TintColor", col);
                    }
                }
            }
        }

    }
    void tintTrail(Color col)
    {
        myTrailRenderer.startColor = col;

        // Multiplying scales all four channels, then alpha is replaced. For example, orange (1,
        // 0.65, 0) with multiplier 0.5 and end alpha 0.2 ends as (0.5, 0.325, 0, 0.2). Both fields
        // default to 0, which gives a transparent black end.
        Color endCol = col * trailEndBrightnessMultiply;
        endCol.a = trailEndAlpha;
        myTrailRenderer.endColor = endCol;
    }
}
