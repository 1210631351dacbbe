/*
 * Star display whose animator gets the star count and then either an Awarded or an Initialize
 * trigger.
 */
#pragma warning disable 108,114


using UnityEngine;

public class SELevelStars : MonoBehaviour
{
	public int starCount;
	public bool playAwarded;

	public void Refresh(bool playAwardedAnim)
	{
		playAwarded = playAwardedAnim;

		// An inactive object is updated by OnEnable when it is next activated, so values set in
		// the meantime are applied then.
		if (gameObject.activeInHierarchy)
		{
			RefreshAfterActivate();
		}
	}

	private void OnEnable()
	{
		RefreshAfterActivate();
	}

	private void RefreshAfterActivate()
	{
		var animator = GetComponent<Animator>();
		animator.SetInteger("StarCount", starCount);

		if (playAwarded)
			animator.SetTrigger("Awarded");
		else
			animator.SetTrigger("Initialize");
	}
}
