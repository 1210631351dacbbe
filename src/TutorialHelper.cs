/*
 * Places a tutorial overlay: it finds a named target object, optionally under a named parent, and
 * each frame can move this object onto the target and rescale it to the target's width. Enabling
 * or disabling any instance sets the shared IsShowingTutorial flag. The static helpers find
 * children by name recursively, move a BackgroundDarkener's hole onto a target (converting between
 * cameras when needed), refresh the darkener, and fade a CanvasGroup in or out.
 */
using UnityEngine;

using System.Collections;

public class TutorialHelper : MonoBehaviour
{	
	[Tooltip("Name of the object to find, and focus the darkener onto")]
	public string targetObjectName = string.Empty;
	[Tooltip("Optional Name of the PARENT object to find, in case Object name is ambigious")]
	public string targetParentName = string.Empty;
	public bool followTargetPosition = false;
	public bool matchTargetBounds = false;
	public GameObject overlay_top;
	public GameObject overlay_bot;
	public GameObject overlay_lef;
	public GameObject overlay_rig;
	
	private GameObject target;
	private GameObject parent;
	
	/// <summary>
	/// Static, so one flag covers every instance; it follows whichever instance was enabled or
	/// disabled last.
	/// </summary>
	public static bool IsShowingTutorial { get; private set; }

	private void Start()
	{		
		GetTargetObject();
	}
	
	private void OnEnable()
	{
		IsShowingTutorial = true;
	}
	
	private void OnDisable()
	{
		IsShowingTutorial = false;
	}
	
	private void Update()
	{
		if(followTargetPosition)
		{
			if(target == null)
			{
				GetTargetObject();
			}			
			if(target == null)
			{
				// If the target still cannot be found, following is switched off so the lookup
				// does not repeat every frame.
				followTargetPosition = false;
				return;
			}
			RectTransform target_rect = target.GetComponent<RectTransform>();
			
			RectTransform this_rect = gameObject.GetComponent<RectTransform>();
			
			this_rect.position = target_rect.position;
		}
		
		if(matchTargetBounds)
        {
			MatchBoxBounds();
        }
	}

	private void GetTargetObject()
    {
		if (string.IsNullOrEmpty(targetObjectName))
        {
			Log.Warning("TutorialHelper null object name : targetObjectName" );
			return;
        }
		
		if (!string.IsNullOrEmpty(targetParentName))
        {
			parent = GameObject.Find(targetParentName);		
			// A named parent that cannot be found ends the search, and target keeps whatever value
			// it had.
			if(!parent)
			{
				Log.Warning("TutorialHelper could not find parent object :" + targetParentName );
				return;
			}
		}
		
		if(parent)
		{
			target = FindChildObject(parent.transform,targetObjectName);
		}else
		{
			target = GameObject.Find(targetObjectName);		
		}
		if (!target)
        {
			Log.Warning("TutorialHelper could not find target tutorial object :" + targetObjectName );
			return;
		}

	}
	
	/// <summary>
	/// Scales this object by the target's world width divided by the current hole width, which is
	/// the x-gap between the left overlay's bottom-right corner and the right overlay's bottom-left
	/// corner. Example: a target 200 wide and a hole 100 wide give scl 2, doubling localScale.
	/// </summary>
	private void MatchBoxBounds()
	{
		if(target == null)
		{
			GetTargetObject();
			
		}
		if (target == null)
        {
			return;
		}
		RectTransform target_rect = target.GetComponent<RectTransform>();
		Vector2 targetSize = target.GetComponent<RectTransform>().rect.size;
		Vector3 offset = target.GetComponent<RectTransform>().position;
		
		Vector3[] v = new Vector3[4];
		target_rect.GetWorldCorners(v);
		
		Bounds b = new Bounds(v[0], Vector3.zero);
		b.Encapsulate(v[0]);
		b.Encapsulate(v[1]);
		b.Encapsulate(v[2]);
		b.Encapsulate(v[3]);
		Vector3 boxCenter = b.center + offset;
		
		// we should have the actual center of the box now, but I can't seem to get the actual corners of the darkener itself.
		// the darkener moves in small pixels which make box normalization a bit tricky.
		
		Vector3 newSize = Vector3.zero;
		Vector3[] vr = new Vector3[4];
		overlay_lef.GetComponent<RectTransform>().GetWorldCorners(vr);
		Vector3 Lp = vr[3];
		overlay_rig.GetComponent<RectTransform>().GetWorldCorners(vr);
		Vector3 Rp = vr[0];
		
		Bounds bz = new Bounds(Lp, Vector3.zero);
		bz.Encapsulate(Lp);
		bz.Encapsulate(Rp);
		
		float scl = b.size.x / bz.size.x;
		
		RectTransform this_rect = this.GetComponent<RectTransform>();
		
		if (scl != 1f)
        {
			this.transform.localScale *= scl;;

		}
		
	}
	
	
	/// <summary>
	/// Direct children are checked before any deeper level; below that the search goes child by
	/// child, so a match in an earlier child's subtree wins over a shallower one in a later
	/// subtree.
	/// </summary>
	public static GameObject FindChildObject(Transform tr, string name)
	{
		foreach (Transform child in tr)
		{
			if (child.name==name)	{	return child.gameObject;	}
		}
		foreach (Transform child in tr)
		{
			Transform trr;
			if ( (trr = FindChildTransform(child,name)) != null) {return trr.gameObject;}

			
		}
		return null;
		
	}
	
