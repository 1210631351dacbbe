using UnityEngine;

namespace Match3Editor
{
	public static partial class SelectionUtils
	{
		static partial void Draw (Rect rect, Color color)
		{
			GUI.color = color;
			GUI.DrawTexture (rect, Texture2D.whiteTexture);
			GUI.color = Color.white;
		}
	}
}
