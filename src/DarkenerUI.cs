/*
 * Opens and closes the popup registered as "Darkener" through UIAssistant.
 */
using UnityEngine;

public class DarkenerUI : DialogPanel
{
	public static string DialogName = "Darkener";

	public static void Show()
	{
		UIAssistant.main.ShowPopup(DialogName);
	}

	public static void Hide()
	{
		UIAssistant.main.HidePopup(DialogName);
	}
}
