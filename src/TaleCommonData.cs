/*
 * ScriptableObject asset holding one tale's settings: story name and identifier, localization
 * source and keys, font associations, callout prefab reference, preview and hub visuals, hub
 * position and prerequisite tale ids.
 */
using I2.Loc;
using UnityEngine;

public class TaleCommonData : ScriptableObject
{
	public string StoryName;

	public int TaleOctopusIdentifier;

	public LanguageSource TaleCommonLocalizationData;

	public CkFontLoader.LanguageFontAssociation[] LanguageFontAssociations;

	public AssetByGuidBundleReference CalloutPrefab;

	public string PreviewDescriptionLocKey;

	public string TaleNameLocKey;

	public string NewTalePreviewDescriptionLocKey;

	public string NewTaleTaleNameLocKey;

	public Sprite PreviewSprite;

	public Sprite HubBookSprite;

	public Material GoldBookMaterial;

	public int HubPosition;

	/// <summary>
	/// Defaults to a one-element array whose only entry is 0.
	/// </summary>
	public int[] PrerequisiteTaleIds = new int[1];
}
