/*
 * Builds a Bezier path through a region's level markers. AutoInitMarkers collects the
 * MapLevelButton children in hierarchy order and may add the next region's first node as a bridge
 * end point. It then rebuilds the spline with one anchor per marker, and AutoSmoothCurve sets the
 * two handles of each curve. Positions are relative to the first marker's parent. Curve i runs
 * from anchor (i-1)*3 to i*3, with handles at i*3-2 and i*3-1, so four markers give three curves
 * with anchors 0, 3, 6 and 9.
 */
using UnityEngine;

[RequireComponent(typeof(SplineTools))]
public class RegionMarkerList : MonoBehaviour
{
    /// <summary>
    /// Path order of the markers; the last entry is the bridge node when one was added.
    /// </summary>
    [SerializeField]
    public Transform[] OrderedLevelMarkers;
    public Transform NextRegionFirstNode;

    [Header("Spline")]
    [SerializeField] BezierSpline _WaySpline;
    public BezierSpline WaySpline { get { return _WaySpline; } }
    /// <summary>
    /// Not serialized, so after a reload it can be null while _WaySpline still points to the
    /// spline.
    /// </summary>
    private GameObject SplineGO;
    /// <summary>
    /// Name key for the JSON save and load, set on enable from this object's name.
    /// </summary>
    private string _splineDataPath;

    [Tooltip("0 = square curve   1 = normal   2 = extra curvy")]
    public float offset = 0.8f;
    [Tooltip("0 = close control point,  1= far control point")]
    public float tightCurve = 0.55f;
    [Tooltip("How much previous curve segment affects the next")]
    public float lastBlendFactor = 2;

    /// <summary>
    /// bridge is 1 when a bridge node is to be appended and 0 otherwise; AutoInitMarkers recomputes
    /// it.
    /// </summary>
    bool bridgeEnabled = true;
    int bridge = 1;

    void OnEnable()
    {
        bridgeEnabled = true;
        _splineDataPath = "Bezier" + transform.name;
    }

    private void CreateNewSplineIfNeeded()
    {
        // Creates a new GameObject named after this region when no spline exists. The spline is
        // then parented here with an identity local transform and looping off.
        if (_WaySpline == null)
        {
            SplineGO = new GameObject("Spline" + transform.name);
            _WaySpline = SplineGO.AddComponent<BezierSpline>();
        }
        if (_WaySpline)
        {
            ResetSplineTransform();
            _WaySpline.Loop = false;
        }
    }

    void KillSpline()
    {
        DestroyImmediate(SplineGO);
        SplineGO = null;
        _WaySpline = null;

        //cleanup to make sure
        GameObject go = GameObject.Find("Spline" + transform.name);
        if (go != null)
        {
            DestroyImmediate(go);
        }
    }

    private void ResetSplineTransform()
    {
        _WaySpline.transform.parent = transform;
        _WaySpline.transform.position = Vector3.zero;
        _WaySpline.transform.localPosition = Vector3.zero;
        _WaySpline.transform.localRotation = Quaternion.identity;
        _WaySpline.transform.localScale = Vector3.one;
    }

    public void CreateNewSpline()
    {
        CreateNewSplineIfNeeded();

        // The spline is reset before the anchors are refilled, and an empty last marker slot gets
        // the bridge node first.
        _WaySpline.Reset();
        CheckBridgeNode();

        FillSplineWithPoint();
    }

    public void UpdateSplineNodes()
    {
        CreateNewSplineIfNeeded();
        FillSplineWithPoint();
    }

    public void AutoInitMarkers()
    {
        if (bridgeEnabled)
            bridge = 1;
        else
            bridge = 0;

        MapLevelButton[] levelMarkerArr = GetComponentsInChildren<MapLevelButton>();
        if (levelMarkerArr.Length > 0)
        {
            // Without a next-region node there is no bridge slot, so the array holds exactly the
            // child markers.
            if (bridge > 0 && !NextRegionFirstNode)
            {
                bridge = 0;
            }
            if (NextRegionFirstNode)
                Log.Message("AutoInitMarkers, bridge=" + bridge + "  bridge Node=" + NextRegionFirstNode.name);
            else
                Log.Message("AutoInitMarkers, bridge=" + bridge + "  bridge Node=null");
            OrderedLevelMarkers = new Transform[levelMarkerArr.Length + bridge];
            for (int i = 0; i < levelMarkerArr.Length; ++i)
            {
                OrderedLevelMarkers[i] = levelMarkerArr[i].gameObject.transform;
            }
            if (bridge > 0 && NextRegionFirstNode)
            {
                OrderedLevelMarkers[OrderedLevelMarkers.Length - 1] = NextRegionFirstNode;
                Log.Message("Adding 1 Extra Bridge Node, to node " + NextRegionFirstNode.name);
            }

            // The old spline is destroyed and rebuilt so no curves remain from an earlier marker
            // set. Smoothing relies on the curves FillSplineWithPoint adds.
            KillSpline();
            CreateNewSpline();

            AutoSmoothCurve();
        }
    }

    private void CheckBridgeNode()
    {
        if (OrderedLevelMarkers.Length == 0)
        {
            return;
        }

        // Fills the trailing slot with the bridge node only when that slot is empty.
        if (bridge > 0 && NextRegionFirstNode != null && OrderedLevelMarkers[OrderedLevelMarkers.Length - 1] == null)
        {
            OrderedLevelMarkers[OrderedLevelMarkers.Length - 1] = NextRegionFirstNode;
        }
    }

