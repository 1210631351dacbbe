/*
 * A vertical list that shows many data items with a small, fixed pool of views. CreateViews builds
 * enough views to cover the viewport plus one, with an optional loading element before and after
 * them. InitData fills the pool from a start index. While scrolling, InfniniteMove either switches
 * on an unused view or moves the view at one end to the other end, and shifts the content to make
 * up for it. Each time, FillItem asks the subclass to fill that view for a data index. Near either
 * end, LoadRequested is raised, and the handler must call the given LoadResponse with the added
 * count.
 */
using System;
using SyleRex.TG.Example;
using UnityEngine;
using UnityEngine.UI;

namespace SyleRex.TG.Leaderboards
{
	public abstract class InfiniteScroll<T> : CustomVerticalScroll where T : MonoBehaviour
	{
		[Header("Infinite params")]
		[SerializeField]
		protected T template;

		/// <summary>
		/// A load is requested when the first shown index is at most this value, or the last shown
		/// index is at least itemsCount - 1 - this value. With a value of 2 and 20 items, the
		/// bottom load fires once currentEndIndex reaches 17.
		/// </summary>
		[SerializeField]
		[Range(0,10)]
		private int itemsThresholdToLoad = 2;

		[SerializeField]
		protected LayoutElement loadTemplate;

		public event Action<int, T> FillItem;
		public event Action<PullDirection, LoadResponse> LoadRequested;

		protected VerticalLayoutGroup layout;
		protected float itemHeight;
		protected float loadingElementHeight;

		/// <summary>
		/// Total known data items; LoadCallback adds each loaded batch to it.
		/// </summary>
		private int itemsCount;

		protected TemplateWrapper<T>[] views;

		private LayoutElement loadingBeginElement;
		private LayoutElement loadingEndElement;

		private bool topExpandingIsAvailable;
		private bool botExpandingIsAvailable;
		private bool beginExpandingInProgress;
		private bool endExpandingInProgress;

		/// <summary>
		/// currentBeingIndex and currentEndIndex are the data indices shown by the first and last
		/// active views.
		/// </summary>
		protected int currentEndIndex;
		protected int currentBeingIndex;
		/// <summary>
		/// Until this reaches views.Length, new rows switch on a free view instead of recycling
		/// one.
		/// </summary>
		protected int activeElements;

		protected override void Awake()
		{
			base.Awake();
			onValueChanged.AddListener(UpdateScroll);
			CreateViews();
		}

		private void UpdateScroll(Vector2 delta)
		{
			// With no data there is nothing to move or load.
			if (itemsCount == 0)
			{
				return;
			}

			InfniniteMove(delta);
		}

		private void InfniniteMove(Vector2 delta)
		{
			// Scrolling toward the top with items above the first shown one adds one row at the
			// top. The bottom check below does the same for rows past the last shown item.
			if (delta.y >= 1.0f && velocity.y < 0.0f && currentBeingIndex > 0)
			{
				ScrollToTheTop();
			}

			if (delta.y <= 0.0f && velocity.y > 0.0f && currentEndIndex < itemsCount - 1)
			{
				ScrollToTheBottom();
			}

			if (topExpandingIsAvailable && !beginExpandingInProgress && currentBeingIndex <= itemsThresholdToLoad)
			{
				beginExpandingInProgress = true;
				
				if (loadTemplate != null)
				{
					loadingBeginElement.gameObject.SetActive(true);
					// Switching on the top loading element pushes the rows down, so the content is
					// moved up by its height plus spacing.
					MoveContent(layout.spacing + loadingElementHeight);
				}

				LoadRequested?.Invoke(PullDirection.Top, (count, loadAvaliable) =>
				{
					LoadCallback(PullDirection.Top, count, loadAvaliable);
				});
			}

			if (botExpandingIsAvailable && !endExpandingInProgress && currentEndIndex >= itemsCount -1 - itemsThresholdToLoad)
			{
				endExpandingInProgress = true;

				if (loadTemplate != null)
				{
					loadingEndElement.gameObject.SetActive(true);
				}

				// The bottom loading element comes after the rows, so no content shift is needed
				// here.
				LoadRequested?.Invoke(PullDirection.Bottom, (count, loadAvaliable) =>
				{
					LoadCallback(PullDirection.Bottom, count, loadAvaliable);
				});
			}
		}

