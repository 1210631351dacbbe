/*
 * Serializable data for spawn groups, each with an id, a type string and a list of elements that
 * carry on-board limits, totals, move timings and a weight.
 */
using System;
using System.Collections.Generic;

namespace Match3Editor
{
	[Serializable]
	public class SpawnGroupElement
	{
		public string name;
		public int minumumOnBoard;
		public int maximumOnBoard;
		public int total;
		public int moveInterval;
		public int maxMoves;
		public int weight = 10;
	}

	[Serializable]
	public class SpawnGroup
	{
		public int id;
		public string type;
		public int colorIndex = -1;
		public List<SpawnGroupElement> elements = new List<SpawnGroupElement> ();
	}
}
