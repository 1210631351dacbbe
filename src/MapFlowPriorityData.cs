/*
 * An asset mapping each MapFlowPriorityType to an integer priority, built lazily into a keyed
 * collection on first lookup; GetPriority returns -1 for types not in it.
 */
using System;
using System.Collections.Generic;
using SharedCore.Core;
using UnityEngine;

public class MapFlowPriorityData : ScriptableObject
{
	[System.Serializable]
	public class Data
	{
		public MapFlowPriorityType Type;

		/// <summary>
		/// An entry left at this default also reads as -1, the same as an unlisted type.
		/// </summary>
		public int Priority = -1;
	}

	[SerializeField]
	private List<Data> _priorities;

	private KeyedCollectionGeneric<MapFlowPriorityType, Data> _cachedData;

	private KeyedCollectionGeneric<MapFlowPriorityType, Data> _data
	{
		get
		{
			// Built only once, so later changes to _priorities are not picked up while the cache
			// exists.
			if (_cachedData == null)
			{
                _cachedData = new KeyedCollectionGeneric<MapFlowPriorityType, Data>(d => d.Type);
                foreach (Data item in _priorities)
                {
                    if (!_cachedData.Contains(item))
                    {
                        _cachedData.Add(item);
                    }
                    else
                    {
                        Debug.LogError("_cachedData already contains key: " + item);
                    }
                }
			}
			return _cachedData;
		}
	}

	public int GetPriority(MapFlowPriorityType type)
	{
		if (_data.Contains(type))
		{
			return _data[type].Priority;
		}
		return -1;
    }
}
