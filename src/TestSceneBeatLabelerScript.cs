/*
 * Test-scene overlay that labels the chapter, sequence and beat now playing and shows a progress
 * bar for the current animator state. Awake finds the cutscene controller and the animator whose
 * name contains "Chapter". Every frame, Update reads layer 0 of that animator to refresh the label
 * and the bar.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class TestSceneBeatLabelerScript : MonoBehaviour {
	private Text _beatLabelText;
	private string _chapter;
	private string _sequence;
	private string _beat;
	private TalesCutsceneController _currentTalesCutsceneController;
	private Animator _currentTalesCutsceneControllerAnimator;
	private RectTransform _beatProgressBar;
	private Image _beatProgressColor;
	private float _pY;

	void Awake() {
		_beatLabelText = GetComponentInChildren<Text>();
		_beatProgressBar = transform.Find("Progress").gameObject.GetComponent<RectTransform>();
		_beatProgressColor = transform.Find("Progress").gameObject.GetComponent<Image>();

		_pY = _beatProgressBar.anchorMax.y;

		_currentTalesCutsceneController = FindObjectOfType<TalesCutsceneController>();

		_chapter = "_";

		Animator[] animators = FindObjectsOfType<Animator>();
		foreach (var animator in animators) {
			if (animator.name.Contains("Chapter")) {
				_currentTalesCutsceneControllerAnimator = animator;
				// The chapter label is the text after the last 'r' in the animator's name; when
				// several animators match, the last one found wins.
				var stuff = animator.name.Split('r');
				_chapter = stuff[stuff.Length-1];
			}
		}
	}

	void Update () {
		string beat = "beat___";
		// The sequence is shown 1-based and zero-padded, so selector 0 reads "01".
		_sequence = (_currentTalesCutsceneController.SequenceSelector+1).ToString().PadLeft(2,'0');

		var clipInfo = _currentTalesCutsceneControllerAnimator.GetCurrentAnimatorClipInfo(0);
		if (clipInfo.Length > 0) {
			beat = clipInfo[0].clip.name;
		}

		// The bar's right anchor runs from 0.5 at normalizedTime 0 to 1.0 at 1, and it turns green
		// once the state's first loop is complete.
		_beatProgressBar.anchorMax = new Vector2(0.5f + (_currentTalesCutsceneControllerAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime / 2), _pY);
		_beatProgressColor.color = _currentTalesCutsceneControllerAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1 ? Color.blue : Color.green;

		// The beat label is the part of the clip name after its last 't'.
		_beat = beat.Split('t')[beat.Split('t').Length-1];

		_beatLabelText.text = string.Format("C:{0} | S:{1} | B:{2}", _chapter, _sequence, _beat );
	}

}
