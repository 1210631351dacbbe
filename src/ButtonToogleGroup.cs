/*
 * Coordinates a set of toggle buttons: it numbers them by array position, listens on the shared
 * click message for its own GroupID, and raises OnToogleChanged with the old and new index. On
 * enable it turns on again whichever button is already on, or DefaultButton if none is. In that
 * case the callback fires only when the selection changes. Outside this default view, the group
 * itself never sets or clears isToogled on a button.
 */
using UnityEngine;
using SharedCore;
using System;

public class ButtonToogleGroup : MonoBehaviour
{
    public int GroupID;
    public ButtonToogleMapBase DefaultButton;
    public ButtonToogleMapBase[] Buttons;

    /// <summary>
    /// Receives the previous index and the new index; the previous index is 0 when no button was
    /// on.
    /// </summary>
    public Action<int, int> OnToogleChanged;

    protected void Awake()
    {
        Messenger.AddListener<int, int>(ButtonToogleEvents.OnButtonClicked, OnToogleButtonClicked);
        InitButtons();
    }

    protected void OnDestroy()
    {
        Messenger.RemoveListener<int, int>(ButtonToogleEvents.OnButtonClicked, OnToogleButtonClicked);
    }

    protected void OnEnable()
    {
        ShowDefaultView();
    }

    public virtual void InitButtons()
    {
        // A button's ToogleID is its index here, so reordering Buttons changes the ids that
        // handlers see.
        for (int i = 0; i < Buttons.Length; i++)
        {
            Buttons[i].Init();
            Buttons[i].SetButton(GroupID, i);
        }
    }

    public int CurrentToogleId()
    {
        for (int i = 0; i < Buttons.Length; i++)
        {
            if (Buttons[i].isToogled)
            {
                return i;
            }
        }

        // 0 also means that no button is on, so use IsAnySelected to tell that case apart from the
        // first button.
        return 0;
    }

    public ButtonToogle CurrentToogle()
    {
        for (int i = 0; i < Buttons.Length; i++)
        {
            if (Buttons[i].isToogled)
            {
                return Buttons[i];
            }
        }

        return null;
    }

    public bool IsAnySelected()
    {
        for (int i = 0; i < Buttons.Length; i++)
        {
            if (Buttons[i].isToogled)
            {
                return true;
            }
        }

        return false;
    }

    public virtual void ShowDefaultView()
    {
        ButtonToogle otherToogle = CurrentToogle();
        if (otherToogle)
        {
            EnableDefaultButton(otherToogle);
        }
        else
        {
            EnableDefaultButton(DefaultButton);
        }
    }

    protected virtual void EnableDefaultButton(ButtonToogle toogle)
    {
        if (toogle != null)
        {
            int oldButton = CurrentToogleId();
            bool wasToogled = toogle.isToogled;
            toogle.ToogleOnAsDefaultButton();
            if (!wasToogled && OnToogleChanged != null)
            {
                OnToogleChanged(oldButton, toogle.ToogleID);
            }
        }
    }

    public void OnToogleButtonClicked(int groupId, int buttonId)
    {
        int oldButton = CurrentToogleId();

        // Every group hears the same message, so this drops clicks from other groups and clicks on
        // the button that is already current.
        if (groupId != GroupID || oldButton == buttonId)
        {
            return;
        }

        if (OnToogleChanged != null)
        {
            OnToogleChanged(oldButton, buttonId);
        }
    }
}
