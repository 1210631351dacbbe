/*
 * Positions a notch along the score bar at the fraction of the third-star score that its star's
 * threshold represents, recomputed each time it is enabled.
 */
using UnityEngine;

[RequireComponent(typeof(RectTransform))]
public class ScoreBarNotch : MonoBehaviour
{
	private RectTransform rect;

	public StarType star;

	private void Awake()
	{
		this.rect = base.GetComponent<RectTransform>();
	}

	private void OnEnable()
	{
		if (LevelProfile.Main == null)
		{
			return;
		}
		float starFraction = 0f;
		float thirdStarScore = LevelProfile.Main.thirdStarScore;
		switch (this.star)
		{
		case global::StarType.First:
			starFraction = LevelProfile.Main.firstStarScore;
			break;
		case global::StarType.Second:
			starFraction = LevelProfile.Main.secondStarScore;
			break;
		case global::StarType.Third:
			starFraction = LevelProfile.Main.thirdStarScore;
			break;
		}
		// Example: first star 1000, third star 4000, parent width 400 and notch width 20 give x =
		// 0.25*400 - 20 = 80.
		starFraction /= thirdStarScore;
		Vector2 anchoredPosition = this.rect.anchoredPosition;
		anchoredPosition.x = starFraction * this.rect.parent.GetComponent<RectTransform>().rect.width - this.rect.rect.width;
		this.rect.anchoredPosition = anchoredPosition;
	}
}
