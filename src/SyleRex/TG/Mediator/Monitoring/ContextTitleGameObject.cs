/*
 * A pooled text label whose reset matches TextGameObject's except that its height is left
 * unconstrained instead of fitted.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SyleRex.TG.Mediator.Monitoring
{
	public class ContextTitleGameObject : TextGameObject
	{
		public override void ResetState()
		{
			text.alignment = TextAnchor.MiddleLeft;
			sizeFitter.horizontalFit = ContentSizeFitter.FitMode.PreferredSize;
			sizeFitter.verticalFit = ContentSizeFitter.FitMode.Unconstrained;
		}
	}
}
