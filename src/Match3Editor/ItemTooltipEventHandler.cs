/*
 * Shows this element's name in the object named ItemTooltip while the pointer hovers it, and
 * clears that text on exit, finding the object by name on each event.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Match3Editor
{
	public class ItemTooltipEventHandler : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler 
	{
		public string name;

		public void OnPointerEnter(PointerEventData eventData)
		{
			GameObject.Find ("ItemTooltip").GetComponentInChildren<Text> ().text = name;
		}

		public void OnPointerExit(PointerEventData eventData)
		{
			GameObject.Find ("ItemTooltip").GetComponentInChildren<Text> ().text = string.Empty;
		}
	}
}
