#pragma warning disable 108,114


using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SELevelButton : MonoBehaviour
{
	public int level;
	public System.Collections.Generic.List<TMPro.TextMeshProUGUI> levelLabels;
	public SELevelStars stars;

	private Animator animator;
		
	public enum State
	{
		Locked,
		Active,
		Unlocked
	}

	void Awake()
	{
		animator = GetComponent<Animator>();
		Button button = GetComponent<Button>();
		button.onClick.AddListener(delegate() { OnClick(); });
	}

	void Start()
	{
		foreach (TMPro.TextMeshProUGUI label in levelLabels)
			label.text = level.ToString();
	}

	public void Refresh(int currentLevel)
	{
		Refresh(currentLevel, GetStarCount());
	}

	public void Refresh(int currentLevel, int starCount)
	{
		// Example with level 5: current level 3 gives Locked, 5 gives Active, and 8 gives Unlocked
		// with its stars; the Initialize trigger fires in every case.
		if (currentLevel < level)
			animator.SetInteger("State", (int)State.Locked);
		else if (currentLevel == level)
		{
			animator.SetInteger("State", (int)State.Active);
		}
		else if (currentLevel > level)
		{
			animator.SetInteger("State", (int)State.Unlocked);
			UpdateStarCount(false, starCount);
		}

		animator.SetTrigger("Initialize");
	}

	public void PlayAwardedAnim()
	{
		UpdateStarCount(true);
		animator.SetTrigger("Awarded");
	}

	public void PlayUnlockingAnim()
	{
		animator.SetTrigger("Unlock");
	}

	public void UpdateStarCount(bool playAwardedAnim)
	{
		UpdateStarCount(playAwardedAnim, GetStarCount());
	}

	public void UpdateStarCount(bool playAwardedAnim, int starCount)
	{
		// is3Star is only set here, for three stars, and other counts leave it as it was. The star
		// count is passed on to the SELevelStars component in every case.
		if (starCount == 3)
		{
			animator.SetBool("is3Star", starCount == 3);

			if (playAwardedAnim)
				animator.SetTrigger("Awarded");
		}

		stars.starCount = starCount;
		stars.Refresh(playAwardedAnim);
	}

	private int GetStarCount()
	{
		return 0;
	}

	private void OnClick()
	{
		if (UIAssistant.animationCount > 0)
			return;

		AudioAssistant.Shot("UIButton");
	}
}
