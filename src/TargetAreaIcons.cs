/*
 * Maps each collection type to a sprite through a serialized list on a singleton.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class TargetAreaIconData
{
	public CollectionType type;
	public Sprite sprite;
}

public class TargetAreaIcons : MonoSingleton<TargetAreaIcons>
{
	public List<TargetAreaIconData> icons;

	public Sprite GetIcon(CollectionType type)
	{
		// Find gives the first match; a type with no entry makes Find return null, and reading
		// .sprite then throws.
		return icons.Find(d => d.type == type).sprite;
	}
}
