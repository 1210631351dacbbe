using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GraphicsHelper : MonoService<GraphicsHelper>
{
	// device config and setting =================================
	public bool slowOldDevice; // IOS 5, Android Gingerbread or less.  Test result of deviceYearClass for IOS 5 is 2010.
	public bool Enable_Droid_Upscale;
	public bool Enable_IOS_Upscale;

	// IOS = 60. Android GB = 30.   But should also depend on year class.
	// testing shows that Android (rest!) is 2010 year class. Checked 2 gingerbread android devices.
	public int FPS_target = 60;

	public int YearClassDevice = 2017;
	public int EditorYearClassDevice = 2017;
	// ============================================================


	// UI properties
	public bool UseBackgroundBake = true;
	public Texture backGroundImage;
	public bool UseFakeBoardTransparency = false;
	public static bool CheckUseBackgroundBake => MonoService<GraphicsHelper>.HasInstance() && MonoService<GraphicsHelper>.Instance.UseBackgroundBake;

    public static bool CheckUseFakeBoardTransparency => MonoService<GraphicsHelper>.HasInstance() && MonoService<GraphicsHelper>.Instance.UseFakeBoardTransparency;

    // Should we enable typical lower end features? -> not supported
    public static bool CheckSlowOldDevice => MonoService<GraphicsHelper>.HasInstance() && MonoService<GraphicsHelper>.Instance.slowOldDevice;
    //------------------------------------------------------------

    // Class vars
    [HideInInspector]
    public bool GotNotch;
	[HideInInspector]
	public bool upScaled;
	GameObject UIFieldLoader;
	GameObject Field;
	GameObject UIField;
	GameObject FieldBackground;
	GameObject backDropImage;
	GameObject BakeBackGround;
	GameObject slots;
	bool fadeState;
	//-------------------------

	void Awake()
	{
		base.Awake();
		SetupQuality();
		GotNotch = false;  // lob-4-sprint: fix notch crash
	}

	private void Start()
	{
		Invoke("CleanLoadingImage", 6f);
	}

	void OnEnable()  // lob-4-sprint: fix notch crash
	{
		GotNotch = false;
	}

	public void CleanLoadingImage(float wait)
	{
		Invoke("CleanLoadingImage", wait);
	}

	void CleanLoadingImage()
	{
		if (backGroundImage)
		{
			Log.Message("Clean up CK Title screen image from memory, " + backGroundImage.name);
			HideFlags hide = backGroundImage.hideFlags;
			hide = HideFlags.None;
			backGroundImage.hideFlags = hide;
			backGroundImage = null;
			Resources.UnloadUnusedAssets();
		}
	}

	//////////////////////////////////
	void SetupQuality() // lob-4-sprint: repository init
	{
		setTargetFPS(FPS_target);  // could be Android issue - may need to push to 60 on some devices

		YearClassDevice = deviceYearClass.YearClass.DeviceYearClass;

		#if UNITY_EDITOR
		YearClassDevice = EditorYearClassDevice;
		#endif

		if (YearClassDevice <= 2014) // outdated  - dont set Gen2 devices this low perf. testing shows we are above this value _2012_5Gen)
			slowOldDevice = true;
		else
			slowOldDevice = false;

		Log.Message("slowOldDevice=" + slowOldDevice);
		Log.Message("EnableUpscaleDroid=" + Enable_Droid_Upscale + "    EnableUpscaleIOS=" + Enable_IOS_Upscale);
		Log.Message("QQQ SetupQuality()  YearClassDevice=" + YearClassDevice + "   FPS=" + FPS_target);
	}

	/// <summary>
	/// lob-4-sprint: fps active control
	/// </summary>
	/// <param name="targ"></param>
	/// <param name="idleSlow"></param>
	public void setTargetFPS(int targ, bool idleSlow = false)
	{
		if (targ <= 0)
			targ = FPS_target;

		QualitySettings.vSyncCount = 0;
		Application.targetFrameRate = targ;
	}

	public void RestoreBakeBackdrop(float wait = 0.25f)
	{
		if (BakeBackground.Instance && !BakeBackground.Instance.BakedSuccessFadeEnabled)
			return;

		if (!BakeBackGround)
		{
			Log.Warning("RestoreBakeBackdrop() null refs, ignoring");
			return;  // RestoreBakedBackdrop called too many times
		}


		if (!fadeState) // ignore restore if we dont have to.  owned by GraphicsHelper
			return;

		StartCoroutine(RestoreBakeBackdropWait(wait));
	}

	IEnumerator RestoreBakeBackdropWait(float wait)
	{
		yield return new WaitForSeconds(wait);

		Canvas can = UIField.GetComponent<Canvas>();
		can.sortingLayerName = "Background";

		BakeBackGround.SetActive(true);
		slots.SetActive(true);
		Field.SetActive(true);


		backDropImage.layer = LayerMask.NameToLayer("Default");  // ignore deregister fade task
		backDropImage.SetActive(true);

		Image img = backDropImage.GetComponent<Image>();
		img.color = Color.white;

		can = backDropImage.GetComponent<Canvas>();
		if (can)
		{
			can.overrideSorting = false;
		}
		fadeState = false;
	}

	/// <summary>
	/// In Game, To Game Scene, Cache Load, Level Load transistion effect
	/// </summary>
	/// <param name="fadeTime"></param>
	public void UnBakeBackdropFade(float fadeTime = 0.5f)
	{
		if (BakeBackground.Instance && !BakeBackground.Instance.BakedSuccessFadeEnabled)
			return;

		// attempt transition to new level
		StartCoroutine(ModifyBakedBackdrop(fadeTime));
	}

	public void PrepareForBakedUnfade()
	{
		if (UIFieldLoader == null)
			UIFieldLoader = GameObject.Find("UIFieldLoader");

		if (Field == null)
			Field = GameObject.Find("Field");

		if (UIField == null)
			UIField = GameObject.Find("UIField(Clone)");

		if (FieldBackground == null)
			FieldBackground = GameObject.Find("FieldBackground");

		if (backDropImage == null && FieldBackground != null)
		{
			backDropImage = FieldBackground.transform.GetChild(0).gameObject;
		}

		if (BakeBackGround == null)
			BakeBackGround = GameObject.Find("BakeBackGround");

		slots = GameObject.Find("Slots");
	}

	IEnumerator ModifyBakedBackdrop(float fadeTime)
	{
		PrepareForBakedUnfade();

		if (UIFieldLoader != null)
		{
			if (FieldBackground == null)
				FieldBackground = UIFieldLoader.transform.Find("FieldBackground").gameObject;

			if (Field == null)
				Field = UIFieldLoader.transform.Find("Field").gameObject;

			yield return null;

			if (UIField == null)
				UIField = UIFieldLoader.transform.Find("UIField").gameObject;

			if (FieldBackground == null)
				FieldBackground = UIFieldLoader.transform.Find("FieldBackground").gameObject;
		}

		if (backDropImage == null)
		{
			backDropImage = FieldBackground.transform.GetChild(0).gameObject;
		}

		yield return null;
		Canvas can = UIField.GetComponent<Canvas>();
		can.sortingLayerName = "UIBlocker";

		can = backDropImage.GetComponent<Canvas>();
		if (can)
		{
			can.overrideSorting = true;
			can.sortingLayerName = "Preloader";  // cover UIFieldLoader
		}


		Field.transform.parent.gameObject.SetActive(true);
		FieldBackground.SetActive(true);
		FieldBackground.GetComponent<DialogPanel>().SetVisible(true, true);
		backDropImage.SetActive(true);
		backDropImage.layer = LayerMask.NameToLayer("Default"); // ignore deregister fade task

		Image img = backDropImage.GetComponent<Image>();
		img.enabled = true;

		float time = 0f;
		Color col = Color.gray;


		if (BakeBackground.Instance)
		{
			col = BakeBackground.Instance.BakedFadeToColor;
		}

		col.a = 0f;
		img.color = col;

		while (time < fadeTime)
		{
			backDropImage.SetActive(true);
			time += Time.deltaTime;

			float alf = Mathf.Clamp01(time / fadeTime);

			col.a = alf;
			img.color = col;
			yield return null;  // until next new render frame
		}

		col.a = 1f;
		img.color = col;

		// all steps are to restore state, but also help prepare two or more simultaneous fast level loads that can still free intra-level backgrounds.
		// How ever heap intolerance to two levels, (mis use of game modes)
		BakeBackGround.SetActive(false);
		slots.SetActive(false);
		Field.SetActive(false);

		backDropImage.layer = LayerMask.NameToLayer("Default");  // ignore deregister fade task
		backDropImage.SetActive(true);

		can = UIField.GetComponent<Canvas>();
		can.sortingLayerName = "Background";

		can = backDropImage.GetComponent<Canvas>();
		if (can)
		{
			can.overrideSorting = false;
			can.sortingLayerName = "Default";
		}
		fadeState = true;
	}
}
