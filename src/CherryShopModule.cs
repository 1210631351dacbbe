/*
 * Drives the cherry-tree reward strip: five cherries picked one per harvest plus a sixth bonus
 * slot, with their animations, reward amounts, status text and countdown. Data comes from
 * CherryTree (harvest count, view state, timer) and from the shared config (reward amounts, unlock
 * level, bonus type). RefreshAll is the main path: it hides every status text, reloads config,
 * works out the module state, redraws the amounts and text, then replays the cherry animations.
 * Harvest and timer broadcasts reach the module only while it is enabled. A short block timer
 * started by the pick animation holds back the animation and text refreshes so the collect
 * animation can finish.
 */
using JALDATIX;
using Rewards;
using SharedCore;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CherryShopModule : MonoBehaviour
{
    /// <summary>
    /// The numeric values double as indices into TextStates, so that array must follow this order
    /// (index 3 is the locked text, index 4 the collecting indicator).
    /// </summary>
    public enum ModuleState
    {
        Growing,
        Harvestable,
        Exhausted,
        passToUnlock,
        collectingServer
    }
    public GameObject CherryBumpPrefab;
    public float CherryFlyDelayTime = 0.250f;
    public CherryTreeDialog CTdialog;
    public GameObject CollectibleGlow;
    public GameObject[] BonusObjects;
    //Visuals
    public Image[] icons;
    public TextMeshProUGUI[] AmountText;
    public GameObject[] TextStates;
    public TextMeshProUGUI CherryTimerText;
    /// <summary>
    /// Passed as the title key to the reward preview popup shown when a cherry is tapped while the
    /// tree is locked.
    /// </summary>
    public string RewardPreviewLocKey = "Need i2 key here";
    /// <summary>
    /// Set in Start, so it holds whichever instance started last.
    /// </summary>
    public static CherryShopModule m;
    private CherryTree CTmanager;
    /// <summary>
    /// Index of the next cherry to pick, which is CherryTree's HarvestsToday count; re-read by
    /// several methods before use.
    /// </summary>
    private int activeCherryIX = 0;
    private string unlockText;
    /// <summary>
    /// Replaced from config in RefreshConfig; 29 only holds until then.
    /// </summary>
    private int CherryUnlockLevel = 29;//def.
    public int[] RewardValues;
    [HideInInspector]
    public string RewardBonusType = "gold";
    /// <summary>
    /// Stays passToUnlock until CalculateState first runs.
    /// </summary>
    private ModuleState state = ModuleState.passToUnlock;
    public Animation cherryAnimator;
    private IEnumerator _tutorialCoroutine;
    private Transform UI;

    //block button press animations for given time
    //to prevent spastic rapid pressing of buttons
    private float blockTimerUi = 0f;
    private int blockNextPlayID = -1;//id must match when below is active
    private void Start()
    {
        // OnEnable runs before Start on first activation, so listeners and the tutorial check may
        // already have run by this point.
        m = this;
        if (CTdialog == null)
        {
            CTdialog = GetComponent<CherryTreeDialog>();
        }
        if (cherryAnimator == null)
        {
            cherryAnimator = GetComponent<Animation>();
        }

        if (CTmanager == null)
        {
            CTmanager = CherryTree.Instance;
        }

        // Must run before the format below, because it loads the real unlock level from config.
        RefreshAll();

        // RefreshAll has just hidden this text unless the tree is locked, so the look-up includes
        // inactive objects.
        var th = TextStates[3].GetComponentInChildren<TextMeshProUGUI>(true);
        // Replaces the placeholder in the locked text once, e.g. a level of 29 fills "{0}" with
        // 29.
        string loca = string.Format(th.text, CherryUnlockLevel);
        th.text = loca;

        Messenger.Broadcast("CheckCherryCallout");
    }

    private void OnEnable()
    {
        Messenger.AddListener(CherryTree.OnCherryHarvested, OnHarvested);
        Messenger.AddListener(CherryTree.OnUpdateCherryTimer, OnUpdateCherryTimer);

        // Shows the timer straight away instead of waiting for the next timer broadcast.
        OnUpdateCherryTimer();
        OnModuleEnabled();
    }

    private void OnDisable()
    {
        // Mirrors OnEnable so a disabled module no longer refreshes on harvest or timer events.
        Messenger.RemoveListener(CherryTree.OnCherryHarvested, OnHarvested);
        Messenger.RemoveListener(CherryTree.OnUpdateCherryTimer, OnUpdateCherryTimer);
    }
    private void OnModuleEnabled()
    {
        if (CherryTree.main && CherryTree.main.IsNeedToShowTutorial())
        {
            // The tutorial runs on CharmKing's coroutine host rather than on this component, so it
            // is also stopped through that host.
            _tutorialCoroutine = CherryTreeTutorial.Run(transform);
            CharmKing.Instance.StartCoroutine(_tutorialCoroutine);
        }
    }

    public void CancelTutorialIfNeed()
    {
        if (_tutorialCoroutine != null)
        {
            CharmKing.Instance.StopCoroutine(_tutorialCoroutine);
            // Clearing the reference makes later calls do nothing until a new tutorial starts.
            _tutorialCoroutine = null;
            CherryTreeTutorial.FinishTutorial();
        }
    }
    public void ResetAll()
    {
        Debug.LogFormat("<color=orange> Cherry Shop Module RESET ALL !!!  </color>");
        // Runs the same refresh as a harvest, with reset left false, so animations follow the
        // normal locked or unlocked path.
        RefreshAll(false);
    }
    private void OnHarvested()
    {
        RefreshAll();
    }

   private void RefreshAll(bool reset = false)
    {
        // Every status text is hidden first so that only the one SetTextState enables stays
        // visible.
        DisableTextObjects();
        // Config loads before the state and visuals because UpdateVisuals reads RewardValues and
        // RewardBonusType.
        RefreshConfig();
        CalculateState();
        UpdateVisuals();
        UpdateAnimations(reset);
        Messenger.Broadcast("CheckCherryCallout");
    }

    private void RefreshConfig()
    {
        //load fallback values just in case they didn't get loaded properly
        RewardValues = new int[6];
        for (int i = 0; i < RewardValues.Length; i++)
        {
            // Fallback amounts come out as 1, 2, 3, 4, 5, and the bonus slot is set to 2 below.
            RewardValues[i] = i + 1;
        }
        RewardValues[(RewardValues.Length - 1)] = 2; // CherryBonus default config value
        //load correct entries from config

        CherryUnlockLevel = JALDATIX.Config.Instance.cherryUnlockLevel;
        // Slots 0 to 4 are the five cherries in pick order; slot 5 is the bonus amount.
        RewardValues[0] = JALDATIX.Config.Instance.cherryReward1;
        RewardValues[1] = JALDATIX.Config.Instance.cherryReward2;
        RewardValues[2] = JALDATIX.Config.Instance.cherryReward3;
        RewardValues[3] = JALDATIX.Config.Instance.cherryReward4;
        RewardValues[4] = JALDATIX.Config.Instance.cherryReward5;
        RewardValues[5] = JALDATIX.Config.Instance.cherryBonus;

        RewardBonusType = JALDATIX.Config.Instance.cherryBonusType;
        Log.Message($"Parsed Cherry Shop Rewards. UnlockLevel={CherryUnlockLevel}  bonus type={RewardBonusType}");
        Log.Message("Cherry Reward amounts =" + RewardValues.ToJson());
    }

    public bool IsCherryPickAvailable()
    {
        return CTmanager.IsHarvestable;
    }

    private bool CherryLocked()
    {
        return !CherryTree.instance.IsUnlocked;
    }

    private void CalculateState()
    {
        activeCherryIX = CTmanager.HarvestsToday;
        state = ModuleState.passToUnlock;
        if (!CherryLocked())
        {
            // The cast maps by number, so the first three ModuleState members must carry the same
            // values as CherryTree.State.
            state = (ModuleState)CTmanager.ViewState;
        }

        if (CollectibleGlow != null)
        {
            bool active = (state == ModuleState.Harvestable);
            CollectibleGlow.SetActive(active);
        }

    }

    public void OnCherryBonusPressed(int id05)
    {
        const RewardType bonusReward = RewardType.cherry;
        activeCherryIX = CTmanager.HarvestsToday;
        if (id05 < 5)
        {
            // Any tap on cherries 0 to 4 is treated as a tap on the next cherry to pick. With
            // HarvestsToday at 5, every tap becomes 5 and takes the empty branch below.
            id05 = activeCherryIX;//only dynamic rewards from here..
        }
        // When the tree is locked, cherry taps skip this branch and fall through to the reward
        // preview.
        if (id05 < 5 && state != ModuleState.passToUnlock)
        {
            Log.Message($"cherry(0-5) tapped =" + id05 + "  showing generic reward preview popup. amount=" + RewardValues[id05]);
            if (id05 < activeCherryIX)
            {
                Log.Message("already collected cherry :" + id05);
            }
            else if (id05 == activeCherryIX && CTmanager.IsHarvestable)
            {
                //check if its next cherry to pick - cant pick any other one
                //initiate cherrypick...
                CTdialog.OnPick();
            }
            else
            {
            }
        }
        else if (id05 == 5)
        {
        }
        else
        {
            // Example: locked tree with two harvests today, so a tap on any cherry previews
            // RewardValues[2].
            Log.Message($"cherry(0-5) tapped =" + id05 + "  showing generic reward preview popup. amount=" + RewardValues[id05]);
            string translAdd = I2.Loc.LocalizationManager.GetTranslation("Cherry_Bonus_Reward");
            RewardData cherryPreviewReward = new RewardData(bonusReward, RewardValues[id05]);
            List<RewardData> cherryRewards = new List<RewardData>() { cherryPreviewReward };
            PreviewPopupArgs a = new PreviewPopupArgs(cherryRewards, RewardSource.None) { EnableDoubleChance = false, SkipToesIconTest = true };
            RewardManager.ShowRewardPreview(null, translAdd, null, RewardPreviewLocKey, true, RewardSource.None, true, null, a);
        }

    }
    public void DoPickCalloutBump()
    {
        // Without this asset the bump is not spawned; the error is logged and any running tutorial
        // is stopped.
        if (AssetManager.Get("FlyingCollectible_parent") != null)
        {
            GameObject CherryBump = Instantiate(CherryBumpPrefab);
            Vector3 worldViewPosition;
            // Places the bump at the icon of the next cherry; UIPosition also writes the UI field.
            if (Utility.UIPosition(icons[activeCherryIX], out worldViewPosition, out UI))
            {
                CherryBump.transform.position = worldViewPosition;
                CherryBump.transform.localScale = new Vector3(0.5f, .5f, 1f);
                RectTransform cherryRT = CherryBump.gameObject.GetComponent<RectTransform>();
                if (cherryRT != null)
                {
                    // Reparented under the tree so the flying callout of one cherry starts from
                    // that point after CherryFlyDelayTime.
                    cherryRT.SetParent(CherryTree.main.transform);
                    RewardData.StartFlyingCallout(cherryRT, 1, RewardType.cherry, CherryFlyDelayTime);
                }
            }
        }
        else
        {
            Log.Error("InvalidConifg", "Warning: Null or zero reward queue ordered to collect - wasted server pick?");
            CancelTutorialIfNeed();
        }
    }
    public void UpdateAnimations(bool reset = false)
    {
        if (CTmanager == null) { return; }
        Messenger.Broadcast("CheckCherryCallout");
        activeCherryIX = CTmanager.HarvestsToday;
        // Locked or reset: the five cherries are greyed and made non-interactive, and the method
        // returns before the bonus slot is touched.
        if (reset || CherryLocked())
        {
            for (int i = 0; i < 5; i++)
            {
                PlayCherryAnim(i, "CherryBonus_CherryDisabled");
                SetCherryInteractive(i, false);
            }
            return;
        }

        if (blockTimerUi > 0)
        {
            //anim paused...
            return;
        }
        // Covers all six BonusObjects, including the bonus at index 5. Example: HarvestsToday 2
        // and Harvestable plays collected on 0 and 1, active on 2, and disabled on 3 to 5.
        for (int i = 0; i < 6; i++)
        {
            if (i < activeCherryIX)//already picked, show collected
            {
                PlayCherryAnim(i, "CherryBonus_CherryCollected");
            }
            else if (i == activeCherryIX)//this one is next to pick
            {
                // View states not listed here leave the next cherry's animation unchanged.
                switch (CherryTree.Instance.ViewState)
                {
                    case CherryTree.State.Harvestable:
                        PlayCherryAnim(i, "CherryBonus_CherryActive");
                        break;
                    case CherryTree.State.Growing:
                        PlayCherryAnim(i, "CherryBonus_CherryDisabled");
                        break;
                    case CherryTree.State.Exhausted:
                        PlayCherryAnim(i, "CherryBonus_CherryCollected");
                        break;
                }
            }
            else//rest of cherries, not allowed to pick
            {
                PlayCherryAnim(i, "CherryBonus_CherryDisabled");
            }
        }
        SetCherryInteractivity();

        // The bonus icon is disabled only once all five cherries have been picked.
        if (activeCherryIX == 5)
        {
            SetIconInteractable(5, false);
        }
        else
        {
            SetIconInteractable(5, true);
        }
    }
    private void SetIconInteractable(int cherryID, bool interactable)
    {
        // The bounds check lets icons hold fewer than six entries.
        if (cherryID < icons.Length)
        {
            FrameGatedButton b = icons[cherryID].GetComponent<FrameGatedButton>();
            if (b != null)
            {
                b.interactable = interactable;
            }
            Debug.LogFormat("<color=orange> SetIconInteractable:" + interactable + "  </color>");
        }
    }
    private void SetCherryInteractivity()
    {
        // Takes the first active FrameGatedButton found on this object or its children, and
        // enables it only while the tree is harvestable.
        var g = GetComponentInChildren<FrameGatedButton>();
        if (CherryTree.Instance.ViewState == CherryTree.State.Harvestable)
        { 
         g.interactable=true; }
        else
        {
            g.interactable = false;
        }
    }
    private void SetCherryInteractive(int cherryID, bool interactable)
    {
        if (cherryID < icons.Length)
        {
            FrameGatedButton b = icons[cherryID].GetComponent<FrameGatedButton>();
            if (b != null)
            {
                b.interactable = interactable;
            }
        }
    }
    private IEnumerator HandleBlockTimer()
    {
        while (blockTimerUi > 0f)
        {
            blockTimerUi -= Time.deltaTime;
            yield return null;
        }
        // Once the block ends, the state and text are redrawn; animations are not replayed here.
        CalculateState();
        UpdateVisuals();
    }
    public void PlayCherryAnim(int cherryID, string animName, float blockUi = 0f)
    {
        // During a block, only plays for the blocked cherry are dropped; other cherries still
        // animate.
        if (blockTimerUi > 0f && (cherryID == blockNextPlayID))
        {
            return;
        }

        // A new block starts only when none is running, so a second blocking call during a block
        // plays but does not extend it.
        if (blockUi > 0f && blockTimerUi <= 0f)
        {
            blockTimerUi = blockUi;
            blockNextPlayID = cherryID;
            StartCoroutine(HandleBlockTimer());
        }
        Animation cherryout = BonusObjects[cherryID].GetComponent<Animation>();
        if (cherryout != null)
        {
            cherryout.Play(animName);
        }
    }

    public void PlayPickAnim()
    {
        // HarvestsToday has already been incremented, so after the third pick it is 3 and index 2
        // plays the collect animation, blocking it for 2.5 seconds.
        activeCherryIX = CTmanager.HarvestsToday - 1;//the just collected ix..its already updated..
        PlayCherryAnim(activeCherryIX, "CherryBonus_CherryCollect", 2.5f);
    }

    private void DisableTextObjects()
    {
        for (int i = 0; i < TextStates.Length; i++)
        {
            if (TextStates[i] != null)
            {
                TextStates[i].SetActive(false);
            }
        }
    }
    public void SetTextState(ModuleState st)
    {
        // The collecting indicator ignores the block so server feedback shows at once.
        if (st == ModuleState.collectingServer)
        {
            DisableTextObjects();
            TextStates[(int)st].SetActive(true);
            return;//display collecting reward indicator...
        }
        if (blockTimerUi > 0)
        {
            //if in block update mode, dont update the text - it was timed well
            return;
        }

        DisableTextObjects();
        if (st == ModuleState.Growing)
        {
            // A growing tree whose timer has reached zero shows the harvestable text before its
            // state catches up.
            if (CherryTree.Instance.CurrentTimerToNextHarvest <= 0)
            {
                st = ModuleState.Harvestable;
            }

        }
        TextStates[(int)st].SetActive(true);
    }
    public void UpdateVisuals()
    {
        if (RewardValues.Length == 0)
        {
            RefreshConfig();//just incase it didnt load setup yet and wer got stuckj here - try reloading
            if (RewardValues.Length == 0) { return; }//cant refresh even - return to prevent null crash
        }
        for (int i = 0; i < AmountText.Length; i++)
        {
            // Each label pairs with the reward at the same index, so AmountText may hold no more
            // than the six reward slots.
            AmountText[i].text = "x" + RewardValues[i];
        }
        var selState = state;
        SetTextState(selState);
        switch (state)
        {
            case ModuleState.passToUnlock:
                break;
            case ModuleState.Harvestable:
                break;
            case ModuleState.Growing:
                break;
            case ModuleState.Exhausted:
                break;
            default:
                break;
        }
        // The bonus icon's sprite follows the configured bonus type, such as the default "gold".
        icons[5].sprite = ContentAssistant.main.GetRewardIcon(RewardBonusType);
    }

    public void OnUpdateCherryTimer()
    {
        if (CherryTimerText != null)
        {
            // Converts the remaining seconds from CherryTree into display text each time the timer
            // broadcast arrives.
            string TimerToDisplay = Utility.SecondsToTimeCode(CherryTree.Instance.CurrentTimerToNextHarvest);
            CherryTimerText.text = TimerToDisplay;
        }

    }
    private void Update() { }

}
