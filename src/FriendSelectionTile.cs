/*
 * Scroller cell for one friend row. RefreshCellView copies the shared FriendSelectionData into the
 * name, avatar and toggle. OnSelect writes the toggle state back into that data and asks the
 * parent dialog to recompute its select-all toggle.
 */
using EnhancedUI.EnhancedScroller;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class FriendSelectionTile : EnhancedScrollerCellView
{
    public FriendSelectionData data;
    public TextMeshProUGUI nameText;
    public PlayerAvatar avatar;
    public Toggle toggle;
    public FriendSelectionDialog parentDialog;

    public override void RefreshCellView()
    {
        nameText.text = data.friend.Name;
        avatar.uid = data.friend.FacebookId;
        avatar.Refresh();
        toggle.Set(data.isSelected);
    }

    public void OnSelect(bool selected)
    {
        data.isSelected = selected;
        parentDialog.RefreshAllSelectedToggle();
    }
}
