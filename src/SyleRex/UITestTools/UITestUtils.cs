using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace SyleRex.UITestTools
{
    /// <summary>
    /// Finds the objects the tests name by path and the UI under a screen point.
    /// </summary>
    public static class UITestUtils
    {
        /// <summary>
        /// Every object, active or not, whose hierarchy ends in path: "A/B/C" is a C under a B
        /// under an A at any depth, and a leading '/' puts A at a root. Active ones come first.
        /// </summary>
        private static IEnumerable<GameObject> FindGameObjectsByPath(string path)
        {
            var names = path.Trim('/').Split('/');
            var rooted = path.StartsWith("/");
            return Resources.FindObjectsOfTypeAll<Transform>()
                .Where(transform => EndsWith(transform, names, rooted))
                .Select(transform => transform.gameObject)
                .OrderBy(go => go.activeInHierarchy ? 0 : 1);
        }

        private static bool EndsWith(Transform transform, string[] names, bool rooted)
        {
            for (var i = names.Length - 1; i >= 0; i--, transform = transform.parent)
            {
                if (transform == null || transform.name != names[i])
                {
                    return false;
                }
            }
            return !rooted || transform == null;
        }

        public static GameObject FindAnyGameObject(string path)
        {
            return FindGameObjectsByPath(path).FirstOrDefault();
        }

        public static T FindAnyGameObject<T>() where T : Object
        {
            return Resources.FindObjectsOfTypeAll<T>().FirstOrDefault();
        }

        public static GameObject FindEnabledGameObjectByPath(string path)
        {
            return FindGameObjectsByPath(path).FirstOrDefault(go => go.activeInHierarchy);
        }

        public static string GetGameObjectFullPath(GameObject go)
        {
            var path = go.name;
            for (var parent = go.transform.parent; parent != null; parent = parent.parent)
            {
                path = parent.name + "/" + path;
            }
            return path;
        }

        /// <summary>
        /// The camera a canvas object is seen through: none for a screen-space overlay canvas,
        /// whose world units are pixels.
        /// </summary>
        private static Camera CameraOf(Component component)
        {
            var canvas = component.GetComponentsInParent<Canvas>().LastOrDefault();
            if (canvas == null)
            {
                return Camera.main;
            }
            return canvas.renderMode == RenderMode.ScreenSpaceOverlay ? null : canvas.worldCamera;
        }

        public static Vector2 CenterPointOfObject(RectTransform rectTransform)
        {
            var camera = CameraOf(rectTransform);
            var center = rectTransform.TransformPoint(rectTransform.rect.center);
            return camera == null ? (Vector2)center : (Vector2)camera.WorldToScreenPoint(center);
        }

        /// <summary>
        /// The object itself or its nearest parent that takes drags, such as a ScrollRect; from is
        /// go's centre on screen.
        /// </summary>
        public static GameObject GetScrollElement(GameObject go, out Vector2 from)
        {
            var rectTransform = go.GetComponent<RectTransform>();
            from = rectTransform ? CenterPointOfObject(rectTransform) : Vector2.zero;
            var handler = go.GetComponentsInParent<Component>().FirstOrDefault(c => c is IBeginDragHandler || c is IDragHandler);
            return handler ? handler.gameObject : null;
        }

        /// <summary>
        /// The topmost raycast target under the pixel, or its nearest parent that takes clicks:
        /// higher canvas sorting order first, then the later object in the hierarchy.
        /// </summary>
        public static GameObject FindObjectByPixels(float x, float y)
        {
            var hit = RaycastTargetsAt(new Vector2(x, y)).FirstOrDefault();
            if (hit == null)
            {
                return null;
            }
            var clickHandler = hit.GetComponentsInParent<Component>().FirstOrDefault(c => c is IPointerClickHandler);
            return clickHandler ? clickHandler.gameObject : hit;
        }

        public static GameObject FindObjectByPercents(float x, float y)
        {
            return FindObjectByPixels(Screen.width * x, Screen.height * y);
        }

        /// <summary>
        /// The topmost raycast target over go's centre when it is neither go nor part of it.
        /// </summary>
        public static GameObject FindUIObjectWhichOverlayGivenObject(GameObject go)
        {
            var rectTransform = go ? go.GetComponent<RectTransform>() : null;
            if (rectTransform == null)
            {
                return null;
            }
            var hit = RaycastTargetsAt(CenterPointOfObject(rectTransform)).FirstOrDefault();
            return hit == null || IsUnder(hit.transform, go.transform) || IsUnder(go.transform, hit.transform) ? null : hit;
        }

        private static bool IsUnder(Transform transform, Transform ancestor)
        {
            for (; transform != null; transform = transform.parent)
            {
                if (transform == ancestor)
                {
                    return true;
                }
            }
            return false;
        }

        private static IEnumerable<GameObject> RaycastTargetsAt(Vector2 point)
        {
            return Object.FindObjectsOfType<Graphic>()
                .Where(graphic => graphic.raycastTarget && graphic.isActiveAndEnabled && RectTransformUtility.RectangleContainsScreenPoint(graphic.rectTransform, point, CameraOf(graphic)))
                .OrderByDescending(graphic => SortingOrder(graphic))
                .ThenByDescending(graphic => HierarchyOrder(graphic.transform), Comparer<List<int>>.Create(CompareOrder))
                .Select(graphic => graphic.gameObject);
        }

        private static int SortingOrder(Graphic graphic)
        {
            var canvas = graphic.GetComponentsInParent<Canvas>().LastOrDefault();
            return canvas ? canvas.sortingOrder : 0;
        }

        private static List<int> HierarchyOrder(Transform transform)
        {
            var order = new List<int>();
            for (; transform != null; transform = transform.parent)
            {
                order.Insert(0, transform.GetSiblingIndex());
            }
            return order;
        }

        private static int CompareOrder(List<int> a, List<int> b)
        {
            for (var i = 0; i < a.Count && i < b.Count; i++)
            {
                if (a[i] != b[i])
                {
                    return a[i].CompareTo(b[i]);
                }
            }
            return a.Count.CompareTo(b.Count);
        }
    }
}
