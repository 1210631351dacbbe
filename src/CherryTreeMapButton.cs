/*
 * A map button click, unless map input is locked, runs the backend reachability flow; the server
 * time it passes validates the cherry tree state before the cherry tree dialog opens.
 */
using UnityEngine;

public class CherryTreeMapButton : MonoBehaviour
{
	public void OnButtonClick()
	{
		if (ControlAssistant.IsMapButtonInputLocked) return;
		ControlAssistant.BackTimeOut = 1f;

		TryShowCherryTree();
	}

	public static void TryShowCherryTree()
	{
		UIAssistant.main.DoBackendReachabilityPagesFlow(ShowCherryTreeDialog, null, true, false);
	}

	private static void ShowCherryTreeDialog(System.DateTime? serverTime)
	{
		MonoSingleton<CherryTree>.Instance.ValidateCherryTreeState(serverTime.Value);
		UIAssistant.Instance.ShowDialog(CherryTree.DialogName);
	}
}
