using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace Match3Editor
{
	/// <summary>
	/// One board of a level: its tiles, indexed [row, col] with row 0 at the top, and its targets.
	/// Marked [Serializable] for DeepCopy; the scene object and the level link are rebuilt after
	/// loading or copying (Level.SetNonSerializedReferences and UpdateBoards).
	/// </summary>
	[Serializable]
	public class Board
	{
		public int rowCount;
		public int colCount;
		public Tile[,] tiles;
		public List<BoardTargetData> targets = new List<BoardTargetData> ();

		[NonSerialized, JsonIgnore]
		public GameObject container;
		[NonSerialized, JsonIgnore]
		public Level parentLevel;
	}

	/// <summary>
	/// A board target: collect (or clear, or activate) count pieces of the item code name.
	/// </summary>
	[Serializable]
	public class BoardTargetData
	{
		public string name;
		public int count;
		public string methodName;
	}
}
