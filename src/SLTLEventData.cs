/*
 * Per-skin asset for the event. It holds bundle references for the map button, announcement popup,
 * map canvas and prize node, plus a name localization key, an I2 language source, a sound bank and
 * notifications. SLTLEMapButton loads MyBundledButtonPrefab, and SLTLEMapUI reads the sound bank's
 * music tracks. During play, Awake instantiates the language source's object and registers the
 * sound bank with the main AudioAssistant.
 */
using Sirenix.OdinInspector;
using UnityEngine;

using Messenger = SharedCore.Messenger;

using static LTLE;
using I2.Loc;

public class SLTLEventData : ScriptableObject
{
	[Tooltip("Map Event button prefab")]
	public AssetByGuidBundleReference MyBundledButtonPrefab;

	[Tooltip("Map Event Announcement Ui Dialog prefab")]
	public AssetByGuidBundleReference MyBundledEventAnnouncePopup;

	[Tooltip("Event Map Ui with Canvas, backdrop & nodes")]
	public AssetByGuidBundleReference MyBundledEventCanvas;

	[Tooltip("Prize Node Prefab for injection into Event Map Ui")]
	public AssetByGuidBundleReference MyBundledMapPrizeNode;

	public string EventNameLocalizationKey;

	
	[Tooltip("Language Source Localization info for this skin")]
	public LanguageSource LocalizationData;

	[Tooltip("Music and S-FX, play S-FX in Animation timeline with Animation Events")]
	public AudioAssistant.SoundBank SoundBank;

	[Tooltip("Local Notifications prefab for this skin")]
	public NotificationCollection LocalNotifications;


	/// <summary>
	/// A ScriptableObject's Awake also runs when the asset loads in the editor. The isPlaying check
	/// keeps edit-mode loads from spawning objects or registering sounds.
	/// </summary>
	void Awake()
	{
		if (Application.isPlaying)
		{
			if (LocalizationData != null ) 
			{
				Log.Message("SCCeventData Creating localization objects");
				GameObject localizationObject = Instantiate(LocalizationData.gameObject) as GameObject;
			}

            if (this.SoundBank != null)
            {
                AudioAssistant.AddSoundBankToMainAudioAssistant(this.SoundBank);
            }
            else
            {
                Log.Warning("SCCeventData SoundBank is null");
            }
        }
	}
}
