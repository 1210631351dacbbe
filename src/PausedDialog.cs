/*
 * Handles the pause dialog's quit, settings and resume buttons.
 */
using SyleRex.TG;

public class PausedDialog : DialogPanel
{
	public void OnQuitButtonClick() {
		// Reports a quit event with the play count for the last level played and PathID 1 for the
		// main path or 0 otherwise, then asks for confirmation.
		TGLocalEvents.SubmitLevelQuitButton_Event(new TGLocalEvents.LevelQuitButton_EventData {
			AttemptsOnLevel = (long)ApiManager.Instance.GetGamesPlayedCount(ApiManager.Instance.UserData.LastLevelPlayedId, ApiManager.Instance.UserData.LastLevelPlayedEventType),
			PathID = (long)(Level.LastLevelTappedWasMainPath ? 1 : 0)
		});

		ChallengeAreYouSureDialog.ShowAllAreYouSureIfPossible(
			() => SessionAssistant.main.Quit(false) /*Yes*/,
			() => SessionAssistant.main.Quit(true) /*No*/
		);
	}

	public void OnSettingsButtonClick()
	{
		UIAssistant.main.ShowDialog("SettingsDialog");
	}

	public void OnResumeButtonClick()
	{
		// The dialog is hidden before the session continues.
		UIAssistant.Instance.HideDialog("PausedDialog");
		SessionAssistant.main.Continue();
	}

}
