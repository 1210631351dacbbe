/*
 * Shows one delivery in a dialog. ShowScreen reads the delivery from its input array and pushes it
 * into every assigned modular UI component, and CloseDialog hides the dialog and runs a pending
 * close callback at most once.
 */
using UnityEngine;

public class DeliveryInfoDialog : SkinnableDialogParams {

    public const string DialogName = "DeliveryInfoDialog";

    System.Action _onClosed;

    BookkeeperDeliveryHelper.DeliveryInfo _delivery;

    public ModularUIComponent[] UIComponents;

    /// <summary>
    /// Hides the dialog first, then invokes the callback and clears it, so a second close call does
    /// not run it again.
    /// </summary>
    public void CloseDialog() {
        UIAssistant.Instance.HideDialog(UIAssistantScreens.DripInfoDialog, false, true);
        if (null != _onClosed) {
            _onClosed();
            _onClosed = null;
        }
    }

    /// <summary>
    /// Expects input[0] to be the delivery and input[1] the close action. A one-element array
    /// throws on input[1]; the exception is logged and the method returns before UpdateView.
    /// </summary>
    public override void ShowScreen(params object[] input) {
        if (input != null) {
            if (input.Length > 0 && input[0] != null) {
                try {
                    _delivery = input[0] as BookkeeperDeliveryHelper.DeliveryInfo;
                    ScreenOnClosed = input[1] as System.Action;
                } catch (System.Exception e) {
                    Debug.LogException(e);
                    return;
                }
            }
            if (_delivery == null) {
                Debug.LogError("MapChallengeAnnoucementPopup Can't get data to show the view for NULL event. Show the default view");
                return;
            }
        } else {
            Debug.LogError("MapChallengeAnnoucementPopup Can't get data to show the view for NULL event. Show the default view");
        }

        UpdateView();
    }

    protected virtual void UpdateView() {
        UpdateCustomUI();
    }

    /// <summary>
    /// Null slots in UIComponents are skipped, and every other component receives the same delivery
    /// object.
    /// </summary>
    void UpdateCustomUI() {
        for (int i = 0; i < UIComponents.Length; i++) {
            if (UIComponents[i] != null) {
                UIComponents[i].Set(_delivery);
            }
        }
    }
}
