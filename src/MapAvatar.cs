/*
 * Map version of PlayerAvatar that keeps itself in a static list for its lifetime and controls its
 * pointer animation and sprite draw order.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MapAvatar : PlayerAvatar
{
	[Space]
	public AvatarSplineWalker splineWalker;

	public static List<MapAvatar> all = new List<MapAvatar>();

	private void Awake()
	{
		// Added on Awake and removed on OnDestroy, so the list holds every avatar not yet
		// destroyed, disabled ones included.
		all.Add(this);

		if (splineWalker == null)
		{
			splineWalker = GetComponent<AvatarSplineWalker>();
		}
	}

	private void OnDestroy()
	{
		all.Remove(this);
    }

	public void SetPointerDirection(MapAvatarPointerDirection dir)
	{
		var anim = GetComponent<Animator>();
		if (anim)
		{
			switch (dir)
			{
				case MapAvatarPointerDirection.Left:
					anim.Play("PointingLeft Resting");
					break;
				case MapAvatarPointerDirection.Right:
					anim.Play("PointingRight Resting");
					break;
				case MapAvatarPointerDirection.None:
					anim.Play("No Arrow Resting");
					break;
				default:
					break;
			}
		}
	}

	public void DrawAboveAllOtherAvatars()
	{
		var rendereres = GetComponentsInChildren<SpriteRenderer>();

		for (int i = 0; i < rendereres.Length; i++)
		{
			var spriteRenderer = rendereres[i];
			// Orders start at 1000, e.g. three renderers get 1000, 1001 and 1002, keeping their
			// child order among themselves.
			spriteRenderer.sortingOrder = i + 1000;
		}
	}
}
