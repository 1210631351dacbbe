/*
 * Animates a level's score bar slider toward the session score and awards stars as the bar crosses
 * section boundaries. The bar is split into three sections sized by the Inspector ratios, while
 * the score thresholds come from LevelProfile.Main. Update maps the score piecewise onto those
 * sections and eases the slider toward it. When the slider passes a boundary, Update raises
 * SessionAssistant.main.stars, plays a sound, invokes onStarGet and plays the star animations.
 * OnEnable resets the slider and the star visuals from the stars already earned. Stars follow the
 * eased slider and not the raw score, so they appear slightly after the score reaches a threshold.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Slider))]
public class ScoreBar : MonoBehaviour
{
	public float firstSectionRatio;

	public float secondSectionRatio;

	public float thirdSectionRatio;

	public FastSlider fastSlider;
	
	/// <summary>
	/// Starts as an empty handler so it can be invoked without a null check.
	/// </summary>
	public static Action<StarType> onStarGet = (StarType a) =>
	{};
	
	private float firstSliderRatio;
	private float secondSliderRatio;
	private float thirdSliderRatio;

	public GameObject star1_1;
	public GameObject star2_1;
	public GameObject star2_2;
	public GameObject star3_1;
	public GameObject star3_2;
	public GameObject star3_3;

	public GameObject starParticle1;
	public GameObject starParticle2;
	public GameObject starParticle3;
	
	private Slider slider;

	private float st1;
	private float st2;
	private float st3;

	private Animator _star1_1_Animator;
	private Animator _star2_1_Animator;
	private Animator _star2_2_Animator;
	private Animator _star3_1_Animator;
	private Animator _star3_2_Animator;
	private Animator _star3_3_Animator;

	private void Awake()
	{
		this.slider = base.GetComponent<Slider>();
		this.firstSliderRatio = this.firstSectionRatio;
		// Cumulative boundaries: with section ratios 0.4 and 0.3, the first two stars land at 0.4
		// and 0.7, and the third is fixed at 1.
		this.secondSliderRatio = this.firstSectionRatio + this.secondSectionRatio;
		this.thirdSliderRatio = 1f;
		
		_star1_1_Animator = star1_1.GetComponent<Animator>();
		_star2_1_Animator = star2_1.GetComponent<Animator>();
		_star2_2_Animator = star2_2.GetComponent<Animator>();
		_star3_1_Animator = star3_1.GetComponent<Animator>();
		_star3_2_Animator = star3_2.GetComponent<Animator>();
		_star3_3_Animator = star3_3.GetComponent<Animator>();
		
	}

	private void OnEnable()
	{
		// Without a session, the thresholds and visuals are left untouched.
		if(SessionAssistant.main == null) return;
			
		this.st1 = LevelProfile.Main.firstStarScore;
		this.st2 = LevelProfile.Main.secondStarScore;
		this.st3 = LevelProfile.Main.thirdStarScore;
		
		_star1_1_Animator.enabled = true;
		_star2_1_Animator.enabled = true;
		_star2_2_Animator.enabled = true;		
		_star3_1_Animator.enabled = true;
		_star3_2_Animator.enabled = true;
		_star3_3_Animator.enabled = true;
		
		// Stars already earned show as resting; the others show as off.
		_star1_1_Animator.Play(SessionAssistant.main.stars < 1 ? "Star Off" :  "Star Earned Resting");
		_star2_1_Animator.Play(SessionAssistant.main.stars < 2 ? "Star Off" :  "Star Earned Resting");
		_star2_2_Animator.Play(SessionAssistant.main.stars < 2 ? "Star Off" :  "Star Earned Resting");
		_star3_1_Animator.Play(SessionAssistant.main.stars < 3 ? "Star Off" :  "Star Earned Resting");
		_star3_2_Animator.Play(SessionAssistant.main.stars < 3 ? "Star Off" :  "Star Earned Resting");
		_star3_3_Animator.Play(SessionAssistant.main.stars < 3 ? "Star Off" :  "Star Earned Resting");

		starParticle1.SetActive(false);
		starParticle2.SetActive(false);
		starParticle3.SetActive(false);
		
		// The slider restarts empty, and stars already counted are not awarded again because stars
		// is already high enough.
		this.slider.value = 0f;
	}

	private void Update()
	{
		float fill = 0f;
		float score = (float)SessionAssistant.main.score;
		if (score >= this.st3)
		{
			fill = this.thirdSliderRatio;
		}
		else if (score >= this.st2)
		{
			// Example: thresholds 1000/2000/3000 with ratios 0.4, 0.3 and 0.3 give
			// secondSliderRatio 0.7, so a score of 2500 gives (500/1000)*0.3 + 0.7 = 0.85.
			fill = (score - this.st2) / (this.st3 - this.st2) * this.thirdSectionRatio;
			fill += this.secondSliderRatio;
		}
		else if (score >= this.st1)
		{
			fill = (score - this.st1) / (this.st2 - this.st1) * this.secondSectionRatio;
			fill += this.firstSliderRatio;
		}
		else
		{
			fill = score / this.st1 * this.firstSliderRatio;
		}
		// Moves at most 0.2 of the full bar per real second, regardless of time scale, so a full
		// fill takes at least five seconds.
		this.slider.value = Mathf.MoveTowards(this.slider.value, fill, Time.unscaledDeltaTime * 0.2f);
		this.UpdateFastSliderPercent(this.slider.value);
		// Checks run in order and each one sets stars to its own count, so one frame can award
		// more than one star.
		if (SessionAssistant.main.stars < 1 && this.slider.value >= this.firstSliderRatio)
		{
			SessionAssistant.main.stars = 1;
			AudioAssistant.Shot("StarScoreMilestone", 1f, 0, -1);

			onStarGet(StarType.First);

			_star1_1_Animator.enabled = true;
			_star1_1_Animator.Play("Star Earned");
			starParticle1.SetActive(true);
		}
		if (SessionAssistant.main.stars < 2 && this.slider.value >= this.secondSliderRatio)
		{
			SessionAssistant.main.stars = 2;
			AudioAssistant.Shot("StarScoreMilestone", 1f, 0, -1);

			onStarGet(StarType.Second);

			_star2_1_Animator.enabled = true;	
			_star2_2_Animator.enabled = true;				
			_star2_1_Animator.Play("Star Earned");
			_star2_2_Animator.Play("Star Earned");
			starParticle2.SetActive(true);
		}
		// thirdSliderRatio is 1, so the third star needs a completely full bar.
		if (SessionAssistant.main.stars < 3 && this.slider.value >= this.thirdSliderRatio)
		{
			SessionAssistant.main.stars = 3;
			AudioAssistant.Shot("StarScoreMilestone", 1f, 0, -1);
			
			onStarGet(StarType.Third);
			
			_star3_1_Animator.enabled = true;	
			_star3_2_Animator.enabled = true;				
			_star3_3_Animator.enabled = true;	
			
			_star3_1_Animator.Play("Star Earned");
			_star3_2_Animator.Play("Star Earned");
			_star3_3_Animator.Play("Star Earned");
			starParticle3.SetActive(true);
		}
	}

	public void UpdateFastSliderPercent(float fill01)
	{
		// FastSlider is optional and takes a percentage, for example 0.85 becomes 85.
		if(fastSlider != null) fastSlider.UpdateSliderPercent(fill01 * 100) ;
	} 
}
