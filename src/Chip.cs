using System;
using System.Collections;
using System.Collections.Generic;
using SyleRex.SlotControl;
using UnityEngine;

/// <summary>
/// The component on every piece. It keeps the piece's place on the board (slot), its colour (id)
/// and its state, moves it to the centre of its slot when it is off it (falling), and runs its
/// destruction through the sibling IChipLogic. While a chip falls or is being destroyed it holds
/// SessionAssistant.busyCount, so the turn waits for it.
/// </summary>
public class Chip : MonoBehaviour
{
    public const string ChipDestroyStartSignal = "Chip.ChipDestroyStartSignal";
    public const string ChipHideStartSignal = "Chip.ChipHideStartSignal";

    public static readonly string Green = "Green";
    public static readonly string Orange = "Orange";
    public static readonly string White = "White";
    public static readonly string Blue = "Blue";
    public static readonly string Yellow = "Yellow";
    public static readonly string Red = "Red";
    public static readonly string Purple = "Purple";
    public static readonly string Pink = "Pink";

    /// <summary>
    /// Colour names indexed by id; "SimpleChip" + chipTypes[id] names the piece prefab. Ids 0 to 6
    /// follow the piece types (bean, butterfly, cloud, crystal, honey, feather, mushroom).
    /// </summary>
    public static readonly string[] chipTypes = { Green, Orange, White, Blue, Yellow, Red, Purple, Pink };

    public static readonly Color[] colors =
    {
        new Color(0f, 1f, 0f), new Color(1f, 0.65f, 0f), new Color(1f, 1f, 1f), new Color(0f, 0.35f, 1f),
        new Color(1f, 1f, 0f), new Color(1f, 0f, 0f), new Color(0.5f, 0f, 1f), new Color(1f, 0.75f, 0.75f)
    };

    /// <summary>
    /// An id that matches every colour.
    /// </summary>
    public const int UniversalColorId = 10;

    /// <summary>
    /// While above zero, no chip falls (a jar holds the board while it swallows pieces).
    /// </summary>
    public static int gravityBlockerCount;

    const float acceleration = 20f;

    public int id;
    public string chipType;
    public string gooCoveredAnimName;
    public bool destroyable = true;
    public bool busy;
    public bool dontPlayMatchPop;
    public bool Replacing;
    public Solution solution;
    public int movementID;
    public int swapEvent;
    public float velocity;
    public Coroutine chipPhysics;

    public BreakLocation ChipPhysicsDebugPosition { get; set; }
    public bool Destroying { get; set; }
    public Slot slot { get; set; }

    internal bool falling;
    bool holdsDestroyBusy;
    bool collected;
    bool gooEffected;
    IChipLogic _logic;
    SimpleChip _simpleChip;
    CollectableChip _collectableChip;

    public IChipLogic logic
    {
        get
        {
            if (!_logic)
            {
                _logic = GetComponent<IChipLogic>();
            }
            return _logic;
        }
    }

    public SimpleChip simpleChip
    {
        get
        {
            if (!_simpleChip)
            {
                _simpleChip = GetComponent<SimpleChip>();
            }
            return _simpleChip;
        }
    }

    public CollectableChip collectableChip
    {
        get
        {
            if (!_collectableChip)
            {
                _collectableChip = GetComponent<CollectableChip>();
            }
            return _collectableChip;
        }
    }

    /// <summary>
    /// Goo coats the collectable part when there is one.
    /// </summary>
    public bool isGooEffected
    {
        get { return collectableChip ? collectableChip.isGooEffected : gooEffected; }
        set
        {
            gooEffected = value;
            if (collectableChip)
            {
                collectableChip.isGooEffected = value;
            }
        }
    }

    public static int GetChipId(string colour)
    {
        return Array.IndexOf(chipTypes, colour);
    }

    void Awake()
    {
        if (string.IsNullOrEmpty(chipType) && logic)
        {
            chipType = logic.GetChipType();
        }
    }

    void OnEnable()
    {
        chipPhysics = StartCoroutine(ChipPhysics());
    }

    void OnDisable()
    {
        StopFalling();
        ReleaseDestroyBusy();
    }

    void OnDestroy()
    {
        StopFalling();
        Collect();
        ReleaseDestroyBusy();
        if (slot && slot.chip == this)
        {
            slot.chip = null;
        }
    }

