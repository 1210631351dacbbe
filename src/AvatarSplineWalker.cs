/*
 * Moves this object along a BezierSpline between two waypoint indices over a set duration,
 * changing only x and y. Walk converts waypoint indices to control-point indices and clamps them.
 * It then yields the MoveAvatar coroutine, which maps each index to a 0..1 spline progress and
 * advances that progress every frame. GetVectorDistance uses the same conversion to estimate the
 * path length between two waypoints by summing sampled chords. Both public entry points overwrite
 * the Spline field, which the index helpers read.
 */
using System;
using System.Collections;
using BezierCurves;
using UnityEngine;

public class AvatarSplineWalker : MonoBehaviour
{
	public BezierSpline Spline;

	public SplineWalkerMode mode;

	private float _zPositionOriginal;
	
	public bool IsEnableAdjustLerp = false;

	private int ClampSplinePoint(int point)
	{
		return Mathf.Clamp(point, 0, Spline.ControlPointCount - 1);
	}

	/// <summary>
	/// Waypoints map to every third control point: i=1 gives 0, i=2 gives 3 and i=3 gives 6, while
	/// i of 0 or less is raised to 0.
	/// </summary>
	public int ConvertToSplinePoint(int i)
	{
		int splinePoint = ((i - 1 ) * 3);
		if (splinePoint < 0) splinePoint = 0;
		return splinePoint;
	}

	/// <summary>
	/// Progress is the index as a fraction of the last control point, so with 7 control points
	/// index 3 gives 0.5.
	/// </summary>
	private float IndexSplineToProgress(int splineIndex)
	{
		return (float)splineIndex / (Spline.ControlPointCount - 1);
	}

	public IEnumerator Walk(BezierSpline spline, int fromSplinePoint, int toSplinePoint,
	                        Vector3 offsetStart, Vector3 offsetEnd, float duration,
	                        Action onSuccess = null, Action onFail = null)
	{
		// Unity cannot start a coroutine on an inactive object, so the walk ends here with an
		// error.
		if (!gameObject.activeInHierarchy)
		{
			Debug.LogError("Avatar walk was called on inactive object, object name = " + gameObject.name);
			yield break;
		}
		
		// This is set before the helpers below run, because ClampSplinePoint and
		// IndexSplineToProgress read the field.
		Spline = spline;

		int indexFrom = ConvertToSplinePoint(fromSplinePoint);
		int indexTo = ConvertToSplinePoint(toSplinePoint);

		if (!Spline || Spline.ControlPointCount == 0)
		{
			Debug.LogError("[AvatarSplineWalker] Spline == " + Spline + " " + (Spline ? Spline.ControlPointCount : -1));
			yield break;
		}

		indexFrom = ClampSplinePoint(indexFrom);
		indexTo = ClampSplinePoint(indexTo);
		
		// Yielding the nested coroutine makes the caller wait until the movement ends.
		yield return StartCoroutine(MoveAvatar(Spline, indexFrom, indexTo, offsetStart, offsetEnd, duration, onSuccess, onFail));
	}
	
	public float GetVectorDistance(BezierSpline spline, int from, int to, int aproximation)
	{
		Spline = spline;

		int indexFrom = ConvertToSplinePoint(from);
		int indexTo = ConvertToSplinePoint(to);

		indexFrom = ClampSplinePoint(indexFrom);
		indexTo = ClampSplinePoint(indexTo);
		
		float startProgress = IndexSplineToProgress(indexFrom);
		float endProgress = IndexSplineToProgress(indexTo);

		float currentProgress = startProgress;
		float distance = endProgress - startProgress;
		// With progress 0 to 1 and aproximation 4, inc is 0.25 and five points are sampled. If to
		// is not past from, the loop never runs and 0 is returned.
		float inc = distance/aproximation;
		
		float length = 0;
		
		Vector3 p = spline.GetPoint(currentProgress);
		Vector3 previousPos = p; 
		
		while (currentProgress < endProgress)
		{
			currentProgress += inc;
			p=spline.GetPoint(currentProgress);
			length += Vector3.Distance(p,previousPos);
			previousPos=p;
		}		
		
		return length;
	}

	private IEnumerator MoveAvatar(BezierSpline spline, int splinePointFrom, int splinePointTo,
	                               Vector3 offsetStart, Vector3 offsetEnd, float duration,
	                               Action onSuccess = null, Action onFail = null)
	{
		Vector3 fromPosition = spline.GetControlPoint(splinePointFrom);
		Vector3 currentPosition = fromPosition;
		Vector3 currentOffset = Vector3.zero;

		float startProgress = IndexSplineToProgress(splinePointFrom);
		float endProgress = IndexSplineToProgress(splinePointTo);

		float currentProgress = startProgress;
		float distance = endProgress - startProgress;

		SetPositionXY(this.transform, fromPosition);

		while (currentProgress < endProgress)
		{
			// Each frame adds the span scaled by deltaTime/duration, so the walk takes duration
			// seconds. A span of 0.5, a duration of 2 and a 0.02 s frame add 0.005, which is about
			// 100 frames.
			currentProgress += (distance*Time.deltaTime)/duration;
			// This is the normalized 0..1 progress used to blend the two offsets.
			float progress = (currentProgress - startProgress)/(distance);
			if (IsEnableAdjustLerp)
			{
				currentOffset = GetAvatarOffset(offsetStart, offsetEnd, progress);
			}
			else
			{
				currentOffset = Vector3.zero;
			}
			
			if (currentProgress >= endProgress)
			{
				// Only Once mode snaps to the exact end point; other modes keep the previous
				// frame's position.
				if (mode == SplineWalkerMode.Once)
				{
					currentProgress = endProgress;
					currentPosition = spline.GetPoint(currentProgress)+ currentOffset;
					SetPositionXY(this.transform, currentPosition);
				}
				yield break;
			}
			currentPosition = spline.GetPoint(currentProgress) + currentOffset;

			SetPositionXY(this.transform, currentPosition);
			yield return null;
		}
	}

	public void SetPositionXY(Transform go, Vector3 pos)
	{
		// z is kept from the transform, so depth is unaffected by the walk.
		go.position = new Vector3(pos.x, pos.y, go.position.z);
	}
	
	private Vector3 GetAvatarOffset(Vector3 parkingOffsetFrom, Vector3 parkingOffsetTo, float progress)
	{
		Vector3 localOffset = Vector3.Lerp(parkingOffsetFrom, parkingOffsetTo, progress);
		return localOffset;
	}
}
