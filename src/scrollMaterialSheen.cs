using UnityEngine;

/// <summary>
/// Moves the sheen of a material (the gold book of the Tales hub) across it: the shader's
/// sheen position runs from 0 to 1 every period seconds.
/// </summary>
public class scrollMaterialSheen : MonoBehaviour
{
    public Material mat;

    public string sheenProperty = "_SheenPosition";

    public float period = 2f;

    private void Update()
    {
        if (mat != null)
        {
            mat.SetFloat(sheenProperty, Mathf.Repeat(Time.time / period, 1f));
        }
    }
}
