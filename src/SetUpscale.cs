/*
 * Starts the game by optionally lowering the screen resolution to three quarters of native before
 * loading the Preloader scene. Awake goes straight to loading on screens narrower than
 * minSizeUpscale. Otherwise Update waits a few frames and calls InitUpscale once; after the
 * resolution change, or a two-second timeout in the coroutine, it either loads the scene or fades
 * ImageToFade in over fadeTime and then loads. LoadGame destroys the listed objects and this
 * object too.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


public class SetUpscale : MonoBehaviour
{

	public Camera cam;					// camera this script is attached to.
	public int minSizeUpscale=800;		// min res for upscale script
	public bool DoFadeIn;				// fadein image while upscaling.
	public Image ImageToFade;		
	public float fadeTime=5f;		
	public bool showFadeInEditor=true;
	public GameObject[] DestroyMeAfterUpscale;
	private bool done;
	private float fadeTimer;
	private int frameWait=3;			// wait for everything to call awake() etc.
	private bool upscaleDone;
	private int targWid;

	
	void Awake(){	
		
		QualitySettings.vSyncCount = 2;			// same as 30 fps
		
		if (cam == null){
			cam = GetComponent<Camera>();
		}
		if (cam==null){
			 cam = Camera.main;
		}
		
		if (Screen.width<minSizeUpscale){
			Log.Message("xxxxxxxxxxxxxx UPSCALE, not upscaling screen size too small, wid=" + Screen.width + "  min=" + minSizeUpscale );
			// Marking done keeps Update from ever calling InitUpscale while the scene load is
			// pending.
			done=true;
			LoadGame();
			return;
		}
		return;
	}
	
	
	// Update is called once per frame
	public void Update () {
	
		// The fade starts only once upscaling is done. dt is capped at 0.04, so a long frame
		// advances alpha by at most 0.04/fadeTime, which is 0.008 with the default 5 seconds.
		if (DoFadeIn && upscaleDone && fadeTimer<fadeTime){
			cam.enabled=true;
				float dt = Time.deltaTime;
				if (dt>0.04f) dt = 0.04f;
			fadeTimer += dt;
			float a = fadeTimer/fadeTime;
			a = Mathf.Clamp01(a);
			Color col = ImageToFade.color;
			col.a = a;
			ImageToFade.color = col;
			
			if (a >= 1f){
				done = true;		// exit.
				LoadGame();
			}
			return;
		}
		
		// allow things to be awake and stuff before calling upscale.
		if (frameWait>0){
			frameWait-- ;
			return;
		}
		
		
		if (!done){
			done = true;			
			InitUpscale();
		}
		return;
	}
	
	void InitUpscale(){

		Log.Message( "xxxxxxxxxxxxxx UPSCALE, Native resolution = " + Screen.width + " x " + Screen.height );
		Log.Message( "xxxxxxxxxxxxxx UPSCALE, res must be Y >= " + minSizeUpscale );
		double aspect = ((double)Screen.width / (double)Screen.height);

		// Example: 1920x1080 becomes 1440x810. The 640 floor applies only when three quarters
		// would drop below 640 on a wider screen: 800x480 gives 600, raised to 640 with height
		// 640/1.667 = 384.
		int newWid = Screen.width * 3 / 4;
		int newHgt = Screen.height * 3 / 4;
		if (newWid < 640 && Screen.width > 640){
			newWid = 640;
			newHgt = (int)(newWid / aspect);
		}

		// When the width would not change, no switch is made and the flow goes straight to loading
		// or fading.
		if (newWid != Screen.width){
			Log.Message( "xxxxxxxxxxxxxx UPSCALE SETUP. current resolution = " + Screen.width + " x " + Screen.height );
			Screen.SetResolution (newWid, newHgt, true);
			cam.rect = new Rect(0,0,1f,1f);
			targWid = newWid;
			StartCoroutine("waitUpscaleDoneOrTimeOut" );
			return;
		}

		if (!DoFadeIn){
			LoadGame();
			return;
		}
		cam.enabled = true;
		upscaleDone = true;
	}
	
	void LoadGame(){
		Log.Message( "xxxxxxxxxxxxxx UPSCALE EXIT. LoadGame scene 'Preloader' " );		

		if(DestroyMeAfterUpscale.Length > 0)
	    {
	        for(int i = 0; i < DestroyMeAfterUpscale.Length; i++)
	        {
				if(DestroyMeAfterUpscale[i] != null)
				{
		            Destroy(DestroyMeAfterUpscale[i]);
				}
	        }
	    }

		SceneManager.LoadScene("Preloader");
		Destroy(gameObject);
	}
	
	IEnumerator waitUpscaleDoneOrTimeOut(){
		float timeOut=2f;
		// Polls once per frame until Screen.width reports the target, re-applying the camera rect
		// each time, and gives up after about two seconds of accumulated frame time.
		while ((targWid != Screen.width) && (timeOut >= 0f)){
			cam.rect = new Rect(0,0,1f,1f);		// if it is set before change res - does nothing, must wait another frame before mapping.
			 timeOut -= Time.deltaTime;
			 yield return null;
		}
		
		if (timeOut <= 0){
			 Log.Message( "xxxxxxxxxxxxxx UPSCALE SETUP. FAILED timed out" );
		}else{
			 Log.Message( "xxxxxxxxxxxxxx UPSCALE SETUP. Scaled resolution = " + Screen.width + " x " + Screen.height );
		}
		upscaleDone=true;
		if (!DoFadeIn)
			LoadGame();
	}
}
