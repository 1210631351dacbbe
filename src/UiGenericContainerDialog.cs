/*
 * Generic dialog that hosts a prefab given at show time as its child, passing on the remaining
 * arguments to that content. The content's SkinnableDialogParams receives them and sets its close
 * callback, which this dialog then copies as its own.
 */
using UnityEngine;
using Facebook.Unity;
using Sirenix.OdinInspector;
using SharedCore;
using UnityEngine.UI;
using TMPro;
using I2.Loc;

public class UiGenericContainerDialog : DialogPanel
{
    [SerializeField]
    private bool preDisableInjectedPrefab = true;

    /// <summary>
    /// Holds the prefab asset passed in, not the instance made from it.
    /// </summary>
    private GameObject uiPrefab;
    private GameObject myPopupContent;
    private SkinnableDialogParams screenParams;

    public override void ShowScreen(params object[] input)
    {
        if (input != null && input.Length > 0)
        {
            uiPrefab = input[0] as GameObject;

            SetupUI(uiPrefab);

            if (screenParams != null)
            {
                // Everything after the prefab goes to the content; with only the prefab, an empty
                // array is passed.
                var restParams = input.Length > 1 ? input.RangeSubset(1, input.Length - 1) : new object[] { };

                screenParams.ShowScreen(restParams);
                // Read after ShowScreen because the content sets ScreenOnClosed there.
                onClosed = screenParams.ScreenOnClosed;
            }
        }
    }

    public GameObject GetMyPopupInjectable()
    {
        return uiPrefab;
    }

    public void SetupUI(GameObject uiPrefab)
    {
        // Content is built once, so a later ShowScreen with another prefab keeps the first
        // content.
        if (myPopupContent != null)
        {
            return;
        }

        myPopupContent = gameObject.InstantiateChild(uiPrefab, preDisableInjectedPrefab);

        // The search includes inactive children, as the content may be made disabled.
        screenParams = myPopupContent.GetComponentInChildren<SkinnableDialogParams>(true);
        if (screenParams == null)
        {
            Log.Error("Missing SkinnableDialogParams(SetupUI) from skinnable " + name);
            return;
        }
    }
}
