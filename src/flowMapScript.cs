/*
 * Animates a flow-map shader by writing two looping timers and a blend weight to material floats
 * every frame, plus an optional wave time that keeps growing. The two timers run half a loop apart
 * and each wraps at timeLoop, while the blend weight rises and then falls over each loop. When
 * cloneMaterialToImage is set, the material is copied once and given to the image, or else to the
 * sprite renderer, so the writes go to the copy.
 */
using UnityEngine;
using UnityEngine.UI;
using SharedCore;

public class flowMapScript : MonoBehaviour
{
    [Tooltip( "target image for the cloned material" )]
    public Image img;

    [Tooltip( "target sprite renderer for the cloned material" )]
    public SpriteRenderer sprRend;

    [Tooltip( "Target Material to Control" )]
    public Material mat;
    [Tooltip( "check this if you want to use a cloned material (otherwise shared)" )]
    public bool cloneMaterialToImage = true;
    [Tooltip( "flow map loop time default=5" )]
    public float timeLoop = 5;

    [Tooltip( "make effect faster or slower with this" )]
    public float timeScale = 1;
    [Tooltip( " default= _time1" )]
    public string shaderParamTime1 = "_time1";

    [Tooltip( " default= _time2" )]
    public string shaderParamTime2 = "_time2";
    [Tooltip( " default= _lerp1" )]
    public string shaderLerpName1 = "_lerp1";
    [Tooltip( " default= _waveTime" )]
    public string shaderWaveTimeName = "_waveTime";
    [Tooltip( " set true if using wave/water version of shader " )]
    public bool sendWaveTime;
    [Tooltip( " speed up or slow waves with this multiplier" )]
    public float waveTimeMultiply = 1;

    /// <summary>
    /// Public copies of the values last computed in Update.
    /// </summary>
    public float   time1;
    public float   time2;
    public float   lerp1;
    public float   waveTime;

    private float timer1;
    private float timer2;

    void Start()
    {
        if( mat == null )
        {
            Log.Error( "ERROR ! flowMapScript() material is null" );
            return;
        }

        timer1 = 0;
        // Starting the second timer half a loop ahead keeps the two timers offset, because both
        // wrap at the same length.
        timer2 = timeLoop * .5f;

        lerp1 = 0;

        if( cloneMaterialToImage )
            cloneMaterial();
    }

    void Update()
    {
        if( mat == null )
            return;

        timer1 += Time.deltaTime;

        if( timer1 >= timeLoop )
            timer1 -= timeLoop;

        timer2 += Time.deltaTime;

        if( timer2 >= timeLoop )
            timer2 -= timeLoop;

        // Triangle wave: with timeLoop 5, timer1 at 1.25 gives 0.5, at 2.5 gives 1, and at 3.75
        // gives 1.5, which folds back to 0.5.
        lerp1 = Mathf.Clamp01( timer1 / timeLoop ) * 2;

        if( lerp1 >= 1 )
        {
            lerp1 = 2 - lerp1;
        }
        time1 = timer1;
        time2 = timer2;

        if( sendWaveTime )
        {
            // Wave time only grows and never wraps.
            waveTime += Time.deltaTime * waveTimeMultiply;
            SetShaderFloat( shaderWaveTimeName, waveTime );
        }

        SetShaderFloat( shaderParamTime1, ( timer1 * timeScale ) );
        SetShaderFloat( shaderParamTime2, ( timer2 * timeScale ) );
        // The shader receives the inverted weight, which is 1 at the start of each loop.
        SetShaderFloat( shaderLerpName1, ( 1 - lerp1 ) );

    }

    void DoPresets()
    {
        if( cloneMaterialToImage )
            cloneMaterial();
    }

    void cloneMaterial()
    {
        // The flag is cleared once a copy is made, so later calls keep the same copy; with neither
        // target set, the flag stays true and each later setter call tries again and logs an
        // error.
        if( cloneMaterialToImage && img != null )
        {
            cloneMaterialToImage = false;
            mat = new Material( mat );
            img.material = mat;
        }
        else
        if( cloneMaterialToImage && sprRend != null )
        {
            cloneMaterialToImage = false;
            mat = new Material( mat );
            sprRend.material = mat;
        }
        else 
            Log.Error( "setShaderProperty() img is null" );
    }

    /// <summary>
    /// Skips a null material and names that are empty or the literal "none"; any pending clone is
    /// made before the first write.
    /// </summary>
    public void SetShaderFloat( string name, float val )
    {
        if( mat == null )
            return;

        if( name == "none" )
            return;

        if( string.IsNullOrEmpty( name ) )
            return;

        if( cloneMaterialToImage )
            cloneMaterial();

        mat.SetFloat( name, val );
    }

    public void SetShaderColor( string name, Color col )
    {
        if( mat == null )
            return;

        if( name == "none" )
            return;

        if( string.IsNullOrEmpty( name ) )
            return;

        if( cloneMaterialToImage )
            cloneMaterial();

        mat.SetColor( name, col );
    }
}
