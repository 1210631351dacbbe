/*
 * Shows the session score as text, counting smoothly from the value at enable time toward the live
 * score.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class ScoreCounter : MonoBehaviour
{
	private Text label;

	private float target;

	private float current;
	
	private void Awake()
	{
		this.label = base.GetComponent<Text>();
	}

	private void OnEnable()
	{
		this.current = (float)SessionAssistant.main.score;
	}

	private void Update()
	{
		this.target = (float)SessionAssistant.main.score;
		// Speed scales with the level's third-star score at 30% of it per real second, for example
		// 3000 gives 900 points a second.
		this.current = Mathf.MoveTowards(this.current, this.target, Time.unscaledDeltaTime * (float)LevelProfile.Main.thirdStarScore * 0.3f);
		this.label.text = Mathf.RoundToInt(this.current).ToString();
	}
}
