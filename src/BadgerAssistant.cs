/*
 * BadgerAssistant is a service that puts badges on chips as slots are decorated. Badgers announce
 * themselves when they initialize, again when Start broadcasts a request, and leave through
 * OnBadgerDestroyed. On each DecorateSlotRequest it asks the active badgers, in the order they
 * registered, for a tier and takes the first one that answers. It then instantiates that tier's
 * prefab under the chip and initializes its PieceBadge. CreateBadger builds badgers and falls back
 * to a default badge collection that is loaded on first use.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using SyleRex.TG;
using SharedCore;
using UnityEngine;

/// <summary>
/// Controls badge creation.
/// </summary>
[Prefab("BadgerAssistant")]
public class BadgerAssistant : MonoService<BadgerAssistant>
{
    /// <summary>
    /// Asset reference used to load the default BadgeCollection on first use.
    /// </summary>
    public AssetByGuidBundleReference DefaultBadgeCollection;

    private BadgeCollection _defaultBadgeCollectionInstance;

    /// <summary>
    /// Reading this loads the collection if it is not loaded yet.
    /// </summary>
    public BadgeCollection DefaultBadgeCollectionInstance
    {
        get
        {
            GenerateDefaultBadgeCollectionInstance();
            return _defaultBadgeCollectionInstance;
        }
        private set { _defaultBadgeCollectionInstance = value; }
    }

    private List<Badger> _activeBadgers = new List<Badger>();

    public ReadOnlyCollection<Badger> GetActiveBadgers
    {
        get { return new ReadOnlyCollection<Badger>(_activeBadgers); }
    }

    /// <summary>
    /// Listeners are added in Awake so that badger announcements made before Start are already
    /// caught.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        Messenger.AddListener<Badger>("BadgeEvents.OnActiveBadgerRequestWithObject", OnActiveBadgerResponseWithObject);
        Messenger.AddListener<Slot>("SlotGenerator.DecorateSlotRequest", ApplyBadgeToSlot);
        Messenger.AddListener<Badger>("BadgerEvents.OnBadgerDestroyed", UnregisterBadger);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        Messenger.RemoveListener<Badger>("BadgeEvents.OnActiveBadgerRequestWithObject", OnActiveBadgerResponseWithObject);
        Messenger.RemoveListener<Slot>("SlotGenerator.DecorateSlotRequest", ApplyBadgeToSlot);
        Messenger.RemoveListener<Badger>("BadgerEvents.OnBadgerDestroyed", UnregisterBadger);
    }

    protected void Start()
    {
        // Asks badgers that initialized before this service was listening to announce themselves
        // again.
        Messenger.Broadcast("BadgeEvents.OnRequestActiveBadgers");
    }

    /// <summary>
    /// The new badger registers itself during Initialize, so it is already in the active list when
    /// returned if this service was listening.
    /// </summary>
    public Badger CreateBadger(TGConfigNode configNode, BadgeCollection collectionData = null, System.Func<bool> predicate = null)
    {
        Badger result = new Badger();

        if (collectionData == null)
        {
            GenerateDefaultBadgeCollectionInstance();
            collectionData = DefaultBadgeCollectionInstance;
        }

        result.Initialize(configNode, collectionData, predicate);
        return result;
    }

    void GenerateDefaultBadgeCollectionInstance()
    {
        // Unity's object truthiness is false for a destroyed instance as well as null, so a
        // destroyed collection is loaded again.
        if (!_defaultBadgeCollectionInstance)
        {
            // The `as` cast gives null if the loaded object is not a BadgeCollection.
            _defaultBadgeCollectionInstance = ContentAssistant.main.LoadAndInstantiateScriptableObjectResource(DefaultBadgeCollection) as BadgeCollection;
        }
    }

    protected void OnActiveBadgerResponseWithObject(Badger badger)
    {
        if (!_activeBadgers.Contains(badger))
        {
            _activeBadgers.Add(badger);
        }
    }

    protected void UnregisterBadger(Badger badger)
    {
        if (_activeBadgers.Contains(badger))
        {
            _activeBadgers.Remove(badger);
        }
    }

    /// <summary>
    /// Badgers earlier in the list take priority; a later badger only rolls when every earlier one
    /// returned null. Each roll passes true, so a hit counts toward that tier's per-level max.
    /// </summary>
    void ApplyBadgeToSlot(Slot slot)
    {
        if (slot == null ||
            slot.chip == null ||
            _activeBadgers.Any() == false)
            return;

        Badger badger = null;
        Badger.BadgeData selectedBadge = null;
        for (int i = 0; i < _activeBadgers.Count; i++)
        {
            badger = _activeBadgers[i];
            selectedBadge = badger.GetBadgeToSpawn(slot.chip, true);
            if (selectedBadge != null)
                break;
        }

        if (selectedBadge == null)
            return;

        if (!selectedBadge.BadgePrefab)
        {
            Log.Error("selectedBadge.BadgePrefab is null for " + selectedBadge.Name);
            return;
        }

        var badgeInstance = Instantiate(selectedBadge.BadgePrefab);
        if (badgeInstance == null)
        {
            Debug.LogError("Can't instantiate asset bundle prefab for badge: " + selectedBadge.Name);
            return;
        }

        var badgePiece = badgeInstance.GetComponent<PieceBadge>();
        if (badgePiece == null)
        {
            Debug.LogError("Can't get pieceBadge script from badge: " + selectedBadge.Name);
            return;
        }

        //attach to chip (pieces create under view root not under content view Keep in mind)
        badgeInstance.transform.parent = slot.chip.gameObject.transform;
        // Puts the badge at the chip's origin after parenting.
        badgeInstance.transform.localPosition = Vector3.zero;

        // The badger is handed over so the badge can report back through OnBadgeCleared when it is
        // cleared.
        badgePiece.Initialize(slot.chip, badger, selectedBadge.Name, selectedBadge.PointValue, selectedBadge.Identifier);

        Messenger.Broadcast("BadgeEvents.OnBadgeSpawned", badger, badgePiece);
    }
}
