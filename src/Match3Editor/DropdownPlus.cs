using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Match3Editor
{
	/// <summary>
	/// A dropdown whose options show a sprite beside their text. The caption shows the selected
	/// option; choosing an option from the list (Select) reports its index through OnValueChanged.
	/// </summary>
	public class DropdownPlus : MonoBehaviour
	{
		public Image captionImage;
		public Text captionText;
		public List<DropdownPlusData> options = new List<DropdownPlusData> ();
		public int selectedItemIndex;

		public event Action<int> OnValueChanged;

		/// <summary>
		/// Shows the selected option in the caption. Unless silent, the selection is also reported,
		/// as a choice from the list is.
		/// </summary>
		public void Refresh (bool silent)
		{
			captionImage.sprite = options [selectedItemIndex].sprite;
			captionText.text = options [selectedItemIndex].text;
			if (!silent && OnValueChanged != null) {
				OnValueChanged (selectedItemIndex);
			}
		}

		public void Select (int index)
		{
			selectedItemIndex = index;
			Refresh (false);
		}
	}

	public class DropdownPlusData
	{
		public Sprite sprite;
		public string text;
	}
}
