/*
 * A pooled text label; callers set its text, alignment and, through SizeFitter, its fit modes.
 * ResetState restores middle-left alignment and preferred-size fitting on both axes when the label
 * returns to the pool.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SyleRex.TG.Mediator.Monitoring
{
	public class TextGameObject : PoolObject
	{
		[SerializeField] protected Text text;
		[SerializeField] protected ContentSizeFitter sizeFitter;

		public ContentSizeFitter SizeFitter { get { return sizeFitter; } }

		public void SetValue(string text)
		{
			this.text.text = text;
		}

		public void SetPosition(TextAnchor alignment)
		{
			text.alignment = alignment;
		}

		public override void ResetState()
		{
			text.alignment = TextAnchor.MiddleLeft;
			sizeFitter.horizontalFit = ContentSizeFitter.FitMode.PreferredSize;
			sizeFitter.verticalFit = ContentSizeFitter.FitMode.PreferredSize;
		}
	}
}
