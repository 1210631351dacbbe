// Stand-in for EnhancedUI's EnhancedScroller: a list whose cells the delegate counts, sizes and fills, with cell views recycled on reload.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace EnhancedUI.EnhancedScroller
{
    public interface IEnhancedScrollerDelegate
    {
        int GetNumberOfCells(EnhancedScroller scroller);
        float GetCellViewSize(EnhancedScroller scroller, int dataIndex);
        EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex);
    }

    public class EnhancedScrollerCellView : MonoBehaviour
    {
        /// <summary>Cell views with the same identifier are recycled for one another.</summary>
        public string cellIdentifier;
        public int cellIndex, dataIndex;
        public bool active;

        public virtual void RefreshCellView() { }

        protected virtual void OnEnable() { }

        protected virtual void Refresh() { }
    }

    /// <summary>Lays the cells end to end down the scroll's content (or under itself without a ScrollRect), every cell shown.</summary>
    public class EnhancedScroller : MonoBehaviour
    {
        public enum TweenType { immediate, linear }

        [NonSerialized] IEnhancedScrollerDelegate scrollerDelegate;
        [NonSerialized] bool reloadData;
        [NonSerialized] List<EnhancedScrollerCellView> activeCellViews = new List<EnhancedScrollerCellView>(), recycledCellViews = new List<EnhancedScrollerCellView>();

        /// <summary>Setting the delegate reloads the list on the next update.</summary>
        public IEnhancedScrollerDelegate Delegate
        {
            get { return scrollerDelegate; }
            set { scrollerDelegate = value; reloadData = true; }
        }

        public int NumberOfCells { get; private set; }

        /// <summary>The length of all cells together.</summary>
        public float ScrollSize { get; private set; }

        Transform Container
        {
            get
            {
                var scrollRect = GetComponent<ScrollRect>();
                return scrollRect != null && scrollRect.content != null ? scrollRect.content : transform;
            }
        }

        void Update()
        {
            if (reloadData) ReloadData();
        }

        public void ReloadData()
        {
            reloadData = false;
            foreach (var cellView in activeCellViews) Recycle(cellView);
            activeCellViews.Clear();
            NumberOfCells = scrollerDelegate == null ? 0 : scrollerDelegate.GetNumberOfCells(this);
            ScrollSize = 0;
            for (int dataIndex = 0; dataIndex < NumberOfCells; dataIndex++)
            {
                float size = scrollerDelegate.GetCellViewSize(this, dataIndex);
                var cellView = scrollerDelegate.GetCellView(this, dataIndex, dataIndex);
                if (cellView == null) continue;
                cellView.dataIndex = cellView.cellIndex = dataIndex;
                cellView.active = true;
                cellView.transform.localPosition = new Vector3(0, -ScrollSize, 0);
                ScrollSize += size;
                activeCellViews.Add(cellView);
            }
        }

        /// <summary>A cell view like cellPrefab: a recycled one with its identifier, or a new copy.</summary>
        public EnhancedScrollerCellView GetCellView(EnhancedScrollerCellView cellPrefab, string name)
        {
            var cellView = recycledCellViews.Find(recycled => recycled.cellIdentifier == cellPrefab.cellIdentifier);
            if (cellView != null)
                recycledCellViews.Remove(cellView);
            else
                cellView = Instantiate(cellPrefab.gameObject, Container, false).GetComponent<EnhancedScrollerCellView>();
            cellView.name = name;
            cellView.gameObject.SetActive(true);
            return cellView;
        }

        public void RefreshActiveCellViews()
        {
            foreach (var cellView in activeCellViews) cellView.RefreshCellView();
        }

        void Recycle(EnhancedScrollerCellView cellView)
        {
            cellView.active = false;
            cellView.gameObject.SetActive(false);
            recycledCellViews.Add(cellView);
        }
    }
}
