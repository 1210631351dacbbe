/*
 * Scales this object's transform, or an orthographic camera's size, by an amount read from an
 * AnimationCurve keyed on screen aspect ratio. Awake builds a curve with five keys from the
 * per-aspect scale fields and applies it once. Update applies it again each frame when
 * dynamicUpdate is set, and rebuilds the keys when ResetCurveNow is ticked. GetScaleLerp turns
 * width/height into a 0..1 curve time, both when keys are placed and when the screen is sampled,
 * and the sampled value is pushed away from 1 by curveMultiplier before use.
 */
using UnityEngine;
using SharedCore;

public class AspectScalarCurve : MonoBehaviour
	{
	/// <summary>
	/// Multiplies the sampled value's distance from 1: with the default 2.0, a sample of 1.2
	/// becomes 1.4 and a sample of 0.9 becomes 0.8.
	/// </summary>
	public float curveMultiplier = 2.0f;

	[Tooltip("Five keys... 1:3  1:2  9:16  3:4  1:1")]
	public AnimationCurve aspectToScale;
	[Tooltip("Tap this to re-generate keys now, from the 5 variables above")]
	public bool ResetCurveNow;
	[Tooltip("Fixed ratio for 1:3 (tallest)")]
	public float tallAspectLimit = 0.3334f;
	[Tooltip("Fixed ratio for 1:1 (widest)")]
	public float wideAspectLimit = 1.0f;
	public float Aspect_1_3_Scale = 1.0f;
	public float Aspect_1_2_Scale = 1.0f;
	public float Aspect_9_16_Scale = 1.0f;
	public float Aspect_3_4_Scale = 1.0f;
	public float Aspect_1_1_Scale = 1.0f;

	[Tooltip("this is auto-copied from the local scale when you add the component")]
	public Vector3 homeLocalScale = Vector3.one;

	[Tooltip("Set this true to update scale continuously for Editor testing")]
	public bool dynamicUpdate = false; // set to true for Edit mode testing
	/// <summary>
	/// Set by Init; while it is false, ProcessAspectCurve only runs Init and skips scaling for that
	/// call.
	/// </summary>
	private bool initDone = false;

	[Tooltip("Enable this to use for camera sizing instead of transform (you may need to disable MultiResolutionCameraFixer component)")]
	public bool UseForOrthoCamera = false;
	public Camera OrthoCam;
	/// <summary>
	/// Orthographic size used at scale 1; the adjusted curve value multiplies it.
	/// </summary>
	public float BaseOrthoCamSize_9_16 = 5.0f;

	void Awake()
		{
		// The order matters: Init makes sure a curve exists, ResetCurve replaces any serialized
		// keys with ones built from the scale fields, and only then is the scale applied.
		Init();
		ResetCurve();
		ProcessAspectCurve();
		}
	void Start()
		{
		if(UseForOrthoCamera == true)
			{
			if (OrthoCam == null)
				{
				OrthoCam = GetComponent<Camera>(); // for camera sizing mode only...
				}
			}

		if (UseForOrthoCamera == true)
			{
			// This only reports the conflict; the other component stays enabled and the scaling
			// still runs.
			MultiResolutionCameraFixer CamFixer = GetComponent<MultiResolutionCameraFixer>();
			if (CamFixer != null)
				{
				if(CamFixer.enabled == true) // bad, 2 of them
					{
					Log.Error("AspectScalarCurve being used for Ortho Camera mode, but gameObject still has MultiResolutionCameraFixer component on it !!! Panic !!");
					}
				}
			}
		}
	/// <summary>
	/// A null curve is replaced by a new keyed curve, and dynamicUpdate is turned off. initDone is
	/// true on every exit.
	/// </summary>
	void Init()
		{
		if (aspectToScale == null)
			{
			initDone = false;
			dynamicUpdate = false;
			aspectToScale = new AnimationCurve();
			ResetCurve();
			}
		if(initDone == false)
			{
			initDone = true;
			}
		}
	/// <summary>
	/// Keys are removed from the last index down, so the indices still to be removed stay valid as
	/// the key array shrinks.
	/// </summary>
	void RemoveKeys()
		{
		int keyCount = aspectToScale.keys.Length;
		for(int k = keyCount-1; k >=0 ; --k)
			{
			aspectToScale.RemoveKey(k);
			}
		}

	void AddKeyAspect(float scal, float wid, float hi)
		{
		// curve time is aspect (wide to tall)
		// 1:3 = 0.3333, 1:1 = 1.0

		float aspect = wid / hi;
		// Example for 9:16: 0.5625 becomes (0.5625 - 0.3334) / 0.6666, about 0.344.
		float curveTime = GetScaleLerp(aspect);
		
		Keyframe K = new Keyframe(curveTime, scal);
		aspectToScale.AddKey(K);
		}

	void ResetCurve()
		{
		Log.Message("AspectScalarCurve. ResetCurve(), adding animation curve, num keys="+ aspectToScale.keys.Length);
		if (aspectToScale == null)
			{
			aspectToScale = new AnimationCurve();
			}
		RemoveKeys();
		
		// Traced key times: 1:3 (0.3333 clamped to 0.3334) lands at 0, 1:2 at about 0.25, 9:16 at
		// about 0.344, 3:4 at 0.625, and 1:1 at 1.
		AddKeyAspect(Aspect_1_3_Scale, 1.0f, 3.0f);
		AddKeyAspect(Aspect_1_2_Scale, 1.0f, 2.0f);
		AddKeyAspect(Aspect_9_16_Scale, 9.0f, 16.0f);
		AddKeyAspect(Aspect_3_4_Scale, 3.0f, 4.0f);
		AddKeyAspect(Aspect_1_1_Scale, 1.0f, 1.0f);
		}

	void Update()
		{ 
		// to update in the editor for rapid testing
		if (ResetCurveNow == true)
			{
			// The flag is cleared before the rebuild, and the return skips the dynamic apply for
			// this frame.
			ResetCurveNow = false;
			ResetCurve();
			return;
			}
		if (dynamicUpdate == true)
			{
			ProcessAspectCurve();
			}
		}

	void ProcessAspectCurve()
		{
		if (initDone == false)
			{
			Init();	// for editor mode checks...
			return; 
			}
		float aspect = (float)Screen.width / (float)Screen.height;
		tallAspectLimit = 0.3334f;
		wideAspectLimit = 1.0f;
		// Any landscape screen (aspect above 1) clamps to time 1, so it uses the 1:1 key.
		float curveTime = GetScaleLerp(aspect);

		float s = aspectToScale.Evaluate(curveTime);

		// crank it up a bit (1.0 default)
		s = ((s - 1f) * curveMultiplier) + 1f;

		if(UseForOrthoCamera == true) // actually scale cam not object
			{
			if (OrthoCam == null)
				{
				OrthoCam = GetComponent<Camera>(); // for camera sizing mode only...
				}
			if (OrthoCam == null)
				{
				Log.Error("AspectScalarCurve On Camera, missing Camera reference");
				// Disabling the component stops Update from retrying the missing camera every
				// frame.
				enabled = false;
				return;
				}
			OrthoCam.orthographicSize = BaseOrthoCamSize_9_16 * s;
			}
		else
			{
			// Scaling starts from homeLocalScale rather than the current scale, so repeated calls
			// never compound.
			transform.localScale = homeLocalScale * s;
			}
		}
	private float GetScaleLerp(float aspect)
		{
		float t = Mathf.Clamp(aspect, tallAspectLimit, wideAspectLimit);

		// lerp must be
		//  0.0<=t<=1.0
		//  0.3333  to  1.0
		// we have that, so
		//  0.0<=t-0.3333<=0.6667  is 1/3rd of the width
		// then we divide that by 0.6667 to get us
		//  0.0<=(t-0.3333)/0.6667<=1.0
		//  5 clean keys at 0.0 , 0.25 , 0.5 , 0.75 , 1.0

		t = t - tallAspectLimit;
		// Divides by the width of the range (0.6666 at the fixed limits), so the result runs from
		// 0 at tallest to 1 at widest.
		t = t / (wideAspectLimit - tallAspectLimit);
		t = Mathf.Clamp01(t);
		return t;
		}
	}
