/*
 * Test-scene task UI driven by messenger events. Awake registers for the show and hide task events
 * and four button messages, loads every sequence sprite, and starts with the UI hidden. Showing
 * the UI fills in the task text, localized when a translation exists, and one button per sequence
 * in the current sequence's group. Any button press moves the controller's selector forward by one
 * and triggers the next sequence.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class TestSceneScriptHelper : MonoBehaviour {
	public TaleChapterData TaleChapterDatum;
	public Image[] TaskButtons;
	public Text TaskText;
	private TalesCutsceneController _currentTalesCutsceneController;

	void Awake() {
		_currentTalesCutsceneController = FindObjectOfType<TalesCutsceneController>();

		SharedCore.Messenger.AddListener(TalesManager.Events.OnShowTasksUI, ReactToShowTaskUi);
        SharedCore.Messenger.AddListener(TalesManager.Events.OnHideTasksUI, ReactToHideTaskUi);

        SharedCore.Messenger.AddListener("button1", ReactToTask1);
        SharedCore.Messenger.AddListener("button2", ReactToTask2);
        SharedCore.Messenger.AddListener("button3", ReactToTask3);
        SharedCore.Messenger.AddListener("button4", ReactToTask4);

		// Sprites are loaded here so that ReactToShowTaskUi can assign them without loading.
		if (TaleChapterDatum) {
			foreach (var sequenceData in TaleChapterDatum.Sequences) {
				sequenceData.LoadSprite();
			}
		}

		ReactToHideTaskUi();
	}

	void Update() {
		if (Input.GetKeyDown(KeyCode.LeftArrow)) {
			ReactToHideTaskUi();
		}
	}

	public void SetProgression(int seqSel) {
		_currentTalesCutsceneController.SequenceSelector = seqSel;
		_currentTalesCutsceneController.ForceSequenceToExit();
	}

	private void ReactToTaskButtonHit(int id) {
		// The selector is incremented before the advance is triggered, so the advance acts on the
		// next selector value.
		_currentTalesCutsceneController.SequenceSelector++;
		_currentTalesCutsceneController.OnTriggerAdvanceSequence();
	}

	private void ReactToShowTaskUi() {
		// Finds the sequence whose selector matches the controller's; when none matches, the text
		// stays empty and no buttons are shown.
		var currentSequenceData = TaleChapterDatum.Sequences.FirstOrDefault(seq => seq.SequenceSelector == _currentTalesCutsceneController.SequenceSelector);

		TaskText.transform.parent.gameObject.SetActive(true);
		TaskText.text = currentSequenceData != null ? currentSequenceData.TaskDescription : string.Empty;
        
		if (currentSequenceData != null && !string.IsNullOrEmpty(currentSequenceData.TaskDescription)) {
			string localizedTaskDescription = LocalizationManager.GetTermTranslation(currentSequenceData.TaskDescription);

			if (!string.IsNullOrEmpty(localizedTaskDescription)) {
				TaskText.text = localizedTaskDescription;
			}
		}

		if (currentSequenceData != null) {
			var taskSprites = new List<Sprite>();
			foreach (var sequenceData in TaleChapterDatum.Sequences) {
				// Buttons are filled in Sequences order for every sequence in the current group;
				// for example, three sequences in group 2 activate buttons 0 to 2.
				if (sequenceData.SequenceGroup == currentSequenceData.SequenceGroup) {
					taskSprites.Add(sequenceData.TaskButtonSprite);
				}
			}

			// TaskButtons needs at least as many entries as the group has sequences.
			for (int i = 0; i < taskSprites.Count; i++) {
				TaskButtons[i].gameObject.SetActive(true);
				TaskButtons[i].transform.parent.gameObject.SetActive(true);
				TaskButtons[i].sprite = taskSprites[i];
			}

		}

	}

	private void ReactToHideTaskUi() {
		TaskText.transform.parent.gameObject.SetActive(false);

		foreach (var t in TaskButtons) {
			t.gameObject.SetActive(false);
			t.transform.parent.gameObject.SetActive(false);
		}
	}

	void ReactToTask1() {
		ReactToTaskButtonHit(0);
    }

    void ReactToTask2() {
        ReactToTaskButtonHit(1);
    }

    void ReactToTask3() {
        ReactToTaskButtonHit(2);
    }

    void ReactToTask4() {
        ReactToTaskButtonHit(3);
    }

}
