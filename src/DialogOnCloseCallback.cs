using System;

/// <summary>
/// Simple dialog that performs some action on close
/// </summary>
public class DialogOnCloseCallback : DialogPanel
{
    private Action onClose;
    
    public override void ShowScreen(params object[] input)
    {
        base.ShowScreen(input);
        
        if (input.Length > 0)
        {
            // A first argument that is not an Action leaves onClose null, which overwrites any
            // earlier callback.
            onClose = input[0] as Action;
        }
    }

    public override void Close()
    {
        // The callback runs after the base close, on every Close call. The base's copy of it is
        // dropped, so that the panel's deactivation does not run it a second time.
        base.Close();
        onClosed = null;
        
        if (onClose != null)
        {
            onClose();
        }
    }
}
