/*
 * A toggle button that reports clicks through the Messenger as a group id and a button index. It
 * has virtual hooks for subclasses and a flag that tracks whether it is on.
 */
using SharedCore;
using UnityEngine;

public static class ButtonToogleEvents
{
    public static string OnButtonClicked = "ButtonToogleEvents.OnButtonClicked";
}

public class ButtonToogle : MonoBehaviour
{
    /// <summary>
    /// Set by SetButton, which ButtonToogleGroup calls with its GroupID and the button's index in
    /// its array.
    /// </summary>
    protected int _groupId;
    public int ToogleID { get; protected set; }

    public bool isToogled { get; private set; }



        protected virtual void Awake()
    {
        // Clicks are wired only when a FrameGatedButton sits on the same object; without one,
        // OnClick must be called some other way.
        var button = GetComponent<FrameGatedButton>();
        if (button != null)
        {
            button.onClick.AddListener(OnClick);
        }
    }

    protected virtual void OnDestroy()
    {
    }

    protected virtual void OnEnable()
    {
    }

    protected virtual void OnDisable()
    {
    }

    public virtual void Init()
    {
    }

    public void SetButton(int groupId, int buttonId)
    {
        _groupId = groupId;
        ToogleID = buttonId;
    }

    public virtual void OnClick()
    {
        Messenger.Broadcast(ButtonToogleEvents.OnButtonClicked, _groupId, ToogleID);
        ChangeState();
    }

    protected virtual void ChangeState()
    {
    }

    public virtual void ToogleOnAsDefaultButton()
    {
        ToogleOn();
    }

    public virtual void ToogleOn()
    {
        isToogled = true;
      
    }

    public virtual void ToogleOff()
    {
        isToogled = false;
    }
}
