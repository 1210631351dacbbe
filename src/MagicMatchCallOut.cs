/*
 * Floating score label: shows a value as "+N" on its TextMeshPro text and destroys its own
 * GameObject when KillObject is called.
 */
using UnityEngine;
using TMPro;


public class MagicMatchCallOut : MonoBehaviour
{
    public TextMeshPro numberText;
    private int numberValue;


    public void SetNumberValue(int val)
    {
        if (numberText != null)
        {
            numberValue       = val;
            numberText.text   = "+" + val.ToString();
            numberText.SetAllDirty();
        }
    }



    public void KillObject()
    {
        Destroy(this.gameObject);
    }
}
