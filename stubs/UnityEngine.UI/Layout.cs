// Stands in for Unity's UnityEngine.UI layout and canvas components: layout groups, fitters, CanvasScaler, GraphicRaycaster and the layout rebuild.
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    /// <summary>Unity's padding type; here because only LayoutGroup.padding uses it.</summary>
    [System.Serializable]
    public class RectOffset
    {
        public int left { get; set; }
        public int right { get; set; }
        public int top { get; set; }
        public int bottom { get; set; }
        public int horizontal => left + right;
        public int vertical => top + bottom;
    }
}

namespace UnityEngine.UI
{
    public class LayoutElement : UIBehaviour
    {
        public bool ignoreLayout { get; set; }
        public float minWidth { get; set; } = -1f;
        public float minHeight { get; set; } = -1f;
        public float preferredWidth { get; set; } = -1f;
        public float preferredHeight { get; set; } = -1f;
    }

    public abstract class LayoutGroup : UIBehaviour
    {
        public RectOffset padding { get; set; } = new RectOffset();
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public float spacing { get; set; }
        public bool childControlWidth { get; set; } = true;
        public bool childControlHeight { get; set; } = true;
        internal abstract int Axis { get; }
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        internal override int Axis => 1;
    }

    public class ContentSizeFitter : UIBehaviour
    {
        public enum FitMode { Unconstrained, MinSize, PreferredSize }

        public FitMode horizontalFit { get; set; }
        public FitMode verticalFit { get; set; }
    }

    public class AspectRatioFitter : UIBehaviour
    {
        public float aspectRatio { get; set; } = 1f;
    }

    public class CanvasScaler : UIBehaviour
    {
        public Vector2 referenceResolution { get; set; } = new Vector2(800f, 600f);
        public float matchWidthOrHeight { get; set; }
    }

    public class GraphicRaycaster : BaseRaycaster { }

    public static class LayoutUtility
    {
        public static float GetPreferredWidth(RectTransform rect) => GetPreferredSize(rect, 0);
        public static float GetPreferredHeight(RectTransform rect) => GetPreferredSize(rect, 1);

        /// <summary>A LayoutElement's preferred (at least its minimum) size wins; a layout group asks for its padded children; anything else asks for nothing.</summary>
        internal static float GetPreferredSize(RectTransform rect, int axis)
        {
            var element = rect.GetComponent<LayoutElement>();
            var size = element != null && element.isActiveAndEnabled && !element.ignoreLayout
                ? Mathf.Max(axis == 0 ? element.minWidth : element.minHeight, axis == 0 ? element.preferredWidth : element.preferredHeight) : -1f;
            if (size >= 0f)
            {
                return size;
            }
            var group = rect.GetComponent<HorizontalOrVerticalLayoutGroup>();
            if (group == null || !group.isActiveAndEnabled)
            {
                // Any other object asks for 0 here, even a Text or Image, which in Unity report a
                // preferred size taken from their content.
                return 0f;
            }
            var sizes = LayoutRebuilder.Children(rect).Select(c => LayoutRebuilder.ChildSize(group, c, axis)).ToList();
            var padding = axis == 0 ? group.padding.horizontal : group.padding.vertical;
            if (axis != group.Axis)
            {
                return padding + (sizes.Count == 0 ? 0f : sizes.Max());
            }
            return padding + sizes.Sum() + group.spacing * Mathf.Max(0, sizes.Count - 1);
        }
    }

    public static class LayoutRebuilder
    {
        /// <summary>Runs the layout of rect and everything under it now: fitters size their object, groups stack their children.</summary>
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
            var fitter = layoutRoot.GetComponent<ContentSizeFitter>();
            if (fitter != null && fitter.isActiveAndEnabled)
            {
                for (int axis = 0; axis < 2; axis++)
                {
                    if ((axis == 0 ? fitter.horizontalFit : fitter.verticalFit) == ContentSizeFitter.FitMode.PreferredSize)
                    {
                        layoutRoot.SetSizeWithCurrentAnchors((RectTransform.Axis)axis, LayoutUtility.GetPreferredSize(layoutRoot, axis));
                    }
                }
            }
            var group = layoutRoot.GetComponent<HorizontalOrVerticalLayoutGroup>();
            if (group != null && group.isActiveAndEnabled)
            {
                Arrange(group, layoutRoot);
            }
            foreach (RectTransform child in Children(layoutRoot))
            {
                ForceRebuildLayoutImmediate(child);
            }
        }

        /// <summary>Unity rebuilds a marked layout before the next frame is drawn; the stand-in draws nothing, so it rebuilds at once.</summary>
        public static void MarkLayoutForRebuild(RectTransform rect)
        {
            ForceRebuildLayoutImmediate(rect);
        }

        internal static RectTransform[] Children(RectTransform rect) =>
            rect.Cast<Transform>().OfType<RectTransform>().Where(c => c.gameObject.activeSelf && !(c.GetComponent<LayoutElement>()?.ignoreLayout ?? false)).ToArray();

        internal static float ChildSize(HorizontalOrVerticalLayoutGroup group, RectTransform child, int axis) =>
            (axis == 0 ? group.childControlWidth : group.childControlHeight) ? LayoutUtility.GetPreferredSize(child, axis) : child.rect.size[axis];

        // Stacks the children from the top (vertical) or the left (horizontal) edge inside the padding; controlled children fill the other axis.
        private static void Arrange(HorizontalOrVerticalLayoutGroup group, RectTransform rect)
        {
            var along = group.Axis;
            float offset = along == 0 ? group.padding.left : group.padding.top;
            var inset = along == 0 ? group.padding.top : group.padding.left;
            var controlAcross = along == 0 ? group.childControlHeight : group.childControlWidth;
            var across = rect.rect.size[1 - along] - (along == 0 ? group.padding.vertical : group.padding.horizontal);
            foreach (var child in Children(rect))
            {
                var size = ChildSize(group, child, along);
                child.SetInsetAndSizeFromParentEdge(along == 0 ? RectTransform.Edge.Left : RectTransform.Edge.Top, offset, size);
                child.SetInsetAndSizeFromParentEdge(along == 0 ? RectTransform.Edge.Top : RectTransform.Edge.Left, inset, controlAcross ? across : child.rect.size[1 - along]);
                offset += size + group.spacing;
            }
        }
    }
}
