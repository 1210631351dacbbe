/*
 * Provides a close handler that does nothing, marked as used from outside code.
 */
using JetBrains.Annotations;
using UnityEngine;

public class MoreLevelSoon : MonoBehaviour
{
	[UsedImplicitly]
	public void OnCloseMoreLevelsSoon()
	{
	}
}
