/*
 * On mouse release, sends OnClick to components on the same GameObject, and requires no receiver.
 */
using UnityEngine;

namespace I2.Loc
{
	public class SimpleButton : MonoBehaviour
	{
		public void OnMouseUp ()
		{
			gameObject.SendMessage( "OnClick", SendMessageOptions.DontRequireReceiver  );
		}
	}
}
