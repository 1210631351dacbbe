/*
 * A map node with a central pivot, a top-icon pivot and at most one spawned icon tied to a
 * limited-time event. InsertTopIcon instantiates the request's prefab under the top pivot, records
 * the event as EventOwner, hooks the optional click handler to a Button, and lets any
 * RegionNodeIconBase on the icon initialise against this node. RemoveTopIcon clears the pivot's
 * children and the owner. RegionNodeSystem looks nodes up by Id, and the inspector rejects
 * negative ids.
 */
using UnityEngine;
using Sirenix.OdinInspector;
using I2.Loc;

public class RegionNode : MonoBehaviour
{
    [SerializeField, Required] private Transform _centralNodePivot;
    [SerializeField, Required] private Transform _topIconPivot;
    private GameObject _iconGO;
    [SerializeField, ValidateInput("IdValid")] private int _id= -1;

    public int Id { get { return _id; } }

    private void Awake()
    {
        Init();
    }

    /// <summary>
    /// Missing pivots are only logged; the node stays enabled.
    /// </summary>
    private void Init()
    {
        if (!_centralNodePivot)
        {
            NodeError("Missing _centralNodePivot");
        }

        if (!_topIconPivot)
        {
            NodeError("Missing _topIconPivot");
        }
    }

    public void InsertTopIcon(RegionNodeSystem.RegionNodeIconRequest request)
    {
        // The owner is recorded before the icon is spawned. RegionNodeSystem compares it by event
        // Id to decide whether a node needs a new icon.
        EventOwner = request.GameEvent;

        _iconGO = _topIconPivot.InstantiateChild(request.Prefab, false, true, true, true);

        // The icon is centred on the pivot by zeroing its anchored position. This requires the
        // prefab root to carry a RectTransform.
        RectTransform rect = _iconGO.GetComponent<RectTransform>();
        rect.anchoredPosition = Vector2.zero;

        if (request.NodeButtonClick != null)
        {
            // The Button on the icon root is preferred, with the first one among its children as a
            // fallback. If neither exists, the click handler is silently not attached.
            UnityEngine.UI.Button btn = _iconGO.GetComponent<UnityEngine.UI.Button>();
            if (btn == null)
            {
                btn = _iconGO.GetComponentInChildren<UnityEngine.UI.Button>();
            }
            if (btn != null)
            {
                btn.onClick.AddListener(request.NodeButtonClick);
            }
        }

        InitAfterIconInsertion();
    }

    public Transform GetCentralNodePivot()
    {
        return _centralNodePivot;
    }

    public Transform GetTopIconPivot()
    {
        return _topIconPivot;
    }

    public bool HasAssignedIcon()
    {
        return _iconGO != null;
    }

    public Transform GetRegionNodePosition()
    {
        if (_iconGO != null)
        {
            return _iconGO.transform;
        }
        return null;
    }

    public LimitedTimeEventAssistant.EventBase EventOwner { get; private set; }

    /// <summary>
    /// This runs after the icon exists, so the icon component can read this node's pivots and
    /// EventOwner during its own Init.
    /// </summary>
    private void InitAfterIconInsertion()
    {
        if(_iconGO == null)
        {
            Debug.LogError("_iconGo == null");
            return;
        }
        RegionNodeIconBase iconState = _iconGO.GetComponent<RegionNodeIconBase>();
        if (iconState != null)
        {
            iconState.Init(this);
        }
    }
    /// <summary>
    /// Clearing EventOwner makes the next ShowNodeIcons treat the node as unowned and insert a
    /// fresh icon.
    /// </summary>
    public void RemoveTopIcon()
    {
        _topIconPivot.KillChildren();
        EventOwner = null;
    }

    /// <summary>
    /// Log lines are prefixed with this node's id and the player's current level, to tell nodes
    /// apart.
    /// </summary>
    private void NodeError(string msg)
    {
        Log.Error(string.Format("[RegionNode:{0},lvl:{1}] {2}", _id.ToString(), ApiManager.Instance.CurrentLevel.ToString(), msg));
    }
    
    /// <summary>
    /// This is the validator named in the ValidateInput attribute on _id. It flags the default -1
    /// as unset.
    /// </summary>
    private bool IdValid(int id)
    {
        return id > -1;
    }
}
