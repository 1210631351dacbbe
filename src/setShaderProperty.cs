/*
 * Writes one float and one color property of a material, taken from inspector settings or from the
 * public setters, and also runs in edit mode. The material can first be replaced by a private copy
 * assigned to the first available Image, SpriteRenderer or Renderer. The clone flag is cleared
 * after one attempt, so all later writes go to that copy. Update derives the float from time or
 * world position, applies presets once on request, and pushes values every frame when asked.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class setShaderProperty : MonoBehaviour {

	[Tooltip ("check this if you want to use a cloned material (otherwise shared)")]

	public bool cloneMaterialToImage = true;

	[Tooltip ("Target Material to Control")]

	public Material mat;
	[Tooltip ("target image for the cloned material")]

	public Image img;
	[Tooltip ("target sprite renderer for the cloned material")]

	public SpriteRenderer sprRend;

	[Tooltip ("target renderer for the cloned material (if neither of above two work)")]

	public Renderer rendr;

	[Tooltip ("shader's target color to set")]

	public Color propertyColor;
	[Tooltip ("shader's target color property name to set")]

	public string propertyColorName = "none";
	[Tooltip ("shader's target property name for float value to set")]

	public string propertyFloatName = "none";
	[Tooltip ("use this to speed up, slow down, or reverse time. default = 1.0")]
	
	public float timeMul = 1;

	[Tooltip ("shader's target float value")]

	public float propertyFloatValue = 0;

	[Tooltip ("check this box, to set the paramater on startup")]

	public bool setValueOnStart = false;
	[Tooltip ("check this box, to set the color paramater on startup")]

	public bool setColorOnStart = false;

	public bool updateOnce = false;

	[Tooltip ("check this box, to have the paramater sent every frame (e.g. for _time)")]

	public bool sendFloatEveryFrame = false;

	[Tooltip ("check this box, to have the script send current system time")]

	public bool isFloatTime = false;
	[Tooltip ("use this to send world Y of the gameObject")]

	public bool sendWorldY = false;
	[Tooltip ("use this to send world X of the gameObject")]

	public bool sendWorldX = false;
	[Tooltip ("use this to send the color property every frame")]

	public bool setColorContinuously = false;
	/// <summary>
	/// Time accumulated for isFloatTime mode, scaled by timeMul; it is never reset here.
	/// </summary>
	private float timer;
	[Tooltip ("use this to have this script run during editor, for testing")]

	public bool UpdatePropertyInEditor = false;
	
	void Start () {
		// With no material nothing is cloned, and both setters also return early.
		if (mat == null) {
			Log.Error("setShaderProperty() material is null !  object =" + this.gameObject.name);
			return;
		}

		if (cloneMaterialToImage) {
			cloneMaterial();
		}
		
	}

	void Update () {
		//--------  calculations for changing float:

		if (isFloatTime == true) {
			// Time mode wins over world X, which wins over world Y; for example, timeMul 2 adds 2
			// to the value for each second of game time.
			timer += Time.deltaTime *timeMul;
			propertyFloatValue = timer;
		} else if (sendWorldX == true) {
			propertyFloatValue = this.transform.position.x;
		} else if (sendWorldY == true) {
			propertyFloatValue = this.transform.position.y;
		}


		// updateOnce is a one-shot trigger: it is cleared before the presets run, so they are
		// applied on a single frame.
		if (updateOnce == true) {
			updateOnce = false;
				DoPresets();
		}

		if (sendFloatEveryFrame == true) {
			SetShaderFloat (propertyFloatName, propertyFloatValue);
		}

		if (setColorContinuously == true) {
			SetShaderColor(propertyColorName, propertyColor);
		}

			
	}

	void DoPresets(){
		// Cloning comes before the writes so that they land on the copy rather than on the shared
		// material.
		if (cloneMaterialToImage) {
			cloneMaterial();
		}
		
		if (setValueOnStart == true) {
			
			SetShaderFloat(propertyFloatName, propertyFloatValue);
		}
		
		if (setColorOnStart == true) {
			SetShaderColor(propertyColorName, propertyColor);
		}
	}

	void cloneMaterial(){
					//---------- the following section gets or creates a new material for the controlled image
					if (cloneMaterialToImage && img != null && mat != null) {
						// Every branch clears the flag, so one call makes at most one clone
						// attempt. Targets are tried in the order Image, SpriteRenderer, Renderer,
						// and only the first non-null one receives the copy.
						cloneMaterialToImage = false;
						mat = new Material (mat);
						img.material = mat;	
					}

					// --- same for sprite renderer

					else if (cloneMaterialToImage && sprRend != null && mat != null) {
						cloneMaterialToImage = false;
						mat = new Material (mat);
						sprRend.material = mat;	
					}

					// --- same again for renderer

					else if (cloneMaterialToImage && rendr != null && mat != null) {
						cloneMaterialToImage = false;
						mat = new Material (mat);
						rendr.material = mat;	
					}
				//---------- end of cloneMaterial section ---------------

					else {
						// Reached when no target is set or the material is null; the material is
						// left uncloned.
						cloneMaterialToImage = false;
						Log.Error ("setShaderProperty() image and spriteRenderers are both null, gameObject=" + this.gameObject.name);
					}
	}


	//---------- functions to call, to set the shader paramaters -------

	public void SetShaderFloat (string name, float val) {
		if (mat == null) {
			return;
		}

		// "none", null and empty names are ignored, so property names left unconfigured cause no
		// writes.
		if (name == "none") {
			return;
		}

		if (string.IsNullOrEmpty(name)) {
			return;
		}

		// A clone that is still pending is made here, right before the first write.
		if (cloneMaterialToImage) {
			cloneMaterial();
		}
		
		
		
		mat.SetFloat (name, val);
	}

	public void SetShaderColor (string name, Color col) {
		if (mat == null) {
			return;
		}

		if (name == "none") {
			return;
		}

		if (string.IsNullOrEmpty(name)) {
			return;
		}
		
		if (cloneMaterialToImage) {
			cloneMaterial();
		}
		
		
		
		mat.SetColor (name, col);
	}
}
