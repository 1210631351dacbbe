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

		// UIAssistant.main must already exist during this Awake.
		var parentCanvas = GameObject.FindWithTag(ParentCanvasTag);

		if (parentCanvas != null)
			StartCoroutine(UIAssistant.main.DoLoadDialogsSync(parentCanvas.transform, this.Panels, SendPanelLoadEvent));
		else
			Debug.LogError("parentCanvas is null!!    ParentCanvasTag=" + ParentCanvasTag);
	}

	void ui_off()
	{
		// Objects named with "UIField" hide the scene's "Field" object instead of themselves.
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
