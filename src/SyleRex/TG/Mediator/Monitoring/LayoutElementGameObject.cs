/*
 * A pooled UI element exposing its LayoutElement so callers can change its layout sizing.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SyleRex.TG.Mediator.Monitoring
{
	public class LayoutElementGameObject : PoolObject
	{
		[SerializeField] private LayoutElement layoutElement;
		public LayoutElement Element { get { return layoutElement; } }
	}

}
