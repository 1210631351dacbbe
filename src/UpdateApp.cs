/*
 * Handles the buttons of an app update popup: one opens a store page, and the other closes the
 * popup and broadcasts that the update prompt is done.
 */
using UnityEngine;


public class UpdateApp : MonoBehaviour {


    const string pathUpdateIos      = "itms-apps://itunes.apple.com/app/charm-king/id768769263?mt=8";
    const string pathUpdateDroid    = "market://details?id=net.sylerex.charmking";
    const string pathUpdateAmazon   = "amzn://apps/android?p=net.sylerex.charmking8";
    const string fallbackURL        = "https://www.sylerex.com/en-us/games";

	void OnEnable()
	{
        // Turns UI input back on whenever the popup appears.
        ControlAssistant.main.EnableUIInput();
    }

    [JetBrains.Annotations.UsedImplicitlyAttribute]
	public void updateApplication()
	{
        AudioAssistant.Shot("UIButton");

		string path = string.Empty;
        Log.Message("UpdafallbackURLte Application button pressed... ");
        // The Android store path is used on every platform.
        path = pathUpdateDroid;

        Log.Message("Update application button, path ="+path);

        if (path != string.Empty) {
            Application.OpenURL(path);
        }
    }

    [JetBrains.Annotations.UsedImplicitlyAttribute]
    public void OnNotNow()
	{
        AudioAssistant.Shot("UIButton");
        HideMe();
    }
     

	void HideMe()
	{
	    // Listeners hear OnUpdateGameVersionDone before the popup is hidden.
	    SharedCore.Messenger.Broadcast("OnUpdateGameVersionDone");
        Log.Message("CloseDialog " + this.name + " User selected 'Not Now'"); 
	    UIAssistant.main.HideCurrentPopup();	    	
	}
}
