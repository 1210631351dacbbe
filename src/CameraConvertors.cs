/*
 * Gives fly code one abstract call, GetConvertedPosition, so callers need not know how a point is
 * found. The point can be fixed, reread from a Transform on every call, or carried from one
 * camera's view into another's. Both camera-based subclasses go through the shared static helper,
 * which projects a world point to screen space with one camera and back to world space with the
 * other.
 */
using UnityEngine;

public abstract class CoordinatesCameraConverterBase
{
	protected Camera ObjectCamera;
	protected Camera TargetCamera;

	public abstract Vector3 GetConvertedPosition();

	protected CoordinatesCameraConverterBase(Camera objectCamera, Camera targetCamera)
	{
		ObjectCamera = objectCamera;
		TargetCamera = targetCamera;
	}

	/// <summary>
	/// The screen point's z is the depth in world units from the object camera, and
	/// ScreenToWorldPoint reuses it as the distance from the render camera, so x and y line up on
	/// screen while depth carries over unchanged.
	/// </summary>
	public static Vector3 ObjectCameraToRenderCameraCoordinates(Camera objectCamera, Camera renderCamera, Vector3 objectPosition)
	{
		var screenPos = objectCamera.WorldToScreenPoint(objectPosition);
		screenPos = renderCamera.ScreenToWorldPoint(screenPos);
		return screenPos;
	}
}

public class CameraNoConversionConverter : CoordinatesCameraConverterBase
{
	private Vector3 _objectPosition;

	/// <summary>
	/// Passes no cameras, so the stored position comes back as given and the projection helper is
	/// never used.
	/// </summary>
	public CameraNoConversionConverter(Vector3 objectPosition)
		: base(null, null)
	{
		_objectPosition = objectPosition;
	}

	public override Vector3 GetConvertedPosition()
	{
		return _objectPosition;
	}
}

public class CameraPositionConverter : CoordinatesCameraConverterBase
{
	private Vector3 _objectPosition;
	
	public CameraPositionConverter(Camera objectCamera, Camera targetCamera, Vector3 objectPosition)
		:base(objectCamera, targetCamera)
	{
		_objectPosition = objectPosition;
	}
	
	public override Vector3 GetConvertedPosition()
	{
		return CoordinatesCameraConverterBase.ObjectCameraToRenderCameraCoordinates(ObjectCamera, TargetCamera, _objectPosition);
	}
}

public class CameraTransformPositionConverter : CoordinatesCameraConverterBase
{
	private Transform _objectTransform;
	
	public CameraTransformPositionConverter(Camera objectCamera, Camera targetCamera, Transform objectTransform)
		:base(objectCamera, targetCamera)
	{
		_objectTransform = objectTransform;
	}
	
	public override Vector3 GetConvertedPosition()
	{
		// A missing or destroyed Transform gives the origin and logs an error instead of throwing.
		if(_objectTransform == null)
		{
			Debug.LogError("[CameraTransformPositionConverter] ObjectTransform == null");
			return Vector3.zero;
		}
		return CoordinatesCameraConverterBase.ObjectCameraToRenderCameraCoordinates(ObjectCamera, TargetCamera, _objectTransform.position);
	}
}
