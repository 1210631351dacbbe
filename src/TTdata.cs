/*
 * Skin asset for a traveling trader event. It holds bundle references for the event's prefabs,
 * localization and sound data, and shared event settings. When it awakes in play mode it spawns
 * its localization source object and registers its sound bank.
 */
using UnityEngine;
using I2.Loc;

public class TTdata : ScriptableObject {

	public AssetByGuidBundleReference MyBundledButtonPrefab;
	public AssetByGuidBundleReference MyBundledEventPopup;
	public AssetByGuidBundleReference MyBundledToastPopup;
	public AssetByGuidBundleReference MyTTbadgeLevelEndData;
	public AssetByGuidBundleReference BadgeCollection;

	public Sprite AreYouSureIcon;

	public string EventNameLocalizationKey;
	public LanguageSource LocalizationData;
	public AudioAssistant.SoundBank SoundBank;
	public NotificationCollection NotificationsCollection;
	public GeneralGameEventData GeneralEventData;

	void Awake() {
		// ScriptableObject Awake also runs when the asset is loaded outside play mode, so both
		// steps are limited to play mode.
		if (Application.isPlaying) {
			if(LocalizationData != null) {
				Log.Message("Creating localization objects");
				Instantiate(LocalizationData.gameObject);
			}
		} if (Application.isPlaying) {
			if (SoundBank != null) {
				// The sound bank is only added when an AudioAssistant already exists; otherwise an
				// error is logged.
				if (MonoService<AudioAssistant>.HasInstance ()) {
					MonoService<AudioAssistant>.Instance.AddSoundBank (SoundBank);
				} else {
					Debug.LogError ("TTdata tried to add SoundBank but no AudioAssistant instance");
				}
			} else {
				Debug.LogError ("TTdata SoundBank is null");
			}
		}
	}
}
