/*
 * Passes a click on to TargetButton through OnClickInvoke; with no button assigned the call does
 * nothing.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SharedCore
{
    public class InvokeTargetButtonClick : MonoBehaviour
    {
        public Button TargetButton;
        
        public void OnClick()
        {
            if (TargetButton)
            {
                TargetButton.OnClickInvoke();
            }
        }
    }
}
