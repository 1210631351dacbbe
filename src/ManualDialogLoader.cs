/*
 * Loads a list of dialog panels under the canvas tagged ParentCanvasTag, deferring until
 * UIAssistant.main exists.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ManualDialogLoader : MonoBehaviour
{
	public List<DialogPanel> Panels;

	public bool SendPanelLoadEvent = false;

	public string ParentCanvasTag = "UI";


	//Messages
	void Awake()
	{
		Log.Message("AWAKE FROM THE DEEP!   " + GetType());

		// Loading waits until UIAssistant.main exists.
		var parentCanvas = GameObject.FindWithTag(ParentCanvasTag);

		// Without a tagged canvas nothing is loaded and only an error is logged.
		if (parentCanvas != null)
			StartCoroutine(LoadWhenReady(parentCanvas.transform));
		else
			Debug.LogError("parentCanvas is null!!    ParentCanvasTag=" + ParentCanvasTag);
	}

	private IEnumerator LoadWhenReady(Transform parent)
	{
		// Polls once per frame, then runs DoLoadDialogsSync as a nested coroutine, so this ends
		// only when that finishes.
		while (UIAssistant.main == null)
			yield return null;
		yield return StartCoroutine(UIAssistant.main.DoLoadDialogsSync(parent, this.Panels, SendPanelLoadEvent));
	}

	void ui_off()
	{
		// An object whose name contains UIField hides the scene object named Field instead of
		// itself.
		if (gameObject.name.Contains("UIField"))
		{
			var field = GameObject.Find("Field");
			if (field)
				field.SetActive(false);
		}
		else
			gameObject.SetActive(false);
	}
}
