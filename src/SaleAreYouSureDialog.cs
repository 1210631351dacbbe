/*
 * Confirmation popup for leaving a sale. Its static IsOpen and ActionOK fields let other code
 * check whether it is showing and which button closed it. OnEnable resets ActionOK to false; the
 * OK button sets it to true and the exit button leaves it false, and both then hide the dialog by
 * name. ShowScreen fills up to five texts from positional inputs.
 */
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SaleAreYouSureDialog : DialogPanel 
{
    public static bool IsOpen = false;

    public TextMeshProUGUI title_Field;
    public TextMeshProUGUI title_Desc1;
    public TextMeshProUGUI title_Desc2;
    public TextMeshProUGUI title_ButtonQuit;
    public TextMeshProUGUI title_ButtonStay;

    /// <summary>
    /// Stays false until OK is clicked during the current opening.
    /// </summary>
    public static bool ActionOK;

    protected override void OnEnable()
    {
        base.OnEnable();
        IsOpen = true;
        ActionOK = false;
    }

    protected override void OnDisable()
    {
        IsOpen = false;
        base.OnDisable();
    }

    public override void ShowScreen(params object[] input)
    {
        string _title;
        if ( input != null )
        {
            // Positions are fixed: 0 is the title, 1 the first description, 2 the second
            // description, 3 the quit button and 4 the stay button. Missing positions and
            // unassigned fields keep their current text.
            if (title_Field != null && input.Length > 0)
            {
                _title = input[0] as string;
                _title = LocalizationManager.GetTermTranslation(_title);
                // The title changes only when a translation exists. The later fields instead fall
                // back to the raw input string and show it as literal text.
                if (!string.IsNullOrEmpty(_title))
                {
                    title_Field.text = _title;
                }
            }
            if (title_Desc1 != null && input.Length > 1)
            {
                _title = input[1] as string;
                _title = LocalizationManager.GetTermTranslation(_title);
                if ( !string.IsNullOrEmpty(_title ))
                {
                    title_Desc1.text = _title;
                }
                else
                {
                    title_Desc1.text = input[1] as string;
                }
            }
            if (title_Desc2 != null && input.Length > 2)
            {
                _title = input[2] as string;
                _title = LocalizationManager.GetTermTranslation(_title);
                if (!string.IsNullOrEmpty(_title))
                {
                    title_Desc2.text = _title;
                }
                else
                {
                    title_Desc2.text = input[2] as string;
                }
            }
            if (title_ButtonQuit != null && input.Length > 3)
            {
                _title = input[3] as string;
                _title = LocalizationManager.GetTermTranslation(_title);
                if (!string.IsNullOrEmpty(_title))
                {
                    title_ButtonQuit.text = _title;
                }
                else
                {
                    title_ButtonQuit.text = input[3] as string;
                }
            }
            if (title_ButtonStay != null && input.Length > 4 )
            {
                _title = input[4] as string;
                _title = LocalizationManager.GetTermTranslation(_title);
                if (!string.IsNullOrEmpty(_title))
                {
                    title_ButtonStay.text = _title;
                }
                else
                {
                    title_ButtonStay.text = input[4] as string;
                }
            }
        }
     }

    public void OnOKButtonClick()
    {
        Log.Message( "SaleAreYouSureDialog OnOKButtonClick()" );
        // Set before hiding, so code that reacts to the close sees the confirmed choice.
        ActionOK = true;
        UIAssistant.Instance.HideDialog("SaleAreYouSure");
    }

    public void OnExitButtonClick( )
    {
        Log.Message( "SaleAreYouSureDialog OnExitButtonClick()" );
        ActionOK = false;
        UIAssistant.Instance.HideDialog("SaleAreYouSure");
    }

}