	public static Transform FindChildTransform(Transform tr, string name){
		
		foreach (Transform child in tr)
		{
			if (child.name==name)	{	return child;	}
		}
		foreach (Transform child in tr)
		{
			Transform trr;
			if ( (trr = FindChildTransform(child,name)) != null) {return trr;}
			
		}
		return null;
	}
	
	public static bool TargetDarkenerPosition(GameObject tutorialObject,string targetGameObjectName, bool sameSpace){

		// GameObject.Find searches the whole scene by name and only finds active objects.
		return TargetTutorialPosition(tutorialObject, UnityEngine.GameObject.Find(targetGameObjectName), sameSpace);
	}

	/// <summary>
	/// TargetDarkenerPosition for a target already at hand.
	/// </summary>
	public static bool TargetTutorialPosition(GameObject tutorialObject, GameObject targetGO, bool sameSpace){

		// Returns false without moving anything when either object or the darkener is missing;
		// only the hole's x and y change, and its z is kept.
		if (targetGO == null || tutorialObject == null)	{	return false;	}
		
		BackgroundDarkener darkener = tutorialObject.GetComponentInChildren<BackgroundDarkener>();
		if (darkener == null) {return false;}
		
		Transform t = darkener.holeRectTransform.transform;
		if (sameSpace)
		{
			Vector3 v = t.position;
			v.x = targetGO.transform.position.x;
			v.y = targetGO.transform.position.y;
			t.position = v;
		}else
		{
			// Projects the target through the region camera to screen space and back through
			// MapUICamera; without MapUICamera the hole is not moved, but the method still returns
			// true.
			GameObject MapUICamera = UnityEngine.GameObject.Find("MapUICamera");
			Camera mc = MonoService<RegionManager>.Instance.CurrentCamera;
			if (MapUICamera != null)
			{
				Camera UICamera = MapUICamera.GetComponent<Camera>();
				Vector3 np = mc.WorldToScreenPoint(targetGO.transform.position);
				np =  UICamera.ScreenToWorldPoint(np);
				Vector3 v = t.position;
				v.x = np.x;
				v.y = np.y;
				t.position = v;
			}
		}
		UnityEngine.Debug.LogFormat("<color=cyan> TargetTutorialPosition Done OK </color>" + tutorialObject.name + "  " + targetGO.name);
		return true;	


	}
	
	public static void RefreshDarkenerAfterMove(GameObject tutorialObject){

		BackgroundDarkener darkener = tutorialObject.GetComponentInChildren<BackgroundDarkener>();
        if (darkener != null)
        {
			darkener.UpdateDarkener();
		}
	}
	
	
	/// <summary>
	/// Lays the darkener out again and moves its hole onto its own target, when it names one.
	/// </summary>
	public static void UpdateDynamicDarkener(GameObject tutorialObject){

		// Passing true also finds a darkener on inactive children, which RefreshDarkenerAfterMove
		// does not.
		BackgroundDarkener darkener = tutorialObject.GetComponentInChildren<BackgroundDarkener>(true);
		if (darkener != null)
		{
			darkener.UpdateDarkener();
			darkener.CheckAutoPositionHole();
		}
	}

	public static IEnumerator FadeIn(CanvasGroup canvasGroup, float fadeDuration)
	{
		float timer = 0f;
		
		while (timer < fadeDuration)
		{
			timer += Time.deltaTime;
			// Lerp clamps its t to 0..1, so the last frame sets alpha to exactly 1; a zero
			// duration skips the loop and leaves alpha unchanged.
			canvasGroup.alpha = Mathf.Lerp(0f, 1f, timer / fadeDuration);
			yield return null;
		}
	}
	public static IEnumerator FadeOut(CanvasGroup canvasGroup, float fadeDuration)
	{
		// UI input stays disabled for the whole fade and is turned back on only when the loop runs
		// to its end.
		ControlAssistant.main.DisableUIInput();
		
		float timer = 0f;
		
		while (timer < fadeDuration)
		{
			timer += Time.deltaTime;
			canvasGroup.alpha = Mathf.Lerp(1f, 0f, timer / fadeDuration);
			yield return null;
		}
		ControlAssistant.main.EnableUIInput();
	}

	
	
	
}
