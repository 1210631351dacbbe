/*
 * Provides a dialog whose CloseDialog hides it through UIAssistant using the name in DialogName.
 */
using UnityEngine;

public class CloudyClimbProgressResetDialog : DialogPanel
{
  public string DialogName = "CloudyClimbProgressResetDialog";
  public void CloseDialog()
  {
    UIAssistant.Instance.HideDialog(DialogName, false, true);
  }
}
