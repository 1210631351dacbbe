using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Berry.Utils
{
    /// <summary>
    /// Board side geometry (x grows to the right, y grows upward) and small list helpers.
    /// </summary>
    public static class Utils
    {
        /// <summary>
        /// Sides 0 and 1 form the vertical line and sides 2 and 3 the horizontal line.
        /// </summary>
        public static readonly Side[] straightSides = { Side.Top, Side.Bottom, Side.Left, Side.Right };

        public static readonly Side[] allSides =
        {
            Side.Top, Side.Bottom, Side.Left, Side.Right, Side.TopLeft, Side.TopRight, Side.BottomLeft, Side.BottomRight
        };

        /// <summary>
        /// Two sides reach every pair of neighbours exactly once.
        /// </summary>
        public static readonly Side[] findMoveSwapSides = { Side.Right, Side.Top };

        /// <summary>
        /// For each straight side, the offsets of the first and second cell along it.
        /// </summary>
        public static readonly Dictionary<Side, int2[]> matchSideOffsets = new Dictionary<Side, int2[]>
        {
            { Side.Top, new[] { new int2(0, 1), new int2(0, 2) } },
            { Side.Bottom, new[] { new int2(0, -1), new int2(0, -2) } },
            { Side.Left, new[] { new int2(-1, 0), new int2(-2, 0) } },
            { Side.Right, new[] { new int2(1, 0), new int2(2, 0) } }
        };

        public static int SideOffsetX(Side side)
        {
            switch (side)
            {
                case Side.Left:
                case Side.TopLeft:
                case Side.BottomLeft:
                    return -1;
                case Side.Right:
                case Side.TopRight:
                case Side.BottomRight:
                    return 1;
                default:
                    return 0;
            }
        }

        public static int SideOffsetY(Side side)
        {
            switch (side)
            {
                case Side.Top:
                case Side.TopLeft:
                case Side.TopRight:
                    return 1;
                case Side.Bottom:
                case Side.BottomLeft:
                case Side.BottomRight:
                    return -1;
                default:
                    return 0;
            }
        }

        public static int2 SideOffset(Side side)
        {
            return new int2(SideOffsetX(side), SideOffsetY(side));
        }

        public static Side MirrorSide(Side side)
        {
            switch (side)
            {
                case Side.Top: return Side.Bottom;
                case Side.Bottom: return Side.Top;
                case Side.Left: return Side.Right;
                case Side.Right: return Side.Left;
                case Side.TopLeft: return Side.BottomRight;
                case Side.TopRight: return Side.BottomLeft;
                case Side.BottomLeft: return Side.TopRight;
                default: return Side.TopLeft;
            }
        }

        /// <summary>
        /// Ends once the condition has held for delay seconds in a row.
        /// </summary>
        public static IEnumerator WaitFor(Func<bool> condition, float delay)
        {
            float held = 0f;
            while (held < delay)
            {
                held = condition() ? held + Time.deltaTime : 0f;
                yield return null;
            }
        }

        /// <summary>
        /// A random element drawn from SessionAssistant.rnd, so a seeded session repeats its picks.
        /// An empty list gives default(T).
        /// </summary>
        public static T GetRandomSeeded<T>(this List<T> list)
        {
            if (list == null || list.Count == 0)
            {
                return default(T);
            }
            if (SessionAssistant.rnd == null)
            {
                SessionAssistant.rnd = new System.Random();
            }
            return list[SessionAssistant.rnd.Next(list.Count)];
        }

        public static T GetRandom<T>(this List<T> list)
        {
            if (list == null || list.Count == 0)
            {
                return default(T);
            }
            return list[UnityEngine.Random.Range(0, list.Count)];
        }
    }
}
