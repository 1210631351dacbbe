/*
 * Drives a fill shader on a UI Image by writing a clamped, scaled value to its material's _Fill
 * property.
 */
using UnityEngine;

using UnityEngine.UI;

public class FastSlider : MonoBehaviour
{

    public Material MySliderMaterial;
    public float scaleBarLength = 1;
    // Use this for initialization
    void Start()
    {
        // Without an assigned material, the Image's material is copied and the copy put back on
        // the Image, so changing _Fill affects only this slider.
        if (MySliderMaterial == null)
        {
            var img = GetComponent<Image>();
            if (img != null && img.material != null)
            {
                MySliderMaterial = new Material(img.material);
                if (MySliderMaterial != null)
                    img.material = MySliderMaterial;
            }
        }
    }

    public void UpdateSliderPercent(float fill)
    {
        // Takes a percentage, so 50 becomes 0.5.
        UpdateSliderValue(fill * 0.01f);
    }

    public void UpdateSliderValue(float fill)
    {
        if (MySliderMaterial == null)
            return;

        // Clamping happens before scaling, so a fill of 1.5 with scaleBarLength 0.8 gives 1 * 0.8
        // = 0.8.
        fill = Mathf.Clamp01(fill);
        fill *= scaleBarLength;
        MySliderMaterial.SetFloat("_Fill", fill);
    }
}
