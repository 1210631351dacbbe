/*
 * Serializable per-cell level layout data: position, gravity side, generator flag, content type
 * names, jelly and block levels, and assorted flags. Both constructors set only the position;
 * every other field keeps its declared default.
 */
using Berry.Utils;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class SlotSettings
{
	public int2 position = new int2();
	public Side gravity = Side.Bottom;
	public bool generator = false;
	public int color_id = 0;
	public int jelly_level = 0;
	public int block_level = 0;
	public int2 teleport = int2.Null;
	public string chip = string.Empty;
	public string jam = string.Empty;
	public string block_bottom_type = string.Empty;
	public string block_top_type = string.Empty;
	public string block_type = string.Empty;
	public bool enchanted = false;
	public bool bee = false;
	public bool bubble = false;
	public int segfInitialCondition;
	public int mirror_color_id = 0;
	public int mirror_activation_order = 1;
	public int multiplier_wall_code;
	public bool magic_carpet_target = false;
	public bool magic_carpet_non_landing = false;
	public bool dontShuffleInitial = true;
	public List<string> tags = new List<string>();

	public SlotSettings(int _x, int _y)
	{
		position = new int2(_x, _y);
	}

	public SlotSettings(int2 _position)
	{
		position = _position;
	}

	public SlotSettings GetClone()
	{
		// MemberwiseClone is a shallow copy, so the clone shares the same tags list, and changing
		// one list changes both.
		return MemberwiseClone() as SlotSettings;
	}
}