		protected void MoveContent(float yOffset)
		{
			content.anchoredPosition = new Vector2(content.anchoredPosition.x, content.anchoredPosition.y + yOffset);
			dragging = false;
		}

		/// <summary>
		/// When free views remain, one is switched on and placed first among the rows. Otherwise
		/// the last row is recycled and the end index goes back by one. In both cases the start
		/// index decreases and that view is filled.
		/// </summary>
		protected virtual void ScrollToTheTop()
		{
			TemplateWrapper<T> viewRect;

			if (activeElements < views.Length)
			{
				viewRect = Array.Find(views, t => !t.View.gameObject.activeInHierarchy);

				var view = viewRect.View;
				view.gameObject.SetActive(true);
				// Sibling 0 belongs to the begin loading element when one exists, so rows start at
				// 1.
				viewRect.RectTransform.SetSiblingIndex(loadTemplate != null ? 1 : 0);
				activeElements++;
			}
			else
			{
				viewRect = RecycleMostTopElement();
				currentEndIndex--;
			}

			currentBeingIndex--;
			FillItem?.Invoke(currentBeingIndex, viewRect.View);
		}

		protected virtual TemplateWrapper<T> RecycleMostTopElement()
		{
			// Takes the view that shows currentEndIndex, the last view in sibling order.
			var toRecycle = Array.Find(views, v => v.RectTransform.GetSiblingIndex() == views.Length - (loadTemplate != null ? 0 : 1));
			// The recycled view becomes the first row. Moving the content up one row keeps the
			// rows on screen where they were.
			toRecycle.RectTransform.SetSiblingIndex(loadTemplate != null ? 1 : 0);
			MoveContent(itemHeight + layout.spacing);

			return toRecycle;
		}

		protected virtual void ScrollToTheBottom()
		{
			TemplateWrapper<T> viewRect;

			// Mirrors ScrollToTheTop: a free view is appended, or the first row is recycled to the
			// end and the start index advances.
			if (activeElements < views.Length)
			{
				viewRect = Array.Find(views, t => !t.View.gameObject.activeInHierarchy);

				var view = viewRect.View;
				view.gameObject.SetActive(true);
				// With a loading template, index views.Length is the last row slot, just before
				// the end loading element.
				viewRect.RectTransform.SetSiblingIndex(views.Length);
				activeElements++;
			}
			else
			{
				viewRect = RecycleMostBottomElement();
				currentBeingIndex++;
			}

			currentEndIndex++;
			FillItem?.Invoke(currentEndIndex, viewRect.View);
		}

		protected virtual TemplateWrapper<T> RecycleMostBottomElement()
		{
			// Takes the view that shows currentBeingIndex, the first view in sibling order.
			var toRecycle = Array.Find(views, v => v.RectTransform.GetSiblingIndex() == (loadTemplate != null ? 1 : 0));

			toRecycle.RectTransform.SetSiblingIndex(views.Length);
			// The top row was removed, so the content moves down one row to keep the visible rows
			// in place.
			MoveContent(-itemHeight - layout.spacing);

			return toRecycle;
		}

		/// <summary>
		/// Needs the template to have a LayoutElement and the content to have a
		/// VerticalLayoutGroup. Creation order sets sibling order: begin loader, views, end loader.
		/// </summary>
		private void CreateViews()
		{
			layout = content.GetComponent<VerticalLayoutGroup>();
			itemHeight = template.GetComponent<LayoutElement>().preferredHeight;
			// For example, a 500 high viewport and 120 high items give ceil(4.17) + 1 = 6 views.
			int elementsCount = (int) (Math.Ceiling(viewport.rect.height / itemHeight) + 1);
			views = new TemplateWrapper<T>[elementsCount];

			if (loadTemplate != null)
			{
				loadingElementHeight = loadTemplate.preferredHeight;
				loadingBeginElement = Instantiate(loadTemplate, content, true);
				loadingBeginElement.transform.localScale = Vector3.one;
				loadingBeginElement.gameObject.SetActive(false);
			}

			for (int i = 0; i < elementsCount; i++)
			{
				var item = Instantiate(template, content, true);
				var rectTransform = item.GetComponent<RectTransform>();
				
				rectTransform.localScale = Vector3.one;
				rectTransform.sizeDelta = new Vector2(content.sizeDelta.x, rectTransform.sizeDelta.y);
				rectTransform.gameObject.SetActive(false);
				views[i] = new TemplateWrapper<T>(item, rectTransform);
			}

			if (loadTemplate != null)
			{
				loadingEndElement = Instantiate(loadTemplate, content, true);
				loadingEndElement.transform.localScale = Vector3.one;
				loadingEndElement.gameObject.SetActive(false);
			}

			Log.Message($"[InfiniteScroll] CreateViews elementsCount: {elementsCount}");
		}

