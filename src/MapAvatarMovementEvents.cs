/*
 * Declares two message-name strings for map avatar movement, plus two serializable data shapes: a
 * path of positions with pointer directions for its first and last points, and a single position
 * with its pointer direction.
 */
using System;
using System.Collections.Generic;
using SharedCore;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

public static class MapAvatarMovementEvents
{
	public static string RequestScrollFlyAndGrant = "MapAvatarMovementEvents.OnMovedFromButton";
	public static string RequestEarnMoreScrollsTaleMapFlow = "RequestEarnMoreScrollsTaleMapFlow";
}

[Serializable]
public class MapAvatarPath
{
	public List<Vector3> positions = new List<Vector3>();
	public MapAvatarPointerDirection directionFirst;
	public MapAvatarPointerDirection directionLast;
}

[Serializable]
public class MapAvatarPosition
{
	public Vector3 pos;
	public MapAvatarPointerDirection direction;
}
