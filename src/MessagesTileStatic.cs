using UnityEngine;

/// <summary>
/// With IsRefreshEnabled off, both enable-time refreshes and cell refreshes are skipped, so content
/// stays as shown.
/// </summary>
public class MessagesTileStatic : MessagesTile
{
    /// <summary> True to enable updating the messages immediately after user clicks on messages button to show messages panel </summary>
    public bool IsRefreshEnabled;
    protected override void OnEnable()
    {
        if (!IsRefreshEnabled)
        {
            return;
        }
        base.OnEnable();
    }

    public override void RefreshCellView()
    {
        if (!IsRefreshEnabled)
        {
            return;
        }

        base.RefreshCellView();
    }
}
