using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace SyleRex.TG.Leaderboards
{
    /// <summary>
    /// A scroll view that moves up and down only, and whose drag a subclass can end: while dragging
    /// is false, pointer moves no longer move the content (a subclass that moves the content itself
    /// clears it).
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
            dragging = true;
            base.OnBeginDrag(eventData);
        }

        public override void OnDrag(PointerEventData eventData)
        {
            if (dragging) base.OnDrag(eventData);
        }

        public override void OnEndDrag(PointerEventData eventData)
        {
            dragging = false;
            base.OnEndDrag(eventData);
        }
    }
}
