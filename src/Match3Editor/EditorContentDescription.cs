using UnityEngine;

namespace Match3Editor
{
	/// <summary>
	/// Describes one palette item of a content object: its code, the tile layer it goes on, its
	/// size in tiles (anchored at the top-left tile), and where it may be used.
	/// </summary>
	public class EditorContentDescription : MonoBehaviour
	{
		public string code;
		public string layer;
		public Sprite sprite;
		/// <summary>
		/// Stretches the image over its button instead of showing it at its own size.
		/// </summary>
		public bool fitImage;
		/// <summary>
		/// Shown in the palette and the quick find list.
		/// </summary>
		public bool placeable = true;
		/// <summary>
		/// May be an element of a spawn group.
		/// </summary>
		public bool spawn;
		public Vector2 size = Vector2.one;
		public bool targetCollect;
		public bool targetClear;
		public bool targetChrActivation;

		/// <summary>
		/// An item may be a board target when it offers at least one target method.
		/// </summary>
		public bool isTarget ()
		{
			return targetCollect || targetClear || targetChrActivation;
		}
	}
}
