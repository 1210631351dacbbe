/*
 * Holds a swap between two grid coordinates, plus its Solution and potencial; MovePattern pairs
 * int arrays with a move type.
 */
using Berry.Utils;
using UnityEngine;

public class Move {
	public enum Type {
		Three
	}
	public int2 from, to;
	public Solution solution;
	public int potencial;
	public Move(int2 f, int2 t) {
		from = f;
		to = t;
	}
}

public class MovePattern {
	public int[] pattern;
	public int[] sides;
	public Move.Type type;
}
