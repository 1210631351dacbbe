/*
 * Draws a folder arrow: unfolded is the unrotated icon, folded is turned 90 degrees about Z, and
 * the getter reads the state back from that rotation.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SyleRex.TG.Mediator.Monitoring
{
	public class DropDownIcon : MonoBehaviour
	{
		[SerializeField] private Image icon;

		public bool IsUnfold
		{
			get { return icon.transform.rotation != Quaternion.identity; }
			set
			{
				icon.transform.rotation = value ? Quaternion.identity : Quaternion.Euler(0f, 0f, 90f);
			}
		}
		
		public bool IsVisible
		{
			get { return icon.enabled; }
			set { icon.enabled = value; }
		}

	}
}
