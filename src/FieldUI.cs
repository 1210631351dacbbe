/*
 * Holds the in-field boost controls. On enable, each of the four boost buttons is shown only when
 * its boost's configured unlock level is at or below the current level. Two coroutines fade a
 * shared overlay in and out, and the most recently awakened instance is exposed through the static
 * main field.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class FieldUI : MonoBehaviour
{
	public CanvasGroup boostOverlay;
	public GameObject boostButtonArrow;
	public GameObject boostButtonSuperVolley;
	public GameObject boostButtonSuperCharmStar;
	public GameObject boostButtonCharmBomb;

	private Color opaqueColor;
	private Color transparentColor;

	// singleton
	public static FieldUI main = null;

	void Awake ()
	{
		main = this;
	}

	void OnEnable()
	{
		int currentLevel = ApiManager.Instance.CurrentLevel;
		// Example: an unlock level of 10 shows the button on level 10 and above and hides it on
		// level 9.
		boostButtonArrow.SetActive(JALDATIX.Config.Instance.GetBoostUnlockLevel(Boost.Type.IGBArrow)<= currentLevel);
		boostButtonSuperVolley.SetActive(JALDATIX.Config.Instance.GetBoostUnlockLevel(Boost.Type.IGBSuperVolley) <= currentLevel);
		boostButtonSuperCharmStar.SetActive(JALDATIX.Config.Instance.GetBoostUnlockLevel(Boost.Type.IGBSuperCharmStar) <= currentLevel);
		boostButtonCharmBomb.SetActive(JALDATIX.Config.Instance.GetBoostUnlockLevel(Boost.Type.IGBCharmBomb) <= currentLevel);
	}

    /// <summary>
    /// show my boost ovelay
    /// </summary>
    /// <param name="fadeDuration">fade in time</param>
    /// <returns>null</returns>
    public IEnumerator ShowBoostOverlay(float fadeDuration)
	{
		// turn overlay on
		boostOverlay.gameObject.SetActive(true);
		// Moving it to the last sibling draws it above the other children of its parent.
		boostOverlay.transform.SetAsLastSibling();
		boostOverlay.alpha = 0;

		// fade in
		float start = 0;
		float timer = start;
		// With a fadeDuration of 0 or less the loop is skipped and the alpha jumps straight to the
		// end value, so the division is never reached.
		while (timer < fadeDuration)
		{
			timer += Time.deltaTime;
			boostOverlay.alpha = Mathf.Lerp(0, 1, timer/fadeDuration);
			yield return null;
		}

		// Guarantees full opacity even when the loop never ran.
		boostOverlay.alpha = 1;
	}

    /// <summary>
    /// hide my boost ovelay
    /// </summary>
    /// <param name="fadeDuration">fade out time</param>
    /// <returns>null</returns>
    public IEnumerator HideBoostOverlay(float fadeDuration)
	{
		// fade out
		boostOverlay.alpha = 1;

		float start = 0;
		float timer = start;
		while (timer < fadeDuration)
		{
			timer += Time.deltaTime;
			// The fade runs from 1 down to 0.1, and the alpha drops to 0 only after the loop ends,
			// just before the object is deactivated.
			boostOverlay.alpha = Mathf.Lerp(1, .1f, timer/fadeDuration);
			yield return null;
		}
		boostOverlay.alpha = 0;
		// turn overlay off
		boostOverlay.gameObject.SetActive(false);
	}

}
