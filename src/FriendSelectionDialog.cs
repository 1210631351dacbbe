using System;
using System.Collections.Generic;
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Selection lives on this shared object, so the full list, the filtered list and the tile all see
/// one flag.
/// </summary>
public class FriendSelectionData
{
    public FacebookAssistant.FacebookFriendData friend;
    public bool isSelected = false;
}

public class FriendSelectionDialog : MonoBehaviour, IEnhancedScrollerDelegate
{
    public EnhancedScroller scroll;
    public FriendSelectionTile prefab;
    public Toggle toggle;

    protected List<FriendSelectionData> _friendList;
    protected List<FriendSelectionData> _friendListFiltered;

    private float preferredHeight;

    /// <summary>
    /// Every friend starts selected and select-all starts on. The filtered list is a separate list
    /// over the same items.
    /// </summary>
    public void Refresh(List<FriendSelectionData> friendList)
    {
        scroll.Delegate = this;

        _friendList = friendList;
        _friendListFiltered = new List<FriendSelectionData>(_friendList);

        // All cells share the prefab's preferred height.
        preferredHeight = prefab.GetComponent<LayoutElement>().preferredHeight;

        foreach(var data in _friendList)
            data.isSelected = true;
        
        toggle.Set(true);
    }

    /// <summary>
    /// Only friends matching the current filter change; filtered-out friends keep their selection.
    /// </summary>
    public void OnSelectAll(bool isSelectedAll)
    {
        foreach (var friend in _friendListFiltered)
            friend.isSelected = isSelectedAll;

        scroll.RefreshActiveCellViews();
    }

    public void RefreshAllSelectedToggle()
    {
        // TrueForAll is true for an empty list, so the count check keeps select-all off when
        // nothing matches.
        toggle.Set(_friendListFiltered.Count > 0 && _friendListFiltered.TrueForAll(d => d.isSelected));
    }

    public void Filter(string filterText)
    {
        _friendListFiltered.Clear();

        // Null or empty text restores the whole list.
        if (string.IsNullOrEmpty(filterText))
        {
            _friendListFiltered.AddRange(_friendList);
        }
        else
        {
            foreach (var name in _friendList)
            {
                // Prefix match, case-insensitive: "ab" matches "Abe" but not "Cab". The original
                // order is kept.
                if (name.friend.Name.IndexOf(filterText, StringComparison.InvariantCultureIgnoreCase) == 0)
                    _friendListFiltered.Add(name);
            }
        }

        // Select-all is recomputed against the new filtered list.
        scroll.ReloadData();
        RefreshAllSelectedToggle();
    }

    #region EnhancedScroller implementation

    /// <summary>
    /// This tells the scroller the number of cells that should have room allocated. This should be the length of your data array.
    /// </summary>
    /// <param name="scroller">The scroller that is requesting the data size</param>
    /// <returns>The number of cells</returns>
    public int GetNumberOfCells(EnhancedScroller scroller)
    {
        return _friendListFiltered.Count;
    }

    /// <summary>
    /// This tells the scroller what the size of a given cell will be. Cells can be any size and do not have
    /// to be uniform. For vertical scrollers the cell size will be the height. For horizontal scrollers the
    /// size will be the width.
    /// </summary>
    /// <param name="scroller">The scroller requesting the cell size</param>
    /// <param name="dataIndex">The index of the data that the scroller is requesting</param>
    /// <returns>The size of the cell</returns>
    public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
    {
        return preferredHeight;
    }

    /// <summary>
    /// Gets the cell to be displayed. You can have numerous cell types, allowing variety in your list.
    /// Some examples of this would be headers, footers, gallery, etc.
    /// </summary>
    /// <param name="scroller">The scroller requesting the cell</param>
    /// <param name="dataIndex">The index of the data that the scroller is requesting</param>
    /// <param name="cellIndex">The index of the list. This will likely be different from the dataIndex if the scroller is looping</param>
    /// <returns>The cell for the scroller to use</returns>
    public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
    {
        // The tile gets the shared data item and this dialog, so its toggle writes back and
        // updates select-all.
        var cellView = (FriendSelectionTile)scroller.GetCellView(prefab, dataIndex.ToString());
        cellView.data = _friendListFiltered[dataIndex];
        cellView.parentDialog = this;
        cellView.RefreshCellView();
        return cellView;
    }
    #endregion
}
