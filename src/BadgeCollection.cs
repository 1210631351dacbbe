/*
 * Holds a serialized list of named badge prefabs, exposes it as a name-keyed lookup built on first
 * use, and registers its sound bank with the audio service on awake.
 */
using static AudioAssistant;
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Defines the badge types that the Badge Collection Window displays.
/// </summary>
[CreateAssetMenu(menuName = "Solitaire/BadgeCollection")]
public class BadgeCollection : ScriptableObject
{
	#region Child DataTypes
	/// <summary>
	/// Pairs one prefab with the key used to find it in BadgeMap.
	/// </summary>
	[Serializable]
	public class BadgePrefabNameAssociation
	{
		public GameObject BadgePrefab;
		public string Name = string.Empty;
	}
	#endregion // Child DataTypes
	
	#region Serialized Fields
	[SerializeField] private List<BadgePrefabNameAssociation> Badges          = new List<BadgePrefabNameAssociation>();
	[SerializeField] private SoundBank                        SoundBank       = new SoundBank();
	#endregion // Serialized Fields

	#region Public Fields
	public GameObject BadgeDoubleOfferIcon;
	public GameObject BadgeMapCollectionFx;
	#endregion // Public Fields

	#region Private Fields
	/// <summary>
	/// Stays null until BadgeMap is first read; the built map is then reused, so later changes to
	/// Badges are not reflected.
	/// </summary>
	private Dictionary<string, GameObject> _badgeMap = null;
	#endregion // Private Fields

	#region Public
	public Dictionary<string, GameObject> BadgeMap
	{
		get
		{
			if (_badgeMap == null)
			{
				_badgeMap = new Dictionary<string, GameObject>();
				for (int i = 0; i < Badges.Count; ++i)
				{
					// The first entry with a name wins: if two badges are named "Gold", the second
					// is logged and skipped.
					if (_badgeMap.ContainsKey(Badges[i].Name))
					{
						Log.Error(string.Format("Badges in a BadgeCollection must have unique names! BadgeCollection: {0}. Collision Name: {1}", name, Badges[i].Name));
						continue;
					}
		
					_badgeMap.Add(Badges[i].Name, Badges[i].BadgePrefab);
				}
			}
			
			return _badgeMap;
		}
	}
	#endregion // Public

	#region MonoBehaviour
	void Awake()
	{
		// If no AudioAssistant instance exists yet, the sound bank is not registered.
		if(SoundBank != null && MonoService<AudioAssistant>.HasInstance())
		{
			MonoService<AudioAssistant>.Instance.AddSoundBank(SoundBank);
		}
	}
	#endregion // MonoBehaviour
}
