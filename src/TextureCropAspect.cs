using System.Collections;
using SyleRex.TG.Core;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Crops the backdrop sprite once its texture is loaded, so it fits the screen aspect.
/// </summary>
public class TextureCropAspect : MonoBehaviour
{
    public Image img;

    [Tooltip("if Enabled, will crop texture to match device aspect (X OR Y crop), Disabled, will only crop to 3:4")]
    public bool cropToDeviceAspect = true;

	/// <summary>
	/// Width over height: 0.75 is 3:4 and 0.5625 is 9:16.
	/// </summary>
	public float cropIfTexAspectTallerThan = 0.75f;
	public float cropIfScreenAspectWiderThan = 0.5625f;
    
    private void OnEnable()
    {
        StartCoroutine(CheckAspectCrop());
    }

    private IEnumerator CheckAspectCrop(){
        if (!img) {
            yield break;
        }

        // ensure sprite is loaded
        while (img.sprite == null || img.sprite.texture == null) {
            yield return null;
        }

        Debug.LogFormat("<color=yellow> Crop Backdrop To Aspect </color>{0}", img.name);
        MeasureController.MeasureStart("Crop Backdrop To Aspect");

        // get texture and compare its (aspect?) ratio
        var tex = img.sprite.texture;
		float texAspect = (float)tex.width / (float)tex.height;
		float deviceAspect = (float)Screen.width / (float)Screen.height;

		var doCrop = false;
		float newHi = tex.height;
		float newWid = tex.width;
 
        // e.g. screen 1080x1620 (0.667) is wider than 0.5625. Texture 1024x2048 (0.5) is narrower,
        // so height becomes 1024 / 0.667 = 1536 and width stays 1024.
        if (cropToDeviceAspect) {
            // idea: if device aspect is wider than tex (ie: tex more 'square'),
            //		 then crop the tex to max device size instead (ie: cropping texture in non-content area)
            if (deviceAspect > cropIfScreenAspectWiderThan){
                doCrop = true;

                // crop one texture axis to match other
                if (texAspect < deviceAspect) {
                    // crop Height, but take away all the tex Width, so crop Hi is Width / newDeviceAspect (width bigger)
                    newHi = tex.width / deviceAspect;
                } else {
                    // crop Width, but match Hi, so crop Width is Height x newDeviceAspect (height bigger)
                    newWid = tex.height * deviceAspect;
                }
            }
        } else {
			// e.g. texture 1000x2000 (0.5) is taller than 3:4, so height becomes 1000 / 0.75 =
			// 1333.
			if(texAspect < cropIfTexAspectTallerThan && deviceAspect > cropIfScreenAspectWiderThan) {
				doCrop = true;
				newHi = tex.width / cropIfTexAspectTallerThan;
			}
		}

        // does texture need crop to better fit device aspect?
		if (doCrop) {
			// Sizes are truncated to int. yCropBottom keeps the bottom rows, so the top is cut.
			var cropTex = TextureTools.ResampleAndCrop(tex, (int)newWid, (int)newHi, false, true);
			if (cropTex) {
				// create new sprite from modified texture
				var newSprite = Sprite.Create(cropTex, new Rect(0.0f, 0.0f, (int)newWid, (int)newHi),
					new Vector2(0.5f, 0.5f), 100.0f);
				// assign crop bg sprite
				img.sprite = newSprite;
				Debug.LogFormat("<color=yellow> Cropped OK </color> new size={0},{1}", newWid, newHi);
			}
		} else {
			Debug.LogFormat("<color=yellow> Not Cropping </color> Tex aspect={0}  screenAspect= {1}", texAspect, MultiResolutionManager.main.aspectRatio);
		}
        MeasureController.MeasureEnd("Crop Backdrop To Aspect");
    }
}