    /// <summary>
    /// Moves the chip to the centre of its slot, speeding up to chip_max_velocity. It does nothing
    /// while another routine keeps the chip busy (a swap, a destruction).
    /// </summary>
    IEnumerator ChipPhysics()
    {
        while (true)
        {
            yield return null;
            ChipPhysicsDebugPosition = BreakLocation.ManualPhysicsUpdate_1;
            if (!slot || (busy && !falling))
            {
                StopFalling();
                continue;
            }

            var localPos = transform.localPosition;
            var offset = new Vector2(localPos.x, localPos.y);
            if (offset.sqrMagnitude < 0.000001f)
            {
                if (offset.sqrMagnitude > 0f)
                {
                    transform.localPosition = new Vector3(0f, 0f, localPos.z);
                }
                if (falling)
                {
                    Land();
                }
                continue;
            }

            ChipPhysicsDebugPosition = BreakLocation.ManualPhysicsUpdate_2;
            BeginFall();
            velocity = Mathf.Min(velocity + acceleration * Time.deltaTime, ProjectParameters.main.chip_max_velocity);
            float step = velocity * Time.deltaTime;
            float distance = offset.magnitude;
            offset = distance <= step ? Vector2.zero : offset - offset / distance * step;
            transform.localPosition = new Vector3(offset.x, offset.y, localPos.z);
        }
    }

    /// <summary>
    /// Marks the chip falling (busy, counted in busyCount) when it is off its slot's centre. Called
    /// as soon as gravity or a generator puts it in a slot, so the turn sees it busy at once.
    /// </summary>
    internal void BeginFall()
    {
        if (falling || busy || !slot)
        {
            return;
        }
        var localPos = transform.localPosition;
        if (localPos.x * localPos.x + localPos.y * localPos.y < 0.000001f)
        {
            return;
        }
        falling = true;
        busy = true;
        velocity = 0f;
        SessionAssistant.busyCount++;
    }

    /// <summary>
    /// Ends the fall of a chip that has reached its slot's centre, whoever moved it there.
    /// </summary>
    internal void LandIfCentred()
    {
        var localPos = transform.localPosition;
        if (falling && localPos.x * localPos.x + localPos.y * localPos.y < 0.000001f)
        {
            Land();
        }
    }

    void Land()
    {
        ChipPhysicsDebugPosition = BreakLocation.ManualPhysicsUpdate_3;
        StopFalling();
        busy = false;
        if (SessionAssistant.main)
        {
            movementID = SessionAssistant.main.GetMovementID();
        }
        OnHit();
    }

    void StopFalling()
    {
        if (!falling)
        {
            return;
        }
        falling = false;
        velocity = 0f;
        SessionAssistant.busyCount--;
    }

    /// <summary>
    /// The landing reaction.
    /// </summary>
    public void OnHit()
    {
        Play("Hit");
    }

    /// <summary>
    /// Starts the destruction once: the chip's logic decides how it goes and may call it off. With
    /// instant set, the chip leaves the board at once without its logic's routine.
    /// </summary>
    public void DestroyChip(bool instant = false, bool forced = false, bool isCaptureBombTarget = false)
    {
        if (Destroying)
        {
            return;
        }
        Destroying = true;
        SharedCore.Messenger.Broadcast<Chip>(ChipDestroyStartSignal, this);

        if (instant || !logic)
        {
            ParentRemove();
            Destroy(gameObject);
            return;
        }

        holdsDestroyBusy = true;
        SessionAssistant.busyCount++;
        StartCoroutine(DestroyRoutine(forced, isCaptureBombTarget));
    }

    IEnumerator DestroyRoutine(bool forced, bool isCaptureBombTarget)
    {
        yield return StartCoroutine(logic.Destroying(forced, isCaptureBombTarget));
        ReleaseDestroyBusy();
    }

    void ReleaseDestroyBusy()
    {
        if (holdsDestroyBusy)
        {
            holdsDestroyBusy = false;
            SessionAssistant.busyCount--;
        }
    }

    /// <summary>
    /// Takes the chip off the board without collecting it. Animated, it shrinks away first.
    /// </summary>
    public void HideChip(bool animate = true)
    {
        SharedCore.Messenger.Broadcast<Chip>(ChipHideStartSignal, this);
        ParentRemove();
        if (animate)
        {
            StartCoroutine(HideRoutine());
        }
        else
        {
            Destroy(gameObject);
        }
    }