		/// <summary>
		/// Hides every view and loading element and resets positions and counters; the
		/// expanding-available flags are set again by InitData.
		/// </summary>
		protected void Clear()
		{
			for (int i = 0; i < views.Length; i++)
			{
				var view = views[i].View;
				view.gameObject.SetActive(false);
			}

			content.anchoredPosition = new Vector2(content.anchoredPosition.x, 0.0f);
			itemsCount = 0;
			activeElements = 0;
			currentBeingIndex = 0;
			currentEndIndex = 0;
			if (loadTemplate != null)
			{
				loadingEndElement.gameObject.SetActive(false);
				loadingBeginElement.gameObject.SetActive(false);
			}
			beginExpandingInProgress = false;
			endExpandingInProgress = false;
		}

		/// <summary>
		/// Fills the view in each row slot in sibling order with data index startIndex + i, and
		/// hides the slots past count. InitData only increments activeElements; Clear is what sets
		/// it back to zero. With count 0, only the counts and flags are stored.
		/// </summary>
		protected virtual void InitData(int count, int startIndex = 0,bool topExpandingIsAvailable = true, bool botExpandingIsAvailable = true)
		{
			itemsCount = count;
			this.topExpandingIsAvailable = topExpandingIsAvailable;
			this.botExpandingIsAvailable = botExpandingIsAvailable;
			
			if (count == 0)
			{
				return;
			}
			
			content.anchoredPosition = new Vector2(content.anchoredPosition.x, 0.0f);

			for (int i = 0; i < views.Length; i++)
			{
				var template = Array.Find(views, v => v.RectTransform.GetSiblingIndex() == i + (loadTemplate != null ? 1 : 0));
				if (i < count)
				{
					template.RectTransform.gameObject.SetActive(true);
					activeElements++;
					FillItem?.Invoke(startIndex + i, template.View);
				}
				else
				{
					template.RectTransform.gameObject.SetActive(false);
				}
			}

			currentBeingIndex = startIndex;
			// With 6 views and startIndex 0, a count of 3 gives end index 2, and a count of 20
			// gives 5.
			currentEndIndex = startIndex + Math.Min(count - 1, views.Length - 1);
			var log = $"[InfiniteScroll] InitData. " +
					  $"currentBeingIndex: {currentBeingIndex} currentEndIndex {currentEndIndex} activeElements: {activeElements} views.Size {views.Length}";
			Debug.Log(log);
		}

		/// <summary>
		/// Handles a finished load. Top loads prepend items, so every shown data index shifts by
		/// count. For example, rows 0..5 with 10 new items become 10..15, and ScrollToTheTop then
		/// adds index 9. Bottom loads append items, and a new row is added only when the content is
		/// scrolled past the top loading space or free views remain.
		/// </summary>
		private void LoadCallback(PullDirection direction, int count, bool nextLoadAvailable)
		{
			itemsCount += count;

			if (direction == PullDirection.Top)
			{
				if (loadTemplate != null)
				{
					loadingBeginElement.gameObject.SetActive(false);
					// Undoes the shift made when the top loading element was shown.
					MoveContent(-loadingElementHeight - layout.spacing);
				}
				beginExpandingInProgress = false;
				topExpandingIsAvailable = nextLoadAvailable;
				currentEndIndex += count;
				currentBeingIndex += count;
				
				if (count > 0)
				{
					ScrollToTheTop();
				}
			}
			else
			{
				if (loadTemplate != null)
				{
					loadingEndElement.gameObject.SetActive(false);
				}
				endExpandingInProgress = false;
				botExpandingIsAvailable = nextLoadAvailable;

				if (count > 0)
				{
					if (content.anchoredPosition.y > loadingElementHeight + layout.spacing + layout.padding.top || activeElements < views.Length)
					{
						ScrollToTheBottom();
					}
				}
			}
		}

		/// <summary>
		/// count is the number of items added; loadingNextAvaliable says whether that direction may
		/// load again.
		/// </summary>
		public delegate void LoadResponse(int count, bool loadingNextAvaliable);
	}
}
