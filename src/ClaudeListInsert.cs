/*
 * Drives one challenge row in a scrolling challenge list. SetChallengeInfo binds a Challenge and
 * fills in the localized title, timer and description. It also places goal dividers along the
 * progress bar, sets the bar fill, meter and next-reward icon, and switches between the Go and
 * Claim buttons and colors. A claim runs DoClaim, then GrantRewardViaPEF, then OnPefDone, which
 * checkmarks the claimed goal and then either refreshes the row or shrinks and destroys it in a
 * coroutine. The inClaim flag blocks overlapping claims and preview clicks, and SetChallengeInfo
 * must run before any claim because it caches numGoals.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Sirenix.OdinInspector;

using ChallengeSystem;
using I2.Loc;





/// <summary>
/// Each instance shows one Challenge at a time, replaced on every SetChallengeInfo call; Go and
/// removal behaviour look for a ClaudeMapDialog among the parents.
/// </summary>
public class ClaudeListInsert : MonoBehaviour
{

    /// <summary>
    /// Replaces the final prizeIcon sprite in OnPefDone when the last goal is claimed; intermediate
    /// goals are checkmarked through BarDivider.SetToCheckMark instead.
    /// </summary>
    public Sprite checkMarkSprite;

    /// <summary>
    /// Evaluated with an input running from 0 to 1 while the row shrinks, and its output is used
    /// directly as the uniform scale, so a curve from 1 down to 0 shrinks the row; when null the
    /// scale falls linearly.
    /// </summary>
    [Tooltip("curve to control scale down of the tile when it closes")]
    public AnimationCurve ShrinkInsertScaleCurve;

    /// <summary>
    /// Each of these default keys is used only when the challenge returns an empty loc key for the
    /// matching ChallengeLocKeyType.
    /// </summary>
    [Tooltip("default loc key for title")]
    public string Challenge_Default_Title_Key = "Challenge_FirstTry_Title";
    public string Challenge_Default_DescriptionInitial_Key = "Challenge_FirstTry_Desc";
    public string Challenge_Default_DescriptionRepeat_Key = "Challenge_FirstTry_Update";
    public string Challenge_Default_Timer_Key = "Challenge_Region_End";
    public string Challenge_Default_Timer_Key_Dead = "Challenge_Region_Ended";
    public string Challenge_Default_PreviewTitle_Key = "Challenge_Preview_Titled";
    public string Challenge_Default_Reward_Next_Key = "Reward_Next_Key";
    public string Challenge_Default_Reward_Single_Key = "Reward_Single_Key";
    /// <summary>
    /// Fallback for the target_type key; the {2} placeholder is replaced only when the lookup
    /// yields a non-null translation.
    /// </summary>
    [Tooltip("inserted into description string at the bottom when {2} is present in the translated string. e.g. boosts,charms")]
    public string Challenge_Default_Type_Collect_Key = string.Empty;

    /// <summary>
    /// Every sound name below is played through AudioAssistant.Shot only when it is non-empty, so
    /// leaving one empty silences that event.
    /// </summary>
    [Tooltip("sound bank key name for sfx")]
    public string soundName_Check = string.Empty;

    [Tooltip("sound bank key name for sfx")]
    public string soundName_PressPreview = string.Empty;

    [Tooltip("sound bank key name for sfx")]
    public string soundName_PressGo = string.Empty;

    [Tooltip("sound bank key name for sfx")]
    public string soundName_PressClaim = string.Empty;

    [Tooltip("sound bank key name for sfx")]
    public string soundName_PressClaimFinal = string.Empty;

    [Tooltip("sound bank key name for sfx")]
    public string soundName_ShrinkInsert = string.Empty;

    /// <summary>
    /// Each frame lowers the shrink value by deltaTime times this, starting from 1; at 2.0 the row
    /// reaches zero in about 0.5s, and the value must be positive for the shrink loop to end.
    /// </summary>
    [Tooltip("time = 1s, this multiplier makes it faster (2 => .5s)")]
    public float ScaleDownSpeedMultiply = 2.0f;
    

    // state color
    public Color stateNormalColor = Color.white;
    /// <summary>
    /// Both state colors are applied by CheckClaimStateVisuals to the background, and also to the
    /// divider images when mainMaterial is set.
    /// </summary>
    public Color stateClaimColor = Color.white;

    /// <summary>
    /// Message name broadcast through SharedCore.Messenger by OnClaimButtonPressed; it is static,
    /// so listeners can subscribe without an instance.
    /// </summary>
    public static string OnChallengeClaimButtonClick = "OnChallengeClaimButtonClick";

    /// <summary>
    /// Stays null until SetChallengeInfo runs; CheckClaimStateVisuals and isAnythingCollectable
    /// check for null, while the other helpers dereference it directly.
    /// </summary>
    private ChallengeSystem.Challenge chal;
    public Image background;
    /// <summary>
    /// Only checked for null: when it is assigned, the claim-state colors are also pushed onto the
    /// dividers.
    /// </summary>
    public Material mainMaterial;

    [Tooltip("text for main title")]
    public TextMeshProUGUI titleText;
    [Tooltip("text for top right corner")]
    public TextMeshProUGUI titleSubTimerText;
    [Tooltip("text for description at the bottom of window")]
    public TextMeshProUGUI bottomDescriptionText;

    [Tooltip("meter counter for the progress bar. e.g. '0/10'")]
    public TextMeshProUGUI meterCountText;
    [Tooltip("text in top right corner, for next reward")]
    public TextMeshProUGUI nextRewardText;
    public TextMeshProUGUI nextRewardAmountText;
    public GameObject goButton;
    public GameObject claimButton;
    public Image nextPrizeIcon;
    public Image progressBarBackGround;
    [Tooltip("drag the 'scrollBar' component her, for the progress bar")]
    public Scrollbar progressBarFill;
    [Tooltip("drag the 'divider' object here, it will be cloned into the progress bar, to show goals")]
    public GameObject divider;
    public Image prizeIcon;

    [Tooltip("drag the lop left icon here, this is the icon for the challenge type")]
    public Image targetIconTopLeft;

    // stored number of goals as optimization .. and used for rewards
    private int numGoals = -1;
    /// <summary>
    /// Rebuilt by GenerateDividers; entry i belongs to goal i, for goals 0 through count-2, and
    /// OnPefDone indexes it by claimID.
    /// </summary>
    [Tooltip("do nothing here, it is populated automatically by code")]
    public List<GameObject> dividers;
    [Tooltip("drag the 'dividersContainer' object here")]
    public Transform dividersContainer;
    /// <summary>
    /// Divider positions are interpolated between the world positions of this anchor and the right
    /// one, by each goal's share of the final goal.
    /// </summary>
    [Tooltip("drag a transform here(on left of progress bar) defines the left end, for positioning dividers")]
    public Transform dividersTransformLeft;
    [Tooltip("drag a transform here(on left of progress bar) defines the right end, for positioning dividers")]
    public Transform dividersTransformRight;

    /// <summary>
    /// Makes DoSetup run once, whichever of Start and SetChallengeInfo reaches it first.
    /// </summary>
    private bool SetupDone = false;
    /// <summary>
    /// Set by DoClaim and cleared when nothing is granted, when OnPefDone refreshes the row, or at
    /// the end of RemoveThisInsert; while it is true, the preview click handlers return at once.
    /// </summary>
    private bool inClaim = false;
    /// <summary>
    /// Index of the reward most recently claimed by DoClaim, -1 until the first claim; OnPefDone
    /// reads it to choose the divider or prize icon to checkmark.
    /// </summary>
    private int claimID = -1;
    /// <summary>
    /// Overwritten on every isAnythingCollectable call: the lowest unlocked, unclaimed index, or -1
    /// when there is none.
    /// </summary>
    private int firstClaimable = -1;


    /// <summary>
    /// These two fields are written only by SetChallengeInfo, from the challenge's SortOrder and
    /// the csp argument.
    /// </summary>
    [Tooltip("for debug display only, at run-time")]
    public int debug_ConfigSortPriority = 0;
    [Tooltip("for debug display only, at run-time")]
    public int debug_CurrentSortModifier = 0;

    void Start()
    {
        // Goes through DoSetup so a row that SetChallengeInfo already set up is not reset.
        this.DoSetup();
    }

    void DoSetup()
    {
        if(SetupDone)
        {
            return;
        }
        // Starts empty; GenerateDividers destroys whatever the list holds before it rebuilds.
        dividers = new List<GameObject>();
        if(divider != null)
        {
            // Hidden so that only the positioned clones appear on the bar.
            divider.SetActive(false);
        }
        inClaim = false;

        SetupDone = true;
        if(background != null)
        {
            background.color = Color.white;
        }
        // Returns without changes when no challenge is bound yet, which is the case when Start
        // runs before SetChallengeInfo.
        this.CheckClaimStateVisuals();
    }




    /// <summary>
    /// Plays the Go sound, broadcasts the tutorial click message and closes the parent
    /// ClaudeMapDialog through OnExitButton; the challenge itself is not touched.
    /// </summary>
    public void OnGoButtonPressed()
    {
        if(!String.IsNullOrEmpty(this.soundName_PressGo))
        {
            AudioAssistant.Shot(this.soundName_PressGo);
        }
        SharedCore.Messenger.Broadcast("OnChallengeTutorialClickButton");
        Debug.LogFormat("<color=orange> OnGoButtonPressed </color>");
        ClaudeMapDialog a = this.GetComponentInParent<ClaudeMapDialog>();
        if(a != null)
        {
            a.OnExitButton();
        }
    }

    /// <summary>
    /// Both messages are broadcast even when DoClaim then returns early because a claim is already
    /// running.
    /// </summary>
    public void OnClaimButtonPressed()
    {
        Debug.LogFormat("<color=orange> OnClaimButtonPressed TO-DO, not implemented </color>");
        SharedCore.Messenger.Broadcast("OnChallengeTutorialClickButton");
        SharedCore.Messenger.Broadcast(ClaudeListInsert.OnChallengeClaimButtonClick);

        DoClaim();
    }



    /// <summary>
    /// Claims at most one reward per call, the lowest index that is unlocked and not claimed.
    /// Example: unlocked [T,T,F] and claimed [T,F,F] claim index 1. The final-claim sound plays
    /// when that index equals numGoals-1. After a grant, inClaim stays true until OnPefDone or
    /// RemoveThisInsert clears it.
    /// </summary>
    private void DoClaim()
    {
        if(inClaim)
        {
            return;
        }
        inClaim = true;
        // ToList takes a snapshot of the claimed flags before ClaimChallengeReward changes the
        // challenge; the loop below expects this list to be at least as long as the unlocked list.
        List<bool> claimedStatuses = chal.GetRewardClaimedStatuses().ToList();
        List<bool> unlockedStatuses = chal.GetRewardUnlockedStatuses();
        // Indexed with the same goal index, to choose the chest visual for goals that carry
        // several rewards.
        var rv = chal.RewardVisuals; // only single claim at a time

        if (unlockedStatuses.Count > 0)
        {
            for (int i = 0; i < unlockedStatuses.Count; i++)
            {
                if(unlockedStatuses[i] && !claimedStatuses[i])
                {
                    this.claimID = i;
                    if(claimID == (numGoals -1 ))
                    {
                        if(!String.IsNullOrEmpty(this.soundName_PressClaimFinal))
                        {
                            AudioAssistant.Shot(this.soundName_PressClaimFinal);
                        }
                    }
                    else
                    {
                        if(!String.IsNullOrEmpty(this.soundName_PressClaim))
                        {
                            AudioAssistant.Shot(this.soundName_PressClaim);
                        }
                    }
                    // The rewards for goal i go to GrantRewardViaPEF, and the early return leaves
                    // inClaim set for the rest of the claim sequence.
                    List<RewardData> rewardData = chal.ClaimChallengeReward(i).ToList();
                    this.GrantRewardViaPEF(rewardData, rv[i]);
                    return;
                }
            }
        }
        inClaim = false; //nothing was granted
    }



    /// <summary>
    /// When there is at least one reward, OnPefDone runs first and synchronously, so the checkmark
    /// and the refresh or removal start before the reward screen appears. One reward goes to
    /// DoShowRewardScreen; several are packed into a value-chest RewardPack for RunChestRewardFlow.
    /// UpdateUI is the completion callback in both cases. An empty list does nothing, and inClaim
    /// then stays true.
    /// </summary>
    private void GrantRewardViaPEF(List<RewardData> chalReward, RewardVisual rv = RewardVisual.unspecified)
    {
        if (chalReward.Count >= 1) {
            this.OnPefDone();
        }
        if (chalReward.Count == 1) { // single reward
            Log.Message($"Got Single Reward{ chalReward[0].Type.ToString() }:{ chalReward[0].Amount}");
            MonoService<RewardAssistant>.Instance.DoShowRewardScreen(chalReward, RewardAssistant.RewardMoment.RewardOnScreenShow, UpdateUI);
        } else if (chalReward.Count > 1){ //  multi reward
            foreach(RewardData tmpReward in chalReward)
            {
                Log.Message($"Challenge granted Multi Reward{ tmpReward.Type.ToString() }:{ tmpReward.Amount}");
            }
            RewardPack rewardPack = new RewardPack();
            rewardPack.Rewards = chalReward;
            rewardPack.IsValueChest = true;

            // The enum value is passed by name to RewardData.ParseRewardVisual to get the
            // RewardPack's visual.
            string myType = rv.ToString();
            rewardPack.Visual = RewardData.ParseRewardVisual( myType );
            MonoService<RewardAssistant>.Instance.RunChestRewardFlow(rewardPack, RewardAssistant.RewardMoment.RewardOnScreenShow, true, UpdateUI);
        }
    }

    /// <summary>
    /// Completion callback for the reward flows: broadcasts that the challenge reward flow finished
    /// and that the scrolls amount changed, so listeners can refresh.
    /// </summary>
    void UpdateUI()
    {
        SharedCore.Messenger.Broadcast("ChallengePefCompleted");
        SharedCore.Messenger.Broadcast(TalesManager.Events.OnScrollsAmountChanged);
    }



    /// <summary>
    /// A claimID below numGoals-1 checkmarks that divider; numGoals-1 swaps the prize icon to the
    /// checkmark. The row is removed when the final goal was claimed, or when nothing is left to
    /// claim and the challenge is closed; otherwise it is rebuilt from the challenge. Example with
    /// numGoals=4: claims 0 to 2 mark dividers, and claim 3 marks the prize icon and removes the
    /// row.
    /// </summary>
    void OnPefDone()
    {
        Debug.LogFormat("<color=orange> Challenge : OnPefDone rewardID = </color>" + claimID);
        if (!String.IsNullOrEmpty(this.soundName_Check))
        {
            AudioAssistant.Shot(this.soundName_Check);
        }
        // set the prizeIcon/ divider onto the checkmark
        if( claimID >=0 && claimID < numGoals - 1)
        {
            // Assumes dividers was built for the same goal count that numGoals holds, which
            // SetChallengeInfo guarantees by setting both together.
            BarDivider a = dividers[claimID].GetComponent<BarDivider>();
            if( a != null)
            {
                a.SetToCheckMark();
            }
        }
        else if (claimID == numGoals - 1)
        {
            if( prizeIcon != null && checkMarkSprite != null)
            {
                prizeIcon.sprite = checkMarkSprite;
            }            
        }

        // decide if this insert needs to go away or stay claimable
        bool claimable = isAnythingCollectable();
        // Also refreshes firstClaimable, which SetNextRewardStatus relies on during the refresh
        // below.
        bool timeOver = chal.IsClosed;
        if (claimID == numGoals - 1 || (!claimable && timeOver))
        {
            // remove me
            StartCoroutine(this.RemoveThisInsert());
        }
        else
        {
            // still need me, refresh myself
            SetChallengeInfo(chal);
            this.CheckClaimStateVisuals();
            // Cleared only on this branch; on the removal branch, RemoveThisInsert clears it once
            // the row has shrunk.
            inClaim = false;
        }
        
        
    }

    /// <summary>
    /// Waits one second so the checkmark stays visible, plays the shrink sound, and then shrinks
    /// the row one step per frame. Every frame it asks the parent dialog to relayout so the list
    /// closes up around it. At zero scale it broadcasts the removal message and destroys its own
    /// GameObject.
    /// </summary>
    IEnumerator RemoveThisInsert()
    {
        yield return new WaitForSeconds(1);
        if (!String.IsNullOrEmpty(this.soundName_ShrinkInsert)) {
            AudioAssistant.Shot(this.soundName_ShrinkInsert);
        }

        // hide yourself
        var cm = this.GetComponentInParent<ClaudeMapDialog>();
        var scrollParent = this.gameObject.transform.parent;
        // Example: with the multiplier at 2 and 60 frames per second, each frame removes about
        // 0.033, so the loop runs about 30 frames.
        float lerp = 1.0f;
        while (lerp > 0.0f)
        {
            if ( this.ShrinkInsertScaleCurve != null)
            {
                // for curve shrink, the lerp is opposite
                float olerp = this.ShrinkInsertScaleCurve.Evaluate(1.0f - lerp );
                this.transform.localScale = new Vector3(olerp, olerp, olerp);
            }
            else
            {
                this.transform.localScale = new Vector3(lerp, lerp, lerp);
            }

            lerp -= (Time.deltaTime * this.ScaleDownSpeedMultiply);

            if(cm != null)
            {
                // Relayout runs every frame so the neighbouring rows move up smoothly instead of
                // jumping after Destroy.
                cm.RefreshScollWindowLayout();
            }

            yield return null;
        }
        // The last scale set inside the loop came from a value still above zero, so the row is
        // forced to exactly zero here.
        this.transform.localScale = new Vector3(0, 0, 0);
        inClaim = false;
        // Broadcast before Destroy; Unity destroys the object at the end of the frame, so
        // listeners still see this row while they handle the message.
        SharedCore.Messenger.Broadcast(ClaudeMapDialog.OnChallengeInsertRemoved);

        // destroy yourself
        Destroy(this.gameObject);
        yield return null;
        yield break;
    }

    /// <summary>
    /// Shows a preview only for a goal that is not yet claimed and carries more than one reward; a
    /// single-reward goal shows nothing here.
    /// </summary>
    public void OnDividerClicked(int dividerID)
    {
        // added to prevent sounds if user claims something in the middle of these events
        if (inClaim) {
            return;
        }
        Debug.LogFormat("<color=orange> OnDividerClicked = </color>" + dividerID);
        bool claimed = this.CheckAlreadyCollected(dividerID);
        // there is no preview for something that was already collected
        if (!claimed) {
            var rewardData = chal.RewardData[dividerID];
            if (rewardData.Count > 1) {
                this.ShowRewardPreview(rewardData);
            }
        }
    }

    /// <summary>
    /// Previews the current goal from GetCurrentGoalID, unless something is claimable, in which
    /// case the first claimable goal wins. Example: progress is past goal 2 but goal 0 is
    /// unclaimed, so goal 0 is previewed.
    /// </summary>
    public void OnNextPrizeClicked()
    {
        // added to prevent sounds if user claims something in the middle of these events
        if (inClaim) {
            return;
        }
        int pickNextID = GetCurrentGoalID();
        bool anyClaimable = this.isAnythingCollectable();
        if(anyClaimable && this.firstClaimable >= 0)
        {
            // any on that is waiting to claim is priorities
            pickNextID = this.firstClaimable;
        }

        this.OnDividerClicked(pickNextID);
    }


    /// <summary>
    /// Unlike OnDividerClicked, this previews the last goal whatever its reward count, as long as
    /// that goal is unclaimed.
    /// </summary>
    public void OnFinalPrizeClicked()
    {
        // added to prevent sounds if user claims something in the middle of these events
        if (inClaim) {
            return;
        }
        int ID = this.GetNumGoals();
        Debug.LogFormat("<color=orange> OnFinalPrizeClicked id= </color>" + (ID - 1));
        bool claimed = this.CheckAlreadyCollected(ID - 1);
        // there is no preview for something that was already collected
        if (!claimed) {
            if (chal.RewardData.Count > 0)
            {
                var rewardData = chal.RewardData[ID - 1];
                this.ShowRewardPreview(rewardData);
            }
            else
            {
                Log.Error("OnFinalPrizeClicked, but there are no rewards setup to preview");
            }
        }
    }



    /// <summary>
    /// Resolves the title from the challenge's preview key or the default key, opens
    /// GenericRewardPreviewPopup with a RewardSet, and then registers a reward-preview analytics
    /// monitor with the Challenge source.
    /// </summary>
    void ShowRewardPreview(List< RewardData> chalReward)
    {
        if(!String.IsNullOrEmpty(this.soundName_PressPreview))
        {
	        AudioAssistant.Shot(this.soundName_PressPreview);
        }

        // loc for title
        string titleString = "Challenge Reward";
        string locKey = chal.GetChallengeLocKey(ChallengeSystem.Challenge.ChallengeLocKeyType.preview_reward_title);
        if(string.IsNullOrEmpty( locKey))
        {
            locKey = Challenge_Default_PreviewTitle_Key;
        }
        // The out parameter overwrites the "Challenge Reward" default whether or not the term is
        // found.
        LocalizationManager. TryGetTermTranslation(locKey  ,out titleString);

        if(string.IsNullOrEmpty( titleString))
        {
            titleString = titleString + "not found in i2";
        }

        // progress popup for rewards
        UIAssistant.Instance.ShowPopup("GenericRewardPreviewPopup", new RewardData.RewardSet
        {
            LocalizedName = titleString,
            Rewards = chalReward
        });


        // analytics
        MonoService<AnalyticsAssistant>.Instance.RegisterEventMonitor<RewardPreviewEventMonitor>(new object[]
                {
                    RewardPreviewEventMonitor.RewardPreviewEventMonitorEventArgs.Create( null ,RewardPreviewEventMonitor.RewardSource.Challenge )
                });
    }


    /// <summary>
    /// Main entry point, called by owners and again by OnPefDone after every claim that keeps the
    /// row. csp is only recorded for debug display. It runs DoSetup if Start has not yet done so.
    /// numGoals is cached here, and DoClaim and OnPefDone later compare claimID against it.
    /// </summary>
    public void SetChallengeInfo(ChallengeSystem.Challenge ch, int csp = 0)
    {
        this.debug_ConfigSortPriority = ch.SortOrder;
        this.debug_CurrentSortModifier = csp;
        Debug.LogFormat("<color=orange> SetChallengeInfo </color>");
        if(! SetupDone)
        {
            DoSetup();
        }
        chal = ch;
        string locKey = string.Empty;
        // setting the goalsNum early
        this.numGoals = ch.GetGoals().Count;
        
        // Title
        if (titleText != null) {
            // Uses the challenge's title key, else the default key; when the translation is empty,
            // the raw key is shown.
            string titleTranslated = "needs LOC";
            locKey = chal.GetChallengeLocKey(ChallengeSystem.Challenge.ChallengeLocKeyType.title);
            if (string.IsNullOrEmpty(locKey)) {
                locKey = Challenge_Default_Title_Key;
            }
            LocalizationManager.TryGetTermTranslation(locKey, out titleTranslated);
            if (string.IsNullOrEmpty(titleTranslated)) {
                titleTranslated = locKey;
            }
            titleText.text = titleTranslated;
        }

        // Timer
        if (titleSubTimerText != null) {
            string titleTranslated = "needs LOC";
            // A closed challenge uses the timer_closed key and an open one the timer key, each
            // with its own default.
            if (chal.IsClosed) {
                locKey = chal.GetChallengeLocKey(ChallengeSystem.Challenge.ChallengeLocKeyType.timer_closed);
                if (string.IsNullOrEmpty(locKey)) {
                    locKey = Challenge_Default_Timer_Key_Dead;
                } //Challenge_Region_Ended 
            } else {
                locKey = chal.GetChallengeLocKey(ChallengeSystem.Challenge.ChallengeLocKeyType.timer);
                if (string.IsNullOrEmpty(locKey)) {
                    locKey = Challenge_Default_Timer_Key;
                }
            }

            LocalizationManager.TryGetTermTranslation(locKey, out titleTranslated);
            if (string.IsNullOrEmpty(titleTranslated)) {
                titleTranslated = locKey;
            }
            // {0} detected
            if (titleTranslated.Contains("{0}")) {
                string numLeft = string.Empty;
                ChallengeSystem.RegionChallenge a = chal as ChallengeSystem.RegionChallenge;
                if (a != null)
                {
                    int regionId = a.RegionId;
                    // The definition may come from the challenge's RegionId or from the user's
                    // cached display region; see GetRegionDefinition.
                    var rd = this.GetRegionDefinition();
                    if (rd != null && rd.Metadata != null) {
                        int ulevel = ApiManager.Instance.UserData.current_level;
                        int numLeftNum = rd.LevelIdMax - ulevel + 1;
                        if (numLeftNum < 0)
                        {
                            numLeftNum=0;
                        }
                        titleTranslated = titleTranslated.Replace("{0}", numLeftNum.ToString());
                    }
                    else
                    {
                        // if impossible to get REgion ID (RegionChallenge) then hide that part of the text
                        titleTranslated = string.Empty;
                    }
                }
                else
                {
                    // if Not RegionChallenge then hide that part of the text
                    titleTranslated = string.Empty;
                }
            }
            titleSubTimerText.text = titleTranslated;
        }

        // bottom description
        if (bottomDescriptionText != null) {
            string descTranslated = "needs LOC";
            // Once progress has reached the first goal, the repeat description replaces the
            // initial one.
            bool needsLocRepeat = this.PassedFirstGoal();
            if (needsLocRepeat) {
                locKey = chal.GetChallengeLocKey(ChallengeSystem.Challenge.ChallengeLocKeyType.desc_repeatable);
                if (string.IsNullOrEmpty(locKey)) {
                    locKey = Challenge_Default_DescriptionRepeat_Key;
                }
            } else {
                locKey = chal.GetChallengeLocKey(ChallengeSystem.Challenge.ChallengeLocKeyType.desc);
                if (string.IsNullOrEmpty(locKey)) {
                    locKey = Challenge_Default_DescriptionInitial_Key;
                }
            }

            LocalizationManager.TryGetTermTranslation(locKey, out descTranslated);
            if (string.IsNullOrEmpty(descTranslated)) {
                descTranslated = locKey;
            }
            // {0} detected
            if (descTranslated.Contains("{0}")) {
                string numLeft = "?";
                // Shows the target value of the current goal, not its index. Example: goals
                // [5,15,30] with progress 7 give current index 1, so "15" is shown.
                numLeft = GetCurrentGoal().ToString();
                descTranslated = descTranslated.Replace("{0}", numLeft);
            }
            // {1} detected
            if (descTranslated.Contains("{1}")) {
                // {1} becomes the region title, or "UNKNOWN REGION" when there is no region
                // metadata.
                string mapEntry = this.GetDescriptionMapEntry();
                descTranslated = descTranslated.Replace("{1}", mapEntry);
            }
            // {2} detected - Type (more like - the 'target type')
            if (descTranslated.Contains("{2}")) {
                locKey = chal.GetChallengeLocKey(ChallengeSystem.Challenge.ChallengeLocKeyType.target_type);
                if (string.IsNullOrEmpty(locKey)) {
                    locKey = Challenge_Default_Type_Collect_Key;
                }
                string typeORtarget = string.Empty;
                LocalizationManager.TryGetTermTranslation(locKey, out typeORtarget);
                // {2} is replaced only when the lookup produced a non-null string; otherwise the
                // placeholder stays in the text.
                if(typeORtarget != null)
                {
                    descTranslated = descTranslated.Replace("{2}", typeORtarget);
                }
            }
            bottomDescriptionText.text = descTranslated;
        }

        if(targetIconTopLeft != null)
        {
            this.SetSpriteForTargetIcon(this.targetIconTopLeft);
        }
        // dividers must be generated before progress bar
        // also generation is important for fresh challenge pulls
        this.GenerateDividers();
        this.SetBarFillStatus();
        // meter must be set after bar fill ... stupid hack conflict
        this.SetMeterCountText();
        // Reads the firstClaimable value left by isAnythingCollectable and the current goal index.
        this.SetNextRewardStatus();
        this.CheckClaimStateVisuals();
    }




    /// <summary>
    /// Sets the top-right label, using special single-reward wording when there is only one goal,
    /// and the icon and amount for the next goal, preferring the first claimable one. The local
    /// numGoals is recomputed from the challenge and hides the field. The amount text is filled
    /// only for a goal with exactly one reward; otherwise it is set to empty.
    /// </summary>
    void SetNextRewardStatus()
    {
        // top right status
        int numGoals = this.GetNumGoals();
        int currentGoalID = this.GetCurrentGoalID();
        if (nextRewardText != null) {
            string locTarg = Challenge_Default_Reward_Next_Key;


            if (numGoals == 1) {
                //only one reward, needs special words ("only 1 reward to collect!")
                locTarg = chal.GetChallengeLocKey(ChallengeSystem.Challenge.ChallengeLocKeyType.preview_reward_icon_single);
                if (string.IsNullOrEmpty(locTarg)) {
                    locTarg = Challenge_Default_Reward_Single_Key;
                }
            } else {
                //multiple rewards
                locTarg = chal.GetChallengeLocKey(ChallengeSystem.Challenge.ChallengeLocKeyType.preview_reward_icon_title);
                if (string.IsNullOrEmpty(locTarg)) {
                    locTarg = Challenge_Default_Reward_Next_Key;
                }
            }

            string descTranslated =string.Empty;
            LocalizationManager.TryGetTermTranslation(locTarg, out descTranslated);
            if (!string.IsNullOrEmpty(descTranslated)) {
                nextRewardText.text = descTranslated;
            } else {
                nextRewardText.text = locTarg; // raw key as value
            }
        }

        // reward icon
        if (this.nextPrizeIcon != null && currentGoalID >= 0 && currentGoalID < numGoals) {
            int pickNextID = currentGoalID;
            // test for anyclaimables
            bool anyClaimable = this.isAnythingCollectable();
            if (anyClaimable && this.firstClaimable >= 0) {
                pickNextID = this.firstClaimable;
            }

            this.SetPrizeIcon(nextPrizeIcon, pickNextID);
            // it needs some help to show pre-multiplied text amount 
            string antAmt = string.Empty;
            var rd = chal.RewardData[pickNextID];
            if (rd.Count == 1) {
                // Gets a description string for the single reward's type and amount from
                // RewardAssistant.
                antAmt = MonoService<RewardAssistant>.Instance.GetItemDescriptionForReward(rd[0].Type, rd[0].Amount);
                if (string.IsNullOrEmpty(antAmt)) {
                    antAmt = string.Empty;
                }
            }

            if (this.nextRewardAmountText != null) {
                this.nextRewardAmountText.text = antAmt;
            }
        }
    }

    /// <summary>
    /// A single reward uses the icon for its reward type's name; several use the icon named after
    /// that goal's RewardVisuals entry; no rewards logs an error and leaves the sprite unchanged.
    /// </summary>
    void SetPrizeIcon(UnityEngine.UI.Image targetIcon, int goalId)
    {
        if (targetIcon != null)
        {
            var rd = chal.RewardData[goalId];
            int rdCount = rd.Count;
            if (rdCount == 1)
            {
                targetIcon.sprite = ContentAssistant.main.GetRewardIcon(rd[0].Type.ToString());
            }
            else if (rdCount > 1)
            {
                targetIcon.sprite = ContentAssistant.main.GetRewardIcon(chal.RewardVisuals[goalId].ToString());
            }
            else
            {
                Log.Error("ClaudeListInsert SetPrizeIcon.. unknown");
            }
        }
    }

    /// <summary>
    /// Destroys the old dividers and creates one for each goal except the last, placed at
    /// goal/finalGoal along the bar. Example: goals [10,25,50] put dividers at 0.2 and 0.5, and 50
    /// is shown by prizeIcon. Claimed goals still get a divider but no icon or ID. At least one
    /// goal is required, because the last entry is read directly.
    /// </summary>
    void GenerateDividers()  
    {
        bool debugMe = false;
        // destroy
        if(dividers != null)
        {
            foreach(GameObject g in dividers)
            {
                Destroy(g);
            }
            dividers = null;
        }
        //recreate
        dividers = new List<GameObject>();
        int currentGoalID = this.GetCurrentGoalID();
        float divLength = this.dividersTransformRight.position.x - this.dividersTransformLeft.position.x; // world space
        List<int> goals = chal.GetGoals();
        List<bool> unlockedStatuses = chal.GetRewardUnlockedStatuses();
        var rv = chal.RewardVisuals; // only single claim at a time

        int cts = goals.Count;
        int finalTarg = goals[cts - 1];
        Debug.LogFormat("<color=orange> GenerateDividers num= </color>" + cts);
        for (int i = 0; i < cts - 1; i++) { // excludes the last one, as it uses the Prize icon
            float dTarg = goals[i];
            // The float cast keeps the fraction; integer division would put every divider at 0.
            float percent = dTarg / (float)finalTarg;

            bool claimedAlready = this.CheckAlreadyCollected(i);
            // Interpolates full positions, so dividers also follow any y or z difference between
            // the two anchors.
            Vector3 pos = Vector3.Lerp(dividersTransformLeft.position, dividersTransformRight.position, percent);
            GameObject g = Instantiate(divider, dividersContainer);
            if (g != null) {
                dividers.Add(g);
                g.transform.position = pos;
                g.SetActive(true);
                if (!claimedAlready) {
                    var pi = g.GetComponentInChildren<PrizeIcon>();
                    if (pi != null) {
                        var rd = chal.RewardData[i];
                        if (rd.Count > 1) {
                            pi.SetRewardIconByType(rv[i].ToString());
                        } else {
                            pi.SetRewardIconByType(rd[0]); //RewardData
                        }
                    }
                    var bd = g.GetComponentInChildren<BarDivider>();
                    if(bd != null)
                    {
                        // Gives the divider its goal index.
                        bd.SetDividerID(i);
                    }

                }
            }
        }

        /// last one (prize icon)
        if(this.prizeIcon != null) {
            // The last goal's reward icon is shown on prizeIcon rather than on a divider.
            this.SetPrizeIcon(this.prizeIcon, cts - 1);
        }

        this.CheckClaimStateVisuals();
        }

        /// <summary>
        /// Exactly one of the Go and Claim buttons is active, and both must be assigned because
        /// neither is null-checked. The background takes the claim or normal color, and dividers
        /// are recolored only when mainMaterial is set.
        /// </summary>
        private void CheckClaimStateVisuals() {
        if(this.chal == null)
        {
            return;
        }
        bool hasclaimable = false;
        hasclaimable = this.isAnythingCollectable();
        goButton.SetActive(!hasclaimable);
        claimButton.SetActive(hasclaimable);
        if (this.background != null) {
            // simple case (needs upgrade for shader color
            if (!hasclaimable) {
                // not claimable
                if (mainMaterial != null) {
                    this.background.color = stateNormalColor;
                    this.SetDividerColors(stateNormalColor);
                } else {
                    this.background.color = stateNormalColor;
                }
            } else {
                // yes claimable
                if (mainMaterial != null) {
                    this.background.color = stateClaimColor;
                    this.SetDividerColors(stateClaimColor);

                } else {
                    this.background.color = stateClaimColor;
                }
            }
        }
    }



    /// <summary>
    /// Tints the Image on each divider's root object; dividers with no root Image are skipped.
    /// </summary>
    private void SetDividerColors(Color col)
    {
        foreach(GameObject g in dividers)
        {
            Image i = g.GetComponent<Image>();
            if(i != null)
            {
                i.color = col;
            }
        }
    }



    /// <summary>
    /// Returns the localized region title used for the description's {1} placeholder.
    /// </summary>
    private string GetDescriptionMapEntry()
    {
        string mapENT = "REGION NAME";
        mapENT = GetRegionName();
        return mapENT;
    }

    /// <summary>
    /// Starts from the user's CachedRegionIdForDisplay and switches to the challenge's own RegionId
    /// only for a RegionChallenge whose id is above 0. Example: RegionId 0 keeps the cached id.
    /// </summary>
    private RegionManager.RegionDefinition GetRegionDefinition()
    {
        int regionID = ApiManager.Instance.UserData.CachedRegionIdForDisplay; // fallback default
        ChallengeSystem.RegionChallenge rMabye = chal as ChallengeSystem.RegionChallenge;
        if(rMabye != null && rMabye.RegionId > 0)
        {
            regionID = rMabye.RegionId; // override with direct ID from challenge
        }
        var rd = RegionManager.Instance.GetRegionDefinition(regionID);
        return rd;
    }

    /// <summary>
    /// Returns "UNKNOWN REGION" when no definition or metadata is found.
    /// </summary>
    private string GetRegionName()
    {
        var rd = this.GetRegionDefinition();
        if (rd != null && rd.Metadata != null)
        {
            return rd.Metadata.TitleLocalized;
        }
        return "UNKNOWN REGION";
    }

    /// <summary>
    /// Shows progress against the current goal, not the final one. Example: progress 7 with goals
    /// [5,15,30] gives "7/15".
    /// </summary>
    private void SetMeterCountText()
    {
        if(meterCountText != null)
        {
            string meterText = "0/0";
            meterText = chal.GetProgress().ToString() + "/" + GetCurrentGoal().ToString();
            meterCountText.text = meterText;
        }
    }

    /// <summary>
    /// Fills the bar against the final goal and clamps the fraction to 0..1. Example: progress 60
    /// with goals [10,40] gives 1.5, clamped to a full bar.
    /// </summary>
    private void SetBarFillStatus()
    {
        if(progressBarFill != null)
        {
            int prog = chal.GetProgress();
            List<int> goals = chal.GetGoals(); // [ 1, 2, 3, 50 ]
            float finalNumber = goals[goals.Count-1];
            // 50 = prog / targ
            float percentFill = (float)prog/ (float)finalNumber;
            percentFill = Mathf.Clamp01(percentFill);
            progressBarFill.size = percentFill;
        }
    }

    /// <summary>
    /// Asks ChallengeAssistant for the challenge's target sprite; the icon is unchanged when none
    /// is returned.
    /// </summary>
    private void SetSpriteForTargetIcon(Image targIcon)
    {
        Sprite targSprite = MonoSingleton<ChallengeSystem.ChallengeAssistant>.Instance.GetChallengeTargetIcon(chal);
        if(targSprite !=null && targIcon != null)
        {
            targIcon.sprite = targSprite;
            Debug.LogFormat("<color=orange> SetSpriteForTargetIcon ChallengeSprite = </color>" + targSprite.name);
        }
    }

    /// <summary>
    /// Returns false, with a log, for an empty status list or for an id at or past its end;
    /// otherwise returns that goal's claimed flag.
    /// </summary>
    private bool CheckAlreadyCollected(int id)
    {
        List<bool> claimedStatuses = chal.GetRewardClaimedStatuses().ToList();
        // protect against -1
        if (claimedStatuses == null || claimedStatuses.Count == 0) {
            Log.Warning("CheckAlreadyCollected Challenge 'claimedStatuses' is null or empty");
            return false;
        }

        if (id >= claimedStatuses.Count) {
            Log.Error("CheckAlreadyCollected bad index for 'claimedStatuses' size = " + claimedStatuses.Count + " ,index=" + id);
            return false;
        }
        return claimedStatuses[id];
    }

    // true if any of the rewardes differ between claimable and claimed
    private bool isAnythingCollectable()
    {
        // Reset first so that a false result never leaves an index from an earlier call.
        this.firstClaimable = -1;
        if (chal == null)
            {
            return false;
        }
        
        List<bool> claimedStatuses = chal.GetRewardClaimedStatuses().ToList();
        List<bool> unlockedStatuses = chal.GetRewardUnlockedStatuses();
        // The lowest index wins. Example: unlocked [T,T,T,F] and claimed [T,F,F,F] give
        // firstClaimable 1.
        for (int i = 0; i < claimedStatuses.Count; i++)
        {
            if( unlockedStatuses[i] && !claimedStatuses[i])
            {
                this.firstClaimable = i;
                return true;
            }
        }
        return false;
    }


    /// <summary>
    /// True once progress reaches the first goal. Example: goals [5,15] with progress 5 give true.
    /// </summary>
    private bool PassedFirstGoal()
    {
        int prog = chal.GetProgress();
        List<int> goals = chal.GetGoals();
        if(goals == null || goals.Count < 1)
        {
            Log.Error("PassedFirstGoal() bad Challenge data. no Goals");
            return false;
        }
        if(prog >= goals[0])
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// True once progress reaches the last goal; false, with an error, when there are no goals.
    /// </summary>
    private bool FinishedGoals()
    {
        int prog = chal.GetProgress();
        List<int> goals = chal.GetGoals();
        if (goals == null || goals.Count < 1) {
            Log.Error("FinishedGoals() bad Challenge data. no Goals");
            return false;
        }
        if (prog >= goals[goals.Count-1]) {
            return true;
        }
        return false;
    }


    /// <summary>
    /// Returns the amount left to the final goal, which goes negative after overshoot. Example:
    /// goals [10,20] with progress 25 give "-5".
    /// </summary>
    private string GetTotalTargetLeft()
    {
        int prog = chal.GetProgress();
        List<int> goals = chal.GetGoals();
        if (goals == null || goals.Count < 1) {
            Log.Error("ClaudeListInsert bad Challenge data. no Goals");
            return "??";
        }
        return (goals[goals.Count - 1] - prog).ToString();
    }

    /// <summary>
    /// Returns the amount left to the final goal, with the same arithmetic as GetTotalTargetLeft.
    /// </summary>
    private string GetCurrentTargetLeft()
    {
        int prog = chal.GetProgress();
        List<int> goals = chal.GetGoals();
        if (goals == null || goals.Count < 1) {
            Log.Error("ClaudeListInsert bad Challenge data. no Goals");
            return "??";
        }
        int id = GetCurrentGoalID();
        return (goals[goals.Count - 1] - prog).ToString();
    }

    /// <summary>
    /// Recomputed from the challenge on every call, unlike the cached numGoals field.
    /// </summary>
    private int GetNumGoals()
    {
        List<int> goals = chal.GetGoals();
        return goals.Count;
    }


    /// <summary>
    /// Returns the target value at the current goal index.
    /// </summary>
    private int GetCurrentGoal()
    {
        int currentGoalID = this.GetCurrentGoalID();
        List<int> goals = chal.GetGoals();

        return goals[currentGoalID];
    }

    /// <summary>
    /// Returns the target of the goal before the current one, or 0 when the current goal is the
    /// first.
    /// </summary>
    private int GetPreviousGoal()
    {
        int currentGoalID = this.GetCurrentGoalID();
        if(currentGoalID > 0)
        {
            List<int> goals = chal.GetGoals();
            return goals[currentGoalID - 1];
        }
        // fallback
        return 0;
    }

    // this one is weird.. we went form cups/1/5/15 .. over to an earlier state of 0/5/15
    // so this method then shows the desired behavior of 
    // if progress = 0 .. targetId=1 (i personally would like to see a '0' in the 1st section)
    // if progress = 5 .. targetId=2 .. even though the player has met goal1
    // -basically we havent updated CLAUD yet so it still thinks the goal1=0 so this method has to behave this way


    private int GetCurrentGoalID()
    {
        // Example: goals [0,5,15] with progress 5 stop the loop at index 1, because 5 > 5 fails.
        // The check below then moves to 2 only if goal 1 is unlocked and already claimed. Progress
        // 20 stops at the cap of 2.
        int prog = chal.GetProgress();
        List<int> goals = chal.GetGoals();
        //works if progress =120 [ 0,70,120,170] -case 1 current=2
        // works if progress =120 [ 0,20,120,220] -case 2 current=3
        // flawed if=progress=120  AND [0,20,120,220] -case 3 current=2
        int rVal = 0;
        // The loop advances only while progress is strictly above the goal, and the cap of count-1
        // keeps the result a valid index.
        for(; rVal < goals.Count - 1 && prog > goals[rVal]; rVal++)
        {

        }
        // case 3 (identical values) failed without following code
        if (prog == goals[rVal] && rVal < goals.Count-1)
        {
            // A goal that is met exactly but not yet claimed stays current, so the next-reward
            // display and preview still point at it.
            List<bool> claimedStatuses = chal.GetRewardClaimedStatuses();
            List<bool> unlockedStatuses = chal.GetRewardUnlockedStatuses();
            if (unlockedStatuses[rVal] && claimedStatuses[rVal])
            {
                rVal++;
            }
        }
        return rVal;
    }
}
