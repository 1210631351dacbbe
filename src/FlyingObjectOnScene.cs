/*
 * Builds flow operations that fly one or more icons between two points that may be seen by
 * different cameras. The public builders wrap the points in coordinate converters. GetFlyOperation
 * wraps the DoFlyingTo coroutine in a CoroutineFlowOperation, optionally with an input lock.
 * DoFlyingTo launches one DoFlyingAnimation per icon at fixed intervals and counts them until all
 * have landed. Each animation places the spawn FX and the icon, tweens the icon with the inspector
 * curves, then shows impact FX, schedules the clones for destruction and briefly blocks UI input.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Sirenix.OdinInspector;
using SharedCore;

/// <summary>
/// Empty and marked obsolete, so any remaining reference raises a warning that points to the
/// operation class.
/// </summary>
[Obsolete("use operation version instead")]
public abstract class FlyingObjectOnScene : MonoBehaviour
{
}

/// <summary>
/// movesr objects from point to point
/// </summary>

public class FlyingObjectOnSceneOperation : MonoBehaviour
{
	/// <summary>
	/// Duration uses FlyDuration for every flight; Speed derives each flight's time from its
	/// distance and FlySpeed.
	/// </summary>
	public enum FlyingOperationTravelType
	{
		Duration,
		Speed
	}

	[Header("Travel type")]
	public FlyingOperationTravelType TravelType = FlyingOperationTravelType.Duration;

    public InterpolationType Interpolation;

    // this is the flying icon thing
    [Header("Scroll Fly Map. Prefab resouces")]
    [Space]
    [Header("Flying object prefabs")]    
    [SerializeField] protected AssetByGuidBundleReference flyingIconPrefabRef;

	/// <summary>
	/// Odin hides this field in the inspector when the travel type does not use it; the value is
	/// still serialized.
	/// </summary>
	[HideIf("TravelType", FlyingOperationTravelType.Speed)]
	public float FlyDuration = 1.2f;

	[HideIf("TravelType", FlyingOperationTravelType.Duration)]
	public float FlySpeed = 10f;

	[Header("Timings")]
	[Space]
	public float WaitBeforeStartOperation = 0f;

	/// <summary>
	/// Handed to CameraUIHelper.PlayTween together with the flight duration.
	/// </summary>
	public float WaitBeforeDestroyMapIcon = 0.3f;

	[Header("Fly curve")]
	[Space]
	public AnimationCurve FlyingMapIconCurveX = new AnimationCurve();
	public AnimationCurve FlyingMapIconCurveY = new AnimationCurve();
	public AnimationCurve FlyingMapIconScale = new AnimationCurve();

	[Header("Actions")]
	[Space]
	[SerializeField]
	[Tooltip("Called when operation is started")]
	public UnityEngine.Events.UnityEvent OnOperationStarted;

	[SerializeField]
	[Tooltip("Called when operation has finished")]
	public UnityEngine.Events.UnityEvent OnOperationFinished;

	/// <summary>
	/// Prefab loaded from flyingIconPrefabRef; each flying icon is an instance of it.
	/// </summary>
	private GameObject _flyingGo = null;

	[SerializeField]
	protected AssetByGuidBundleReference flyingIconSpawnSFX;
	
	[SerializeField]
	protected AssetByGuidBundleReference flyingIconImpactSFX;
	private GameObject _flyingGoImpactFX = null;
	private GameObject _flyingGoSpawnFx = null;

	[Space]
	public float DestroyFlyingObjectFXAfter = 2f;

	public float DestroyImpactFXAfter = 2f;
	/// <summary>
	/// Seconds before a spawn FX clone is destroyed, counted from when it is shown rather than from
	/// impact.
	/// </summary>
	public float DestoySpawnFXAfter = 5f;


	[Tooltip("Additional input lock after flying object reached the target and played impact FX, we don't lock operation for duration of FX so if you like to lock it, assign value to be the same as duration of the impact FX")]
	[Space]
	public float LockInputAfterImpactSeconds = 0.7f;
	/// <summary>
	/// Built once in Awake from LockInputAfterImpactSeconds, so changing that field later does not
	/// change the lock time.
	/// </summary>
	private WaitForSeconds _lockInputAfterImpactSeconds = null;

	protected void Awake()
	{
		_lockInputAfterImpactSeconds = new WaitForSeconds(LockInputAfterImpactSeconds);
		// The object survives scene loads, so coroutines running on it are not stopped by a scene
		// change.
		DontDestroyOnLoad(gameObject);
	}

	public FlowOperationBase GetFlyOperationToPosition(Vector3 source,
	                                                   Vector3 destination, 
	                                                   Camera sourceCamera,
	                                                   Camera destinationCamera,
	                                                   Camera flyObjCamera,
	                                                   Action onOperationStarted,
	                                                   Action<int> onSubOperationCompleted,
	                                                   Action onCompleted,
	                                                   int amount,
	                                                   int operationPriority,
	                                                   string operationName, 
	                                                   MonoBehaviour coroutineOwner,
	                                                   bool lockInput = true,
	                                                   float waitBeforeStart = 0f)
	{
		// The converters keep the raw points and project them through flyObjCamera each time a
		// position is requested, so camera moves during a flight are reflected.
		var sCoord = new CameraPositionConverter(sourceCamera, flyObjCamera, source);
		var dCoord = new CameraPositionConverter(destinationCamera, flyObjCamera, destination);

		return GetFlyOperation(sCoord,
		                dCoord,
		                            onOperationStarted,
		                              onSubOperationCompleted,
		                        onCompleted,

		                       amount, 
		                                operationPriority,
		                               operationName, 
		                                coroutineOwner,
		                          lockInput,
		                                            waitBeforeStart);
	}

	public FlowOperationBase GetFlyOperationToTransform(Transform source,
	                                                    Transform destination, 
	                                                    Camera sourceCamera,
	                                                    Camera destinationCamera,
	                                                    Camera flyObjCamera,
	                                                    Action onOperationStarted,
	                                                    Action<int> onSubOperationCompleted,
	                                                    Action onCompleted,
	                                                    int amount,
	                                                    int operationPriority,
	                                                    string operationName,
	                                                    MonoBehaviour coroutineOwner,
	                                                    bool lockInput = true,
	                                                    float waitBeforeStart = 0f)
	{
		// Transform converters reread the transforms' positions on each request, so a moving
		// source or target is followed.
		var sCoord = new CameraTransformPositionConverter(sourceCamera, flyObjCamera, source);
		var dCoord = new CameraTransformPositionConverter(destinationCamera, flyObjCamera, destination);
		
		return GetFlyOperation(sCoord,
		                dCoord,
		                            onOperationStarted,
		                              onSubOperationCompleted,
		                              onCompleted,
		                          amount, 
		                                         operationPriority,
		                             operationName,
		                                  coroutineOwner,
		                      lockInput,
		                                       waitBeforeStart);
	}

	private FlowOperationBase GetFlyOperation(CoordinatesCameraConverterBase startPosition, 
	                                                  CoordinatesCameraConverterBase finishPosition,
	                                          Action onOperationStarted,
	                                          Action<int> onSubOperationCompleted,
	                                          Action onCompleted,
	                                          int amount, 
	                                          int  operationPriority,
	                                          string operationName, 
	                                          MonoBehaviour coroutineOwner,
	                                          bool lockInput = true,
	                                          float waitBeforeStart = 0f)
	{
		// Delegate addition yields a new chain, so the caller's delegate is not changed; with a
		// null onOperationStarted the result is just the UnityEvent's Invoke. The combined action
		// runs once per flying icon, not once per operation.
		var combinedOnOperationStarted = onOperationStarted;
		if(OnOperationStarted != null)
			combinedOnOperationStarted += OnOperationStarted.Invoke;
		
		var operation = new CoroutineFlowOperation(DoFlyingTo(startPosition, 
		                                                finishPosition,
		                                                combinedOnOperationStarted,
		                                                                        onSubOperationCompleted,
		                                                        onCompleted, 
		                                                                      amount, 
		                                                                             waitBeforeStart), 
		                                           operationPriority, 
		                                           operationName,
		                                           coroutineOwner);

		if (OnOperationFinished != null)
		{
			operation.OnFinished += OnOperationFinished.Invoke;
		}

		// With lockInput the coroutine operation is wrapped in an OperationInputLockAdapter;
		// either way the result is returned as FlowOperationBase.
		return lockInput ? new OperationInputLockAdapter(operation) : (FlowOperationBase) operation;
	}


	private void LoadAssetBundlePrefabs()
	{
		// Each prefab is loaded only while its field is empty and its reference is valid, so later
		// operations reuse the cached objects.
		if(!_flyingGo && flyingIconPrefabRef.IsValid())
		{
			_flyingGo = ContentAssistant.main.LoadResource(flyingIconPrefabRef) as GameObject;
		}

		if(!_flyingGoSpawnFx && flyingIconSpawnSFX.IsValid())
		{
			_flyingGoSpawnFx = ContentAssistant.main.LoadResource(flyingIconSpawnSFX) as GameObject;
		}
		
		if(!_flyingGoImpactFX && flyingIconImpactSFX.IsValid())
		{
			_flyingGoImpactFX = ContentAssistant.main.LoadResource(flyingIconImpactSFX) as GameObject;
		}
	}
	
	private IEnumerator DoFlyingTo(CoordinatesCameraConverterBase startPosition, 
	                               CoordinatesCameraConverterBase finishPosition,
	                               Action onOperationStarted,
	                               Action<int> onSubOperationCompleted,
	                               Action onCompleted,
	                               int amount, 
	                               float waitBeforeStart = 0f, 
	                               float delay = 0.6f,
	                               Action<Vector3> sourceCoordinatesConverter = null,
	                               Action<Vector3> destinationCoordinatesConverter = null)
	{
		// This inspector wait runs once per operation, while waitBeforeStart is applied again
		// inside each icon's own animation.
		var timer = WaitBeforeStartOperation;
		while (timer > 0)
		{
			timer -= Time.deltaTime;
			yield return null;
		}

		LoadAssetBundlePrefabs();
		
		// Example with amount 3 and the default delay of 0.6: icons launch at about 0, 0.6 and 1.2
		// seconds with ids 0, 1 and 2. An amount of 0 or less skips the loop, and onCompleted runs
		// at once.
		int n = amount;
		var id = 0;
		GameObject cloneSpawn = null;
		GameObject cloneImpact = null;
		// Counts icons still in flight: incremented at each launch and decremented by each
		// animation's completion callback.
		var subOperationsActive = 0;

		while (n > 0)
		{
			n--;

			var cloneIcon = Instantiate(_flyingGo);
			
			if(_flyingGoSpawnFx)
			{
				cloneSpawn = Instantiate(_flyingGoSpawnFx);
			}

			if(_flyingGoImpactFX)
			{
				cloneImpact = Instantiate(_flyingGoImpactFX);
			}

			// The impact FX stays hidden until its icon lands.
			if(cloneImpact)
			{
				cloneImpact.SetActive(false);
			}

			if(cloneIcon)
			{
			cloneIcon.SetActive(false);
			}

			Messenger.Broadcast(TalesManager.Events.OnScrollStartFlying);
			subOperationsActive++; 
			// A per-iteration copy, so each completion callback reports its own id rather than the
			// id reached by the time it runs.
			var subOperationId = id;
			StartCoroutine(DoFlyingAnimation(startPosition,
			                                 finishPosition,
			                                 cloneIcon.transform,
			                                 cloneSpawn,
			                                 cloneImpact,
			                                 onOperationStarted,
			                                 () =>  {
				if (onSubOperationCompleted != null)
					onSubOperationCompleted(subOperationId);
				subOperationsActive--;}, 
												 waitBeforeStart));
			
			// GetFlyOperation never passes delay, so icons started through it are always launched
			// 0.6 seconds apart.
			yield return new WaitForSeconds(delay);
			id++;
		}

		// Waits for every icon's completion callback before onCompleted, so late-launched icons
		// are still counted.
		while (subOperationsActive > 0)
			yield return null;

		if(onCompleted != null)
			onCompleted();
		yield return null;
	}


	private IEnumerator DoFlyingAnimation(CoordinatesCameraConverterBase startPosition,
	                                      CoordinatesCameraConverterBase finishPosition,
	                                      Transform subject,
	                                      GameObject spawnFx = null,
	                                      GameObject impactFx = null,
	                                      Action onOperationStarted = null,
	                                      Action onComplete = null,
	                                      float waitBeforeStart = 0f)
	{
		var wait = waitBeforeStart;
		while (wait > 0)
		{
			wait -= Time.deltaTime;
			yield return null;
		}

		if (onOperationStarted != null)
			onOperationStarted();

		if(finishPosition != null)
		{
			if(spawnFx)
			{
				// The start point is converted at this moment, after the per-icon wait, not when
				// the operation was built.
				ResetGo(spawnFx, startPosition.GetConvertedPosition());
				spawnFx.SetActive(true);
				StartCoroutine(DisableGameObjectAfterWait(spawnFx, DestoySpawnFXAfter, true));
			}
			ResetGo(subject.gameObject, startPosition.GetConvertedPosition());
			subject.gameObject.SetActive(true);

			//reset duration based on travel type and distance
			var tweenDuration = FlyDuration;
			if (TravelType == FlyingOperationTravelType.Speed)
			{
				// Distance runs from the icon's just-placed start to the current converted finish;
				// for example, 5 units at a FlySpeed of 10 gives 0.5 seconds.
				var distance = Vector3.Distance(subject.position, finishPosition.GetConvertedPosition());
				tweenDuration = distance / FlySpeed;
			}

			var flyRoutine = CameraUIHelper.PlayTween(subject, 
			                                          startPosition, 
			                                          finishPosition, 
			                                          FlyingMapIconCurveX,
			                                          FlyingMapIconCurveY,
			                                          FlyingMapIconScale, 
			                                          tweenDuration,
			                                          WaitBeforeDestroyMapIcon,
			                                          Interpolation);
			// Control returns here only when the tween coroutine has ended.
			yield return StartCoroutine(flyRoutine);

			if(impactFx)
			{
				// The finish point is converted again, so the impact FX appears where the target
				// is now.
				ResetGo(impactFx, finishPosition.GetConvertedPosition());
				impactFx.SetActive(true);
			}
			
			if(spawnFx)
			{
				// The spawn FX is hidden at landing, but its destruction timer started at spawn
				// keeps running.
				spawnFx.SetActive(false);
			}

			// Every clone is destroyed, not just disabled, because kill is passed as true.
			StartCoroutine(DisableGameObjectAfterWait(impactFx, DestroyImpactFXAfter, true));
			StartCoroutine(DisableGameObjectAfterWait(subject.gameObject, DestroyFlyingObjectFXAfter, true));

			// Started per icon, so each landing opens its own input-lock window.
			StartCoroutine(DisableInputPostImpact());
		} else
		{
			Debug.LogError("destination == null");
		}

		// Also runs on the null-destination path, so DoFlyingTo's in-flight counter still reaches
		// zero.
		if(onComplete!=null)
			onComplete();
	}

	IEnumerator DisableInputPostImpact()
	{
		// A value of zero or less turns this lock off entirely.
		if (LockInputAfterImpactSeconds > 0)
		{
			ControlAssistant.main.DisableUIInput();
			yield return _lockInputAfterImpactSeconds;
			ControlAssistant.main.EnableUIInput();
		}
	}

	private IEnumerator DisableGameObjectAfterWait(GameObject go, float wait, bool kill = false)
	{
		yield return new WaitForSeconds(wait);
		if(kill)
		{
			Destroy(go);
		}
		else
		{
			go.SetActive(false);
		}
	}

	private void ResetGo(GameObject go, Vector3 position)
	{
		if (go)
		{
			// Deactivated first, with scale and local position cleared before the world position
			// is applied; callers reactivate it afterwards.
			go.gameObject.SetActive(false);
			go.transform.localScale = Vector3.one;
			go.transform.localPosition = Vector3.zero;

			go.transform.position = position;
		}
	}
}
