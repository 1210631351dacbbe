using UnityEngine;

public class Claude3d : MonoBehaviour 
{
	public Canvas[] MyTappbleCanvasObjects;

	public GameObject MyShadow;

	/// <summary>
	/// The tagged object that holds this Claude; a render copy takes its tag off.
	/// </summary>
	public GameObject MyClaudeHolder;

	public static string ClaudeMapWasTapped = "ClaudeMapWasTapped";

	void Start()
	{}


	void OnEnable()
	{
		// Runs on every enable, so each re-enable binds the canvases to the current map camera
		// again.
		DoMapOrUIsetup();
	}

	void OnDisable()
	{
	}

	//If Claude is on a map, we set world camera to the map camera.
	void DoMapOrUIsetup()
	{
		// Camera setup runs only when no session exists or none is playing, which is the map case.
		if (SessionAssistant.main==null || SessionAssistant.main.isPlaying == false)
		{
			if (MyTappbleCanvasObjects!=null)
			{
				Camera cam=null;						
				GameObject mapCam = GameObject.FindGameObjectWithTag("MapCamera");
				if (mapCam!=null)
				{cam =  mapCam.GetComponent<Camera>();}
				// Accepts the tagged camera only if its name contains "region", ignoring case.
				// Otherwise the error below is logged.
				if (cam!= null && cam.name.ToLower().Contains("region"))
				{
					for (int i=0;i<MyTappbleCanvasObjects.Length;i++)
						{MyTappbleCanvasObjects[i].worldCamera = cam;}
					return;
				}
			}
			Log.Error("Claude cloud not find region camera");
		}
	}

	public void UpdateProgressBar(int fromVal, int toVal)
	{Debug.LogFormat ("<color=orange> TODO Claude3d, UpdateProgressBar from:to </color>" + fromVal + ":" + toVal);}

	public void EnableMyShadow(bool onOff)
	{
		if (MyShadow!=null)
		{MyShadow.SetActive(onOff);}
	}

	public void OnClaudeTapped()
	{
		Log.Message("User Tapped Claude");
		// The map-tap message goes out before the tutorial message.
		SharedCore.Messenger.Broadcast (ClaudeMapWasTapped);
		//lets the tutorial react when Claude is tapped
		SharedCore.Messenger.Broadcast (NPCState.OnChallengeTutorialClickButton);

	}
}
