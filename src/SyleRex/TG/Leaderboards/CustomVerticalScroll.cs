using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace SyleRex.TG.Leaderboards
{
	/// <summary>
	/// A ScrollRect that scrolls up and down only. Clearing dragging ends the drag in progress, so
	/// a subclass that moves the content itself is not pulled back by the pointer.
	/// </summary>
	public class CustomVerticalScroll : ScrollRect
	{
		protected bool dragging;

		protected virtual void Awake()
		{
			horizontal = false;
			vertical = true;
		}

		protected virtual void Start() { }

		protected virtual void OnEnable() { }

		protected virtual void LateUpdate() { }

		public override void OnBeginDrag(PointerEventData eventData)
		{
			base.OnBeginDrag(eventData);
			dragging = true;
		}

		public override void OnDrag(PointerEventData eventData)
		{
			if (dragging)
			{
				base.OnDrag(eventData);
			}
		}

		public override void OnEndDrag(PointerEventData eventData)
		{
			base.OnEndDrag(eventData);
			dragging = false;
		}
	}
}
