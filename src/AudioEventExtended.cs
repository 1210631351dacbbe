/*
 * Gates AudioEvent sounds on on-screen visibility. When the flag is set, a RectTranformVisibility
 * component is configured on enable and then queried at each SoundShot.
 */
using UnityEngine;

public class AudioEventExtended : AudioEvent {

	public bool IsPlaySoundOnlyForVisibleObjects;
	public RectTranformVisibility visibilityComponent;
	public float VisibilityPercent = 20f;

	protected void Awake(){
		if(visibilityComponent == null){
			visibilityComponent = GetComponent<RectTranformVisibility>();
		}
	}

	protected override void OnEnable(){
		base.OnEnable();
		InitVisualChecks();
	}

	void InitVisualChecks()
	{
		if(IsPlaySoundOnlyForVisibleObjects)
		{
			if(visibilityComponent){
				visibilityComponent.IsCheckInUpdate = false;
				visibilityComponent.PercentVisible = VisibilityPercent;
			}else{
				Debug.LogError ("Missing RectTranformVisibility component on: "+transform.name);
			}
		}
	}

	public override void SoundShot(string clip){
		// The sound is also played when the flag is set but no component was found, so a missing
		// component never mutes the sound.
		bool canShot = (!IsPlaySoundOnlyForVisibleObjects || visibilityComponent == null) || (visibilityComponent && visibilityComponent.IsVisible());
		if(canShot){
			base.SoundShot(clip);
		}
	}
}
