/*
 * Builds a grid of reward icons for a level. When enabled, it clears its list, broadcasts a
 * request event, collects the LevelRewardData that providers send back through RegisterReward, and
 * then spawns one item per kept reward into fixed rows. Rewards are filtered and given priorities
 * from inspector data. Items can also play animations one after another when named messenger
 * events fire. OnEnable adds the listeners and OnDisable removes the same ones.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SharedCore;
using UnityEngine;
using UnityEngine.UI;

public class LevelRewardsBox : MonoBehaviour
{
    /// <summary>
    /// Serializable so the priority table can be edited as a list in the inspector.
    /// </summary>
    [Serializable]
    private struct PriorityTuple
    {
        public ECorePriorities Type;
        public int Priority;

        public PriorityTuple(ECorePriorities type, int priority)
        {
            Type = type;
            Priority = priority;
        }
    }
    
    /// <summary>
    /// The response event is private, so replies arrive only through RegisterReward, while the
    /// request event is public for providers to listen to.
    /// </summary>
    private const string LevelRewardsBoxResponseEvent = "LevelRewardsBox.LevelRewardsBoxResponseEvent";
    public const string LevelRewardsBoxRequestEvent = "LevelRewardsBox.LevelRewardsBoxRequestEvent";
    [SerializeField] private RectTransform _rootTransform;
    [SerializeField] private GameObject _rewardPrefab;

    [SerializeField] private Transform[] _rewardRows;
    [SerializeField] private List<PriorityTuple> _corePriorities = new List<PriorityTuple>();

    private List<LevelRewardData> _levelRewards = new List<LevelRewardData>();

    [SerializeField]
    private int _maxRewardsPerRow = 3;

    private List<LevelRewardsBoxItem> _items = new List<LevelRewardsBoxItem>();

    [SerializeField] private List<LevelRewardsBoxTypes> _ignoreTypes = new List<LevelRewardsBoxTypes>();

    [SerializeField] private List<AnimData> Animations;

    /// <summary>
    /// Keeps the exact delegate added for each listener name so CleanupAnims can remove that same
    /// instance.
    /// </summary>
    private Dictionary<string, Action> _animActions = new Dictionary<string, Action>(); 

    [SerializeField] private bool _hideMultiplierBadges;
    
    [SerializeField] private bool _initTextMultipliedAmount;

    [SerializeField] private bool _ignoreNonBuffable;
    
    [Serializable]
    private struct AnimData
    {
        public string AnimListener;
        public string AnimName;
        public float DelaySeconds;
        [Tooltip("If greater than 0 then it will only play if that min multiplier is active and the prize is buffable")]
        public int MinMultiplierToPlay;
    }

    private Coroutine _itemsAnimCoroutine;

    public enum LevelRewardsBoxTypes
    {
        CORE,
        EVENTS
    }

    public enum ECorePriorities
    {
        NONE,
        STARS,
        CHERRIES,
        SCROLLS,
    }

    public struct LevelRewardData
    {
        public Sprite Icon;
        public int Amount;
        public int Priority;
        public bool IsBuffable;
        public LevelRewardsBoxTypes Type;
        public ECorePriorities PriorityType;
    }

    private void OnEnable()
    {
        Messenger.AddListener<LevelRewardData>(LevelRewardsBoxResponseEvent, OnRewardResponse);

        Init();

        SetupAnims();
    }

    private void OnDisable()
    {
        Messenger.RemoveListener<LevelRewardData>(LevelRewardsBoxResponseEvent, OnRewardResponse);
        
        CleanupAnims();

        foreach (var row in _rewardRows)
            row.KillChildren();
    }

    public void Init()
    {
        _levelRewards.Clear();
        // Only rewards added to the list by the time this broadcast returns are spawned by the
        // next line.
        Messenger.Broadcast(LevelRewardsBoxRequestEvent);

        SpawnRewards();

        StartCoroutine(RebuildLayout());
    }

    private void SetupAnims()
    {
        if (Animations.Count < 1)
            return;

        foreach (var anim in Animations)
        {
            var key = anim.AnimListener;

            if (!_animActions.ContainsKey(key))
            {
                // key is declared inside the loop, so each lambda captures its own listener name.
                _animActions[key] = () => { PlayItemsAnimations(key); };
            
                // Two AnimData entries sharing a listener register the delegate only once.
                Messenger.AddListener(key, _animActions[key]);
            }
        }
    }

    private void CleanupAnims()
    {
        if (_animActions.Count < 1)
            return;
        
        foreach (var action in _animActions)
        {
            Messenger.RemoveListener(action.Key, action.Value);
        }

        _animActions.Clear();
    }

    public void PlayItemsAnimations(string listener)
    {
        if (_itemsAnimCoroutine != null)
            StopCoroutine(_itemsAnimCoroutine);

        _itemsAnimCoroutine = StartCoroutine(DoPlayItemsAnimations(listener));
    }

    public void ExecuteConditionComparer()
    {
        foreach (var item in _items)
        {
            // Only items whose multiplier badge is visible run their comparisons, so rewards that
            // are not buffable or whose badges are hidden are skipped.
            if(item.MultiplierIconsRoot.activeInHierarchy)
                item.Comparer.ExecuteComparisonsAndCallbacks();
        }
    }

    private IEnumerator DoPlayItemsAnimations(string listener)
    {
        // Find returns a default AnimData when no entry matches, giving a null name and no delay.
        var data = Animations.Find(d => d.AnimListener == listener);

        WaitForSeconds delay = null;

        if (data.DelaySeconds > 0)
            delay = new WaitForSeconds(data.DelaySeconds);
       
        // With a delay, items start one after another and the wait also follows the last item;
        // without one, all start in the same frame. PlayItemsAnimations stops any earlier run
        // before starting this one.
        foreach (var item in _items)
        {
            item.PlayAnim(data.AnimName, data.MinMultiplierToPlay);

            if(delay != null)
                yield return delay;
        }
    }

    private IEnumerator RebuildLayout()
    {
        LayoutRebuilder.MarkLayoutForRebuild(_rootTransform);
        yield return null;
        LayoutRebuilder.MarkLayoutForRebuild(_rootTransform);
    }

    public static void RegisterReward(LevelRewardData data)
    {
        Messenger.Broadcast(LevelRewardsBoxResponseEvent, data);
    }

    private void OnRewardResponse(LevelRewardData data)
    {
        // Drops rewards with an amount below 1, rewards that are not buffable when
        // _ignoreNonBuffable is set, and rewards of ignored types.
        if (
            data.Amount < 1 || 
            (_ignoreNonBuffable && !data.IsBuffable) || 
            (_ignoreTypes.Count > 0 && _ignoreTypes.Contains(data.Type)))
            return;
        
        // The first _corePriorities entry whose Type matches replaces the sent Priority, e.g. a
        // STARS reward with a STARS entry of 0 gets 0, while NONE keeps the sent value.
        if (data.PriorityType != ECorePriorities.NONE && _corePriorities != null && _corePriorities.Count > 0)
        {
            foreach (var cp in _corePriorities)
            {
                if (cp.Type == data.PriorityType)
                {
                    data.Priority = cp.Priority;
                    break;
                }
            }
        }
        
        _levelRewards.Add(data);
    }
    
    private void SpawnRewards()
    {
        _items.Clear();

        // disable all
        foreach (var row in _rewardRows)
            row.gameObject.SetActive(false);

        var currentRowIndex = 0;

        var currentRow = _rewardRows[currentRowIndex];

        currentRow.gameObject.SetActive(true);

        // Lower Priority values spawn first, and OrderBy keeps arrival order for equal priorities.
        foreach (var reward in _levelRewards.OrderBy(r => r.Priority))
        {
            // if we have added the max num of rewards per row, move to next row
            if (currentRow.childCount >= _maxRewardsPerRow)
            {
                // Rows fill in order, and once every row is full the rest are dropped, e.g. 7
                // rewards with 3 per row and 2 rows show only the first 6.
                currentRowIndex++;
                if (currentRowIndex > _rewardRows.Length - 1)
                    break;
                currentRow = _rewardRows[currentRowIndex];
                
                currentRow.gameObject.SetActive(true);
            }
            
            // instantiate and set up rewards
            var rewardGo = Instantiate(_rewardPrefab, currentRow);
            rewardGo.SetActive(true);
            var item = rewardGo.GetComponent<LevelRewardsBoxItem>();
            _items.Add(item);
            item.Icon.sprite = reward.Icon;
            item.OriginalAmount = reward.Amount;
            item.Multiplier = FirstTryMultiplierAssistant.Instance.CachedMultiplier;

            item.MultiplierIconsRoot.SetActive(reward.IsBuffable && !_hideMultiplierBadges);

            // Only buffable rewards are multiplied, and only when _initTextMultipliedAmount is
            // set, e.g. amount 5 with multiplier 2 shows x10 and otherwise x5.
            var amount = reward.IsBuffable && _initTextMultipliedAmount ? reward.Amount * FirstTryMultiplierAssistant.Instance.CachedMultiplier : reward.Amount;

            item.IsBuffable = reward.IsBuffable;
            
            item.Amount.text = $"x{amount}";
        }
        
        foreach (var row in _rewardRows)
        {
            // Only the rows switched on above are rebuilt, so their sizes are current within the
            // same frame.
            if (row.gameObject.activeSelf)
            {
                var transform = row.GetComponent<RectTransform>();
                if (transform)
                {
                    LayoutRebuilder.ForceRebuildLayoutImmediate(transform);
                }
                else
                {
                    Debug.LogError($"Can't get rectTransform from row");
                }
            }
        }
    }
}
