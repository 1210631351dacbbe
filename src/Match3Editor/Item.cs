/*
 * Bundles a palette item's button, preview image and content description.
 */
using UnityEngine;
using Match3Editor;

namespace Match3Editor
{
	public class Item
	{
		public GameObject button;
		public GameObject image;
		public EditorContentDescription desc;
	}
}
