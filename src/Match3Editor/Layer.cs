/*
 * Runtime state of one editor layer, together with its row in the layer list.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Match3Editor
{
	public class Layer
	{
		public Level level;
		public GameObject line;
		public GameObject container;

		public string name;
		public bool isEditable;
		public bool isVisible;
		public int sortingIndex;

		/// <summary>
		/// ToggleEditable is on when the layer is locked, hence the inversion, which
		/// Level.RefreshLayers undoes when reading it back.
		/// </summary>
		public void SetEditable (bool editable)
		{
			line.transform.Find ("ToggleEditable").GetComponent<Toggle> ().isOn = !editable;
		}

		public void SetVisible (bool visible)
		{
			line.transform.Find ("ToggleVisible").GetComponent<Toggle> ().isOn = visible;
		}
	}
}
