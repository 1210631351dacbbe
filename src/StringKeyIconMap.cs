/*
 * ScriptableObject mapping string keys to sprites, held either as direct references or as
 * asset-bundle references loaded through ContentAssistant. GetSprite searches the direct entries
 * first, then the bundle entries, returning the first match or null. When
 * _loadAssetBundleForSprite is set, each bundle used is recorded so UnloadLoadedAssetBundles can
 * request its unload and then clear the record.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// sprite collection with string keys association
/// </summary>
public class StringKeyIconMap : ScriptableObject
{
	#region Set Methods for references
	[System.Serializable]
	public class StringDirectReferenceEntry
	{
		public string Key;
		public Sprite Sprite;
	}

	[System.Serializable]
	public class StringAbgrReferenceEntry
	{
		public string Key;
		public AssetByGuidBundleReference Sprite;
	}

	[SerializeField]
	private bool _loadAssetBundleForSprite = false;

	/// <summary>
	/// Searched in order: with duplicate keys the earliest entry wins, and a direct entry shadows a
	/// bundle entry with the same key.
	/// </summary>
	[SerializeField]
	private List<StringDirectReferenceEntry> DirectReferenceMap = new List<StringDirectReferenceEntry>();

	[SerializeField]
	private List<StringAbgrReferenceEntry> AssetByGuidReferenceMap = new List<StringAbgrReferenceEntry>();

	/// <summary>
	/// Not serialized, since Unity does not serialize HashSet; repeated bundle names collapse, so
	/// each is unloaded once.
	/// </summary>
	HashSet<string> LoadedAssetBundles = new HashSet<string>();

	public Sprite GetSprite(string key)
	{
		//check for direct reference types
		for (int i = 0; i < DirectReferenceMap.Count; i++)
		{
			if (DirectReferenceMap[i].Key ==  key)
			{
				return DirectReferenceMap[i].Sprite;
			}
		}

		//check for asset by guid types
		for (int i = 0; i < AssetByGuidReferenceMap.Count; i++)
		{
			if (AssetByGuidReferenceMap[i].Key == key)
			{
				AssetByGuidBundleReference assetBundleReference = AssetByGuidReferenceMap[i].Sprite;

				//if we plan to keep the asset for a period of time, add to list internally
				if (_loadAssetBundleForSprite)
				{
					LoadedAssetBundles.Add(assetBundleReference.AssetBundleName);
				}
				// Loads through ContentAssistant on every call; the sprite is not cached here.
				return ContentAssistant.main.LoadTextureAsSprite(assetBundleReference);
			}
		}

		return null;
	}

	public void UnloadLoadedAssetBundles()
	{
		foreach (string assetbundle in LoadedAssetBundles)
		{
			ContentAssistant.main.RequestUnloadAssetBundle(assetbundle);
		}

		LoadedAssetBundles.Clear();
	}

	/// <summary>
	/// Appends to the end, so a key already present keeps returning its older sprite.
	/// </summary>
	public void RegisteryIconAssociation(string key, Sprite icon)
	{
		var newEntry = new StringDirectReferenceEntry();
		newEntry.Key = key;
		newEntry.Sprite = icon;
		DirectReferenceMap.Add(newEntry);
	}

	public void RegisteryIconAssociation(string key, AssetByGuidBundleReference icon)
	{
		var newEntry = new StringAbgrReferenceEntry();
		newEntry.Key = key;
		newEntry.Sprite = icon;
		AssetByGuidReferenceMap.Add(newEntry);
	}
	#endregion
}
