/*
 * Shows a confirmation popup with icons of events the player would leave, and runs the right
 * callback when the player closes it. Icon data is queued in a static list shared by all
 * instances; OnEnable turns it into icons sorted by priority, then empties the list. ShowScreen
 * stores the continue and exit callbacks. The close button runs the exit callback once, or quits
 * the session when there is none.
 */
#region Header

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Security.Policy;
using SharedCore;
using UnityEngine;
using UnityEngine.UI;
using UE = UnityEngine;


#endregion

public class SCCAreYouSureDialog : SkinnableDialogParams
{
    #region Iocs 

    [SerializeField]
    private GameObject _areYouSureIconPrefab;

    [SerializeField]
    private Transform _areYouSureIconGridParent;

    [SerializeField]
    private RectTransform[] _layoutRectTransforms;

    #endregion

    /// <summary>
    /// Integer is the sort key for display order; CounterNumber is shown only when above zero.
    /// </summary>
    struct AreYouSureIconData
    {
        public Sprite Sprite;
        public int Integer;
        public int CounterNumber;
        public string EventNameLocKey;
    }
    /// <summary>
    /// Static, so it is shared by every instance and survives between openings until OnEnable
    /// consumes it.
    /// </summary>
    static List<AreYouSureIconData> _iconPriorityAssociations = new List<AreYouSureIconData>();
    private Action onExitButtonClicked;

    private Action onContinue;

    bool closeClickedOnce;

    protected void OnEnable()
    {
        closeClickedOnce = false;
        // Icons are only built when the prefab, the grid and queued data are all present.
        if (_areYouSureIconPrefab && _areYouSureIconGridParent && _iconPriorityAssociations != null && _iconPriorityAssociations.Any())
        {
            foreach (var iconData in _iconPriorityAssociations.OrderBy(ico => ico.Integer))
            {
                AreYouSureIconObject icon = Instantiate(_areYouSureIconPrefab, _areYouSureIconGridParent).GetComponent<AreYouSureIconObject>();
                icon.SetAreYouSureIconProperties(iconData.Sprite, iconData.EventNameLocKey, iconData.CounterNumber > 0 ? iconData.CounterNumber.ToString() : null);
            }
            // Cleared so the same entries are not spawned again the next time the popup opens.
            _iconPriorityAssociations.Clear();
            StartCoroutine(SetDirty());
        }
    }

    /// <summary>
    /// Waits one frame so the new icons exist before their layouts are marked for rebuild.
    /// </summary>
    private IEnumerator SetDirty()
    {
        yield return null;
        for (int i = 0; i < _layoutRectTransforms.Length; i++)
        {
            LayoutRebuilder.MarkLayoutForRebuild(_layoutRectTransforms[i]);
        }
    }

    public override void ShowScreen(params object[] input)
    {
        // Needs at least two entries: input[0] is the exit callback and input[1] the continue
        // callback; a null exit falls back to continue.
        if (input != null && input.Length > 1)
        {
            onContinue = input[1] as Action;

            if (input[0] == null)
            {
                onExitButtonClicked = onContinue;
            }
            else
            {
                onExitButtonClicked = input[0] as Action;
            }
        }
    }

    public void OnPlayOnClick()
    {
        UIAssistant.Instance.ShowPreviousDialog();
    }

    public void OnCloseClick()
    {       
        // Reset only in OnEnable, so closing works once per opening.
        if (closeClickedOnce)
        {
            return;
        }

        if (onExitButtonClicked != null && !closeClickedOnce)
        {
            onExitButtonClicked();
            onExitButtonClicked = null;
            closeClickedOnce = true;
        }
        else
        {
            // With no callback the popup cannot return anywhere, so the session is quit.
            Log.Warning("Trying to close Are you sure popup, but callback is null. Make sure you pass the not null call back when show this screen.");
            SessionAssistant.main.Quit(true);
        }
    }
}
