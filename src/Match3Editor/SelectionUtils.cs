using UnityEngine;

namespace Match3Editor
{
	/// <summary>
	/// Draws the drag-selection box in OnGUI.
	/// </summary>
	public static class SelectionUtils
	{
		/// <summary>
		/// The GUI rect between two mouse positions, in either order. Mouse positions count y up
		/// from the bottom of the screen, GUI rects down from the top.
		/// </summary>
		public static Rect GetScreenRect (Vector3 from, Vector3 to)
		{
			from.y = Screen.height - from.y;
			to.y = Screen.height - to.y;
			return new Rect (Mathf.Min (from.x, to.x), Mathf.Min (from.y, to.y), Mathf.Abs (to.x - from.x), Mathf.Abs (to.y - from.y));
		}

		public static void DrawScreenRect (Rect rect, Color color)
		{
			GUI.color = color;
			GUI.DrawTexture (rect, Texture2D.whiteTexture);
			GUI.color = Color.white;
		}

		/// <summary>
		/// The four edges of rect, each thickness wide, inside it.
		/// </summary>
		public static void DrawScreenRectBorder (Rect rect, float thickness, Color color)
		{
			DrawScreenRect (new Rect (rect.xMin, rect.yMin, rect.width, thickness), color);
			DrawScreenRect (new Rect (rect.xMin, rect.yMax - thickness, rect.width, thickness), color);
			DrawScreenRect (new Rect (rect.xMin, rect.yMin, thickness, rect.height), color);
			DrawScreenRect (new Rect (rect.xMax - thickness, rect.yMin, thickness, rect.height), color);
		}
	}
}