    IEnumerator HideRoutine()
    {
        yield return StartCoroutine(MinimizeRoutine());
        Destroy(gameObject);
    }

    /// <summary>
    /// Shrinks the piece to nothing in 0.3 s.
    /// </summary>
    public void Minimize()
    {
        StartCoroutine(MinimizeRoutine());
    }

    IEnumerator MinimizeRoutine()
    {
        var start = transform.localScale;
        const float duration = 0.3f;
        for (float t = 0f; t < duration; t += Time.deltaTime)
        {
            transform.localScale = Vector3.Lerp(start, new Vector3(0f, 0f, start.z), t / duration);
            yield return null;
        }
        transform.localScale = new Vector3(0f, 0f, start.z);
    }

    /// <summary>
    /// Lets a badge riding on this chip be collected before the chip is replaced.
    /// </summary>
    public void CheckBadgeToCollect()
    {
        if (GetComponentInChildren<PieceBadge>())
        {
            SharedCore.Messenger.Broadcast<Chip>(ChipDestroyStartSignal, this);
        }
    }

    /// <summary>
    /// Detaches the chip from its slot and the board; the object stays. A chip leaving this way
    /// while being destroyed counts toward the level's collection targets.
    /// </summary>
    public void ParentRemove()
    {
        StopFalling();
        Collect();
        ReleaseDestroyBusy();
        if (slot && slot.chip == this)
        {
            slot.chip = null;
        }
        slot = null;
        transform.SetParent(null, true);
    }

    void Collect()
    {
        if (collected || !Destroying || !SessionAssistant.main)
        {
            return;
        }
        collected = true;
        var cc = collectableChip;
        if (cc && !cc.isGooEffected && !cc.isJarAffected && !cc.isIndirectType)
        {
            // The bracelet's charm counts at least 1 a piece, target of the level or not (as
            // Game3Utility.CalculateCollectionCountOfCharmBraceletForDisplay shows it).
            SessionAssistant.main.IncrementCollectionCount(cc.type, cc.type == SessionAssistant.CurrentBraceletCharmType ? Mathf.Max(cc.GetCollectionValue(), 1) : cc.GetCollectionValue());
        }
    }

    /// <summary>
    /// Adds this chip's share of its match to the score (a match of n chips is worth 2^(n-3)
    /// times scoreC in all).
    /// </summary>
    public void SetScore(float share)
    {
        if (SessionAssistant.main)
        {
            SessionAssistant.main.score += Mathf.RoundToInt(share * SessionAssistant.scoreC);
        }
    }

    public void Play(string clip)
    {
        var animator = GetComponent<Animator>();
        if (animator && animator.enabled)
        {
            animator.Play(clip);
        }
    }

    public bool IsPlaying(string clip)
    {
        var animator = GetComponent<Animator>();
        if (!animator || !animator.enabled)
        {
            return false;
        }
        var state = animator.GetCurrentAnimatorStateInfo(0);
        return state.IsName(clip) && state.normalizedTime < 1f;
    }

    /// <summary>
    /// Flashes the chip until the hint it belongs to is stopped (hintEventCount moves on).
    /// </summary>
    public void Flashing(int hintEventId)
    {
        StartCoroutine(FlashingRoutine(hintEventId));
    }

    IEnumerator FlashingRoutine(int hintEventId)
    {
        while (SessionAssistant.main && SessionAssistant.main.hintEventCount == hintEventId && slot && !Destroying)
        {
            if (!busy && !IsPlaying("Flashing"))
            {
                Play("Flashing");
            }
            yield return null;
        }
    }

    public bool IsSimple()
    {
        return chipType == "SimpleChip";
    }

    public bool IsColored()
    {
        return id >= 0 && id < colors.Length;
    }

    public bool IsUniversalColor()
    {
        return id == UniversalColorId;
    }

    public bool IsMatcheble()
    {
        return !Destroying && logic && logic.IsMatchable();
    }

    public bool Compare(string colour)
    {
        return IsColored() && chipTypes[id] == colour;
    }

    public int GetPotencial()
    {
        return logic.GetPotencial();
    }

    public List<Chip> GetDangeredChips(List<Chip> stack)
    {
        return logic.GetDangeredChips(stack);
    }
}
