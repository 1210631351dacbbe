/// <summary>
/// Dialog that may unload only once Facebook is initialized and logged in.
/// </summary>
public class FBConnectDialog : DialogPanel 
{
	public override bool CanUnload() { return MonoService<FacebookAssistant>.Instance.IsInitializedAndLoggedIn(); }
}
