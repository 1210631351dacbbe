/// <summary>
/// Contract for a screen that is shown with a variable-length list of untyped arguments.
/// </summary>
internal interface ICpanelParametric
{
	void ShowScreen(params object[] input);
}