    public void AutoSmoothCurve()
    {
        if (OrderedLevelMarkers.Length == 0)
        {
            return;
        }

        CheckBridgeNode();

        // Example: tightCurve 0.55 gives segmentRatio 0.22, so each handle sits 22% of the segment
        // length from its anchor before bending.
        tightCurve = Mathf.Clamp01(tightCurve);
        float segmentRatio = tightCurve * 0.4f;

        Vector3 parentPos = OrderedLevelMarkers[0].parent.position;

        Vector3 lastCurveNormal = Vector3.zero;
        if (NextRegionFirstNode)
        {
            lastCurveNormal = NextRegionFirstNode.parent.position - parentPos;
        }

        Vector3 lastPos = OrderedLevelMarkers[0].position - parentPos;
        int lPoints = OrderedLevelMarkers.Length;

        Vector3 lastSmoothTangent = Vector3.zero;
        float lastSmoothDir = 0;

        for (int iPoint = 1; iPoint < lPoints; iPoint++)
        {
            Vector3 currPos = OrderedLevelMarkers[iPoint].position - parentPos;


            Vector3 currPointTangent = currPos - lastPos;
            // This segment runs from the previous marker to this one, and its length scales both
            // handles.
            float lastPointMag = currPointTangent.magnitude;
            currPointTangent.Normalize();

            // Calculate next point
            Vector3 nextPos;
            Vector3 nextPointTangent;
            float nextPointMag;

            // For the last marker, the next segment is extrapolated along the current one. The dot
            // product is then 1, so the final curve gets no bend of its own.
            if (iPoint < lPoints - 1)
            {
                nextPos = OrderedLevelMarkers[iPoint + 1].position - parentPos;
                nextPointTangent = nextPos - currPos;
                nextPointMag = nextPointTangent.magnitude;
                nextPointTangent.Normalize();
            }
            else
            {
                nextPos = currPos + currPointTangent * lastPointMag;
                nextPointTangent = currPointTangent;
                nextPointMag = lastPointMag;
            }

            // Calculate curve direction
            // Based on the change in direction relative to up direction
            int iCurveRef = iPoint * 3;


            float dotCurve = Vector3.Dot(currPointTangent, nextPointTangent);
            Vector3 crossCurve = Vector3.Cross(currPointTangent, nextPointTangent);

            // The z sign of the cross product says which way the path turns; Mathf.Sign gives 1
            // for zero.
            float flatCurveDir = Mathf.Sign(crossCurve.z);

            // Calculate Up normal of current point
            Vector3 smoothUp = currPointTangent.normalized;
            // Swapping x and y and negating the new y turns the direction 90 degrees in the XY
            // plane; for example, (1, 0) becomes (0, -1).
            float tempX = smoothUp.x;
            smoothUp.x = smoothUp.y;
            smoothUp.y = -tempX;

            // The previous bend carries into this curve's first handle, scaled by lastBlendFactor.
            // It is cut to a quarter when both turns go the same way.
            Vector3 prevInfluenceTangent = smoothUp * lastSmoothTangent.magnitude * lastSmoothDir * lastBlendFactor;
            if (lastSmoothDir == flatCurveDir)
            {
                prevInfluenceTangent *= 0.25f;
            }

            // The side push is offset times (1 - |dot|). It is zero on a straight run and the full
            // offset on a right-angle turn, 0.8 at the default.
            smoothUp = smoothUp * offset * flatCurveDir;
            smoothUp *= 1.0f - Mathf.Abs(dotCurve);

            // Handles sit on the straight segment at segmentRatio from each end, plus the side
            // push; only the first handle also gets the previous influence.
            _WaySpline.SetControlPoint(iCurveRef - 2, lastPos + currPointTangent * lastPointMag * segmentRatio + smoothUp + prevInfluenceTangent);
            _WaySpline.SetControlPoint(iCurveRef - 1, currPos - currPointTangent * lastPointMag * segmentRatio + smoothUp);

            lastSmoothTangent = smoothUp;
            lastSmoothDir = flatCurveDir;
            lastPos = OrderedLevelMarkers[iPoint].position - parentPos;
        }
    }

    private void FillSplineWithPoint()
    {
        if (OrderedLevelMarkers.Length == 0)
        {
            return;
        }

        Vector3 parentPos = OrderedLevelMarkers[0].parent.position;

        // Adds curves until there is one per consecutive marker pair; extra curves already present
        // are not removed.
        while (_WaySpline.CurveCount < OrderedLevelMarkers.Length - 1)
        {
            _WaySpline.AddCurve(); //while need for new points
        }

        Transform lastPointSpline = OrderedLevelMarkers[0];
        for (int iPoint = 1; iPoint < OrderedLevelMarkers.Length; iPoint++)
        {
            // Sets anchors only; the handles are left to AutoSmoothCurve.
            _WaySpline.SetControlPoint((iPoint - 1) * 3, lastPointSpline.position - parentPos);
            _WaySpline.SetControlPoint(iPoint * 3, OrderedLevelMarkers[iPoint].position - parentPos);

            lastPointSpline = OrderedLevelMarkers[iPoint];
        }
    }

    //=============================================
    // Save/Load
    //=============================================
    //Json Saving
    void SaveSplineLocal()
    {
        // Saves under _splineDataPath, the same key LoadSplineLocal reads.
        _WaySpline.ExtensionSaveToJson(_splineDataPath);
    }

    void LoadSplineLocal()
    {
        _WaySpline.ExtensionLoadFromJson(_splineDataPath);
    }
}
