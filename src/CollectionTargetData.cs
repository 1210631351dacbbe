/*
 * One collection target: which type to collect, how many, and an order value.
 */
using UnityEngine;

[System.Serializable]
public class CollectionTargetData
{
	public CollectionType type;
	public int count;
	public int order;
}
