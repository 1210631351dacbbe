/*
 * Shows the region list as a recycling scroll. The dialog passes in the ordered region list
 * through Init. Start then subscribes the item filler and starts the data at the current region,
 * and the base class calls back to fill or recycle a fixed set of views as the content moves. Each
 * filled item gets a state chosen by comparing its Id with the current region Id, with -1 and -2
 * kept for the two special entries. The start index is trimmed so the views never run past the
 * end, and a start near the end also jumps the content to the bottom.
 */
using JetBrains.Annotations;
using I2.Loc;
using Newtonsoft.Json.Utilities;
using SyleRex.TG.Example;
using SyleRex.TG.Leaderboards;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class RegionListInfiniteScroll : InfiniteScroll<RegionListItemGeneral>
{
    /// <summary>
    /// Copied in Init and indexed by the item position that the base class passes to OnFillItem.
    /// </summary>
    private List<RegionManager.RegionDefinition> _regionDefinitions;
    private RegionListItemGeneral _bottomObject;
    private RegionListItemGeneral _currentHolderOfLocalProfile;

    [Space()]
    [Header("RegionListInfiniteScroll")]
    [Tooltip("How many region items can be seen at once on the screen")]
    public int ItemsOnScreen = 4;

    [Tooltip("If set then scroll will start with current region centered")]
    public bool IsAutomaticlyScrollToCurrentRegion = true;

    protected override void Awake()
    {
        RegionManager.BenchmarkStart("RegionList.Awake");
        base.Awake();
        RegionManager.BenchmarkEnd("RegionList.Awake");
    }

    protected override void Start()
    {
        RegionManager.BenchmarkStart("RegionList.Start");
        base.Start();

        FillItem += OnFillItem;

        int startIndex = 0;
        // When every level is done, or auto-scroll is off, the list starts at index 0; FindIndex
        // gives -1 if the current region Id is not in the list.
        if (!MonoService<RegionManager>.Instance.IsAllLevelsCompleted() && IsAutomaticlyScrollToCurrentRegion)
        {
            int currentItemId = MonoService<RegionManager>.Instance.GetCurrentRegionId();
            startIndex = _regionDefinitions.FindIndex(region => region.Id == currentItemId);
        }

        InitData(_regionDefinitions.Count(), startIndex, false, false);
        RegionManager.BenchmarkEnd("RegionList.Start");
    }

    protected override void OnEnable()
    {
        RegionManager.BenchmarkStart("RegionList.Enable");
        base.OnEnable();
        RegionManager.BenchmarkEnd("RegionList.Enable");
    }

    protected override void InitData(int count, int startIndex = 0, bool topExpandingIsAvailable = true, bool botExpandingIsAvailable = true)
    {
        // Keeps the window of views inside the data. Example: with 10 definitions, 6 views and
        // startIndex 7, the last index is 12, which is past the end, so the start becomes 4 and
        // the views cover 4 to 9.
        int trimedStartIndex = startIndex;
        int trimedRemainder = startIndex + (views.Length - 1);
        int limit = _regionDefinitions.Count;
        if (trimedRemainder >= limit)
        {
            trimedStartIndex = Mathf.Max(0, _regionDefinitions.Count - views.Length);
        }

        base.InitData(count, trimedStartIndex, topExpandingIsAvailable, botExpandingIsAvailable);

        // Uses the untrimmed startIndex. With startIndex 7, 4 items on screen and 10 definitions,
        // 11 >= 10, so the content jumps to the bottom.
        if (startIndex + ItemsOnScreen >= _regionDefinitions.Count)
        {
            ScrollToBottomRect();
        }
    }

    private void ScrollToBottomRect()
    {
        // Distance taken by the views that don't fit on screen: 6 views, 4 on screen, height 200
        // and spacing 10 give 2 * 210 = 420.
        float scrollContentProecedAlready = (views.Length - ItemsOnScreen) * (itemHeight + layout.spacing);
        MoveContent(scrollContentProecedAlready);
    }

    protected override TemplateWrapper<RegionListItemGeneral> RecycleMostBottomElement()
    {
        // Sorted by sibling index from highest to lowest, because earlier recycling moves views in
        // the hierarchy and the array order stops matching it. The view with the lowest index is
        // moved to the end, and the content shifts back by one row to make up for it.
        views = views.OrderByDescending(view => view.View.transform.GetSiblingIndex()).ToArray();
        TemplateWrapper<RegionListItemGeneral> minusOne = views.Last();
        minusOne.RectTransform.SetSiblingIndex(views.Length);
        MoveContent(-itemHeight - layout.spacing);
        return minusOne;
    }

    protected override TemplateWrapper<RegionListItemGeneral> RecycleMostTopElement()
    {
        // Same sort; the view with the highest sibling index goes to the front, after the load
        // template when there is one, and the content shifts forward by one row.
        views = views.OrderByDescending(view => view.View.transform.GetSiblingIndex()).ToArray();
        TemplateWrapper<RegionListItemGeneral> plusOne = views.First();
        plusOne.RectTransform.SetSiblingIndex(loadTemplate != null ? 1 : 0);
        MoveContent(itemHeight + layout.spacing);
        return plusOne;
    }

    private void OnFillItem(int i, RegionListItemGeneral regionListItem)
    {
        // Out-of-range or null entries are logged and leave the view showing its previous data.
        if (i < 0 || i > _regionDefinitions.Count - 1)
        {
            Debug.LogError("index out of range: " + i + " items: " + _regionDefinitions.Count);
            return;
        }

        if (_regionDefinitions[i] == null)
        {
            Debug.LogError("_regionDefinitions[i] == null: " + i);
            return;
        }

        FillItemWithData(_regionDefinitions[i], regionListItem);
        // Rebuilds the content layout now so row sizes are right before the next recycling step.
        LayoutRebuilder.ForceRebuildLayoutImmediate(content);
    }

    private void FillItemWithData(RegionManager.RegionDefinition data, RegionListItemGeneral item)
    {
        int currentRegionId = MonoService<RegionManager>.Instance.GetCurrentRegionId();

        // Example with current region 5: Id 7 is Locked, 5 is Active or Completed depending on
        // IsRegionCompleted, and 3 is Completed. Ids -1 and -2 get their special states, and any
        // Id below -2 stays Locked.
        RegionState regionState = RegionState.Locked;
        if (data.Id > currentRegionId)
        {
            regionState = RegionState.Locked;
        }
        else if (data.Id == currentRegionId)
        {
            bool isCompleted = MonoService<RegionManager>.Instance.IsRegionCompleted(currentRegionId);
            regionState = isCompleted ? RegionState.Completed : RegionState.Active;
        }
        else if (data.Id > -1)
        {
            regionState = RegionState.Completed;
        }
        else if (data.Id == -1)
        {
            regionState = RegionState.MODE05_MoreRegions;
        }
        else if (data.Id == -2)
        {
            regionState = RegionState.MODE04_RoyalTournament;
        }

        item.SetRegion(data, regionState);
    }

    public void Init(IEnumerable<RegionManager.RegionDefinition> regionDefinitions)
    {
        // Copies the sequence so it can be indexed; this must be called before Start.
        _regionDefinitions = regionDefinitions.ToList();
    }
}
