/*
 * Loads each listed dialog bundle reference through UIAssistant when the scene starts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ManualDialogBundleLoader : MonoBehaviour
{
	public List<AssetByGuidBundleReference> Panels;

	public bool SendPanelLoadEvent = false;

	public string ParentCanvasTag = "UI";

	/// <summary>
	/// Runs as a coroutine: waits frames until UIAssistant.main exists, stops with an error if no
	/// object carries ParentCanvasTag, then loads the panels one by one.
	/// </summary>
	protected virtual IEnumerator Start()
	{
		if (UIAssistant.main == null)
		{
			Debug.LogError("UIAssistant.main == null. Loading order problem found. Waiting for UIAssistant instance");

			yield return new WaitWhile(() => UIAssistant.main == null);
		}

		var parentCanvas = GameObject.FindWithTag(ParentCanvasTag);

		if (parentCanvas == null)
		{
			Debug.LogError($"Can't find canvas with tag {ParentCanvasTag}");
			yield break;
		}

		foreach (var panel in Panels)
		{
			// Null entries are logged and skipped so the remaining panels still load.
			if (panel == null)
			{
				Debug.LogError($"ManualDialogBundleLoader null entry found. Please fix null reference.");
				continue;
			}

			UIAssistant.Instance.LoadDialogPanelSync(panel);
		}
	}
}
