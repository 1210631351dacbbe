/*
 * Base for pooled UI objects; the pool calls Enable on take, and Disable then ResetState on
 * return.
 */
using UnityEngine;

namespace SyleRex.TG.Mediator.Monitoring
{
	public abstract class PoolObject : MonoBehaviour
	{
		public virtual void Enable()
		{
			gameObject.SetActive(true);
		}

		public virtual void Disable()
		{
			gameObject.SetActive(false);
		}

		public virtual void ResetState()
		{

		}
	}
}
