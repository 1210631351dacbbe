/*
 * A detected match: its chips, pattern and counts, its cascade depth, and flags for whether its
 * count animation and sound have played.
 */
using System.Collections.Generic;
using UnityEngine;

public class Solution {
	public int count, potential;
	public int id;
	public int cascadeLevel;
	public Chip head;
	public SolutionPattern pattern;
	public List<Chip> chips = new List<Chip>();
	public int x, y;

	public bool v, h, q;

	public int hCount;
	public int vCount;

	public bool isMatchCountAnimPlayed;
	public bool isMatchSFXPlayed;

	public enum Type {
		Five, TL, Four, Three
	}

	/// <summary>
	/// A cascadeLevel of zero or below means a direct match, not a cascade.
	/// </summary>
	public bool isCascade() { return cascadeLevel > 0; }

	/// <summary>
	/// Five, TL and Four count as special. Three, or a missing pattern, does not.
	/// </summary>
	public bool IsSpecialMatch() {
		if (pattern == null) return false;
		return pattern.type.Equals(Type.Five) || pattern.type.Equals(Type.TL) || pattern.type.Equals(Type.Four);
	}

	public Vector3 CalculateCenterPos() { return Game3Utility.CalculateCenterOfChips(chips); }
}

public class SolutionPattern {
	public int[] pattern;
	public int[] sides;
	public Solution.Type type;
}
