/*
 * Pairs a pooled view with its RectTransform, which the scroll list uses to read and set sibling
 * order.
 */
using UnityEngine;

namespace SyleRex.TG.Example
{
	public class TemplateWrapper<T>
	{
		public readonly T View;
		public readonly RectTransform RectTransform;

		public TemplateWrapper(T data, RectTransform rectTransform)
		{
			View = data;
			RectTransform = rectTransform;
		}
	}
}
