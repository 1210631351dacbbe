/*
 * Drives the cherry tree panel by routing picks to CherryTree.Instance and refreshing the
 * CherryShopModule views. On enable it subscribes to the tree's grow and pick events and a
 * messenger refresh message, refreshes the visuals and asks the tree to update its state. A pick
 * calls CherryTree.Instance.HarvestCherry with success, fail and no-internet callbacks. Both
 * failure callbacks restore input, show a popup and refresh. Success runs OnPickRoutine, which
 * animates the cherry to the top bar counter, reports the harvest and, on the fifth harvest of the
 * day, starts the bonus reward flow. _claimTriggered stops a second pick until one of the
 * callbacks clears it.
 */
using System.Collections;
using System;
using System.Linq;
using System.Collections.Generic;
using SharedCore;
using UnityEngine;
using UnityEngine.UI;

public class CherryTreeDialog : MonoBehaviour
{
   /// <summary>
   /// Looked up on this GameObject in OnEnable when it is left unassigned, because every refresh
   /// and both reward tables are read through it.
   /// </summary>
   public CherryShopModule CherryShop;
    public GameObject harvestable;
    public GameObject nonHarvestable;

    bool _isBlockInputForTutorialInput = false;
    bool _onTutorialCherryHarvested;
    bool _harvestCherryAnimPlaying;
    /// <summary>
    /// Set when a pick request goes out and cleared by each of the three callbacks passed to
    /// HarvestCherry, so repeated taps while waiting send only one request.
    /// </summary>
    bool _claimTriggered;

    public float ShowCloseButtonAfterOpenAnimation = 1f;
    public float ShowCloseButtonAfterClaimDelay = 0.3f;

    IEnumerator _tutorialRoutine;
    GameObject _tutorialStepVisual;

    void OnEnable()
    {
        _harvestCherryAnimPlaying = false;
        _claimTriggered = false;
        // These subscriptions are paired with the removals in OnDisable; without that pairing a
        // disabled dialog would keep refreshing on tree events.
        CherryTree.OnCherryGrow += OnGrow;
        CherryTree.OnCherryPick += OnPickEnded;
        if (CherryShop == null)
        {
            CherryShop = gameObject.GetComponent<CherryShopModule>();
        }
        Refresh();
        Open();
        // While the tree still needs its tutorial, it is reset every time the dialog is enabled.
        if(CherryTree.main && CherryTree.main.IsNeedToShowTutorial())
        {
            CherryTree.main.ResetCherryTree();
        }

        // Messenger listeners are matched by this exact string, so it must stay identical to the
        // one passed to RemoveListener.
        Messenger.AddListener("MessengerEvents.CherryTree.RefreshCherryTree", Refresh);
    }

    void OnDisable()
    {
        CherryTree.OnCherryGrow -= OnGrow;
        CherryTree.OnCherryPick -= OnPickEnded;

        Messenger.RemoveListener("MessengerEvents.CherryTree.RefreshCherryTree", Refresh);
    }

    void Open()
    {
        CherryTree.Instance.UpdateState();
    }

    void SetCloseButton(bool isEnabled)
    {
       
    }

    public void Close()
    {
        MonoService<AudioAssistant>.Instance.ShotHandle("CherryTree", 0.6f, 0, 1.2f, false, 0f, 0f, true, 0f);
    }

    /// <summary>
    /// A plain Refresh() call binds to this overload rather than the one below, because C# prefers
    /// the candidate that needs no default arguments. It passes reset as false.
    /// </summary>
    void Refresh()
    {
        Refresh(false);
    }

    void Refresh(bool reset = false)
    {
        EnableDisableViews(reset);
        UpdateTreeStateAnimations();
    }

    /// <summary>
    /// Logs the view state and today's harvest count, then passes reset on to the shop animations
    /// before redrawing the visuals.
    /// </summary>
    void EnableDisableViews(bool reset)
    {
        CherryTree.PrintRed("EnableDisableViews " + CherryTree.Instance.ViewState.ToString() +"  harvested=" +CherryTree.Instance.HarvestsToday);
        CherryShop.UpdateAnimations(reset);
        CherryShop.UpdateVisuals();
    }

    void UpdateTreeStateAnimations()
    {
        CherryShop.UpdateVisuals();
    }

    /// <summary>
    /// A pick is ignored while the tutorial blocks input or while a request is already pending.
    /// </summary>
    public void OnPick()
    {
        if (_isBlockInputForTutorialInput || _claimTriggered)
        {
            return;
        }
        _claimTriggered = true;
        CherryTree.Instance.HarvestCherry(OnPickSuccess, OnPickFail, onNoInternet);
    }

    /// <summary>
    /// The pending flag is cleared before the routine starts, so input stays blocked during the
    /// animation only because OnPickRoutine turns input off.
    /// </summary>
    void OnPickSuccess()
    {
        AudioAssistant.Shot("CherryTreeHarvest");
        CherryTree.PrintRed("OnPickSuccess");
        CherryShopModule.m.DoPickCalloutBump();
        _claimTriggered = false;
        StartCoroutine(OnPickRoutine());
    }

    /// <summary>
    /// The OnCherryHarvested message broadcast here is the one CherryTreeTutorial waits on to end
    /// its UIButton step.
    /// </summary>
    void DoPostPick()
    {
        if (CherryTree.Instance.IsInTutorial)
        {
            Game3Utility.SetIsCherryTreeTutorialDisplayed(true);
        }

        AdService.Instance.RequestAdPreload(AdSource.cherry_tree);
        Messenger.Broadcast("MessengerEvents.CherryTree.OnCherryHarvested");
    }

    /// <summary>
    /// Restores input, cancels any running tutorial step, clears the pending flag, shows the timer
    /// error popup, then updates the tree state and view.
    /// </summary>
    void OnPickFail()
    {
        ControlAssistant.main.EnableAllInput();
        CherryShopModule.m.CancelTutorialIfNeed();
        _claimTriggered = false;
        ShowTimeValidationFailPopup();
        CherryTree.Instance.UpdateState();
        Refresh();
    }

     void onNoInternet()
    {
        ControlAssistant.main.EnableAllInput();
        CherryShopModule.m.CancelTutorialIfNeed();
        _claimTriggered = false;
        ShowNoInternetFailPopup();
        CherryTree.Instance.UpdateState(); // Force update state even if pick failed if time is okay
        Refresh();
    }

    public void ShowTimeValidationFailPopup()
    {
        StandardDialog.Show(CkLocalizationManager.OopsTerm, CkLocalizationManager.CherryTreeTimerErrorTerm, false, "OK");
    }

    public void ShowNoInternetFailPopup()
    {
        StandardDialog.Show(CkLocalizationManager.OopsTerm, CkLocalizationManager.InternetConnectionErrorTerm, false, "OK");
    }

    IEnumerator OnPickRoutine()
    {
        // Input stays off for the whole flight. The non-bonus path turns it back on after 0.6s. On
        // the bonus path only ShowBonusFlow does.
        ControlAssistant.main.EnableAllInput(false);

        // This value already counts the pick just made, because CherryTreeState increments
        // HarvestsToday before it calls onSuccess. It must be at least 1, since harvested-1
        // indexes the reward and icon arrays. For example, the first pick of the day gives 1 and
        // uses index 0.
        int harvested = CherryTree.instance.HarvestsToday;
        CherryTree.PrintRed("OnPickRoutine");
        
         int numCherries = CherryShop.RewardValues[harvested-1];

        CherryShop.PlayPickAnim();
        // The post-pick work and the harvested broadcast wait until the shop's fly delay has
        // passed after the pick animation starts.
        yield return new WaitForSeconds(CherryShopModule.m.CherryFlyDelayTime);

        DoPostPick();

#region ANIM animate cherry count temporarily
        // The flying icon only runs when a top bar counter exists; otherwise the routine goes
        // straight to reporting the harvest.
        if(CherryCounterTopBar.m != null)
        {
            MonoService<AudioAssistant>.Instance.ShotDelay("RewardCollected", .1f);
            yield return new WaitForSeconds(.1f);
            
            int id = harvested-1;
            Debug.LogFormat("<color=orange> OnPickedRoutine harvested today = {0}   id={1}</color>", harvested, id);
            var originalObj = CherryShop.icons[id].gameObject;
            Transform cherryTarget = CherryCounterTopBar.m.CherryIconTransform;
            if(cherryTarget!=null)
            {
                // worldPositionStays true keeps the copy at its on-screen spot while it is
                // parented to the counter icon, so its localPosition becomes the flight's start
                // relative to the target.
                var cherryIcon = Instantiate(originalObj, cherryTarget, true);
                cherryIcon.SetActive(true);
                
                SetImagesWhite(cherryIcon);

                // The flight ends 30 units to the right of the counter icon, in that icon's local
                // space.
                Vector3 targetPos = Vector3.right * 30;

                GameObject impactVfx = null;
                impactVfx = CherryCounterTopBar.m.ImpactPrefab;


                // Waits for a one-second flight that shrinks the copy from scale 1.7 to 1.
                yield return MonoSingleton<CharmKing>.Instance.StartCoroutine(SmoothMove(cherryIcon.transform, cherryIcon.transform.localPosition , targetPos, 1, 1.7f, 1, impactVfx));
                
                // The copy is detached first because Destroy only takes effect at the end of the
                // frame.
                cherryIcon.transform.SetParent(null);
                Destroy(cherryIcon);
            }
        }

#endregion

        // Only the fifth harvest passes bonus rewards; every other harvest passes an empty list.
        CherryTree.Instance.OnHarvested(harvested == 5 ? GetBonusRewards() : new List<RewardData>());
        // ShowBonusFlow is started without being awaited, so on this path Refresh runs at once.
        if (harvested == 5)
        {
                StartCoroutine(ShowBonusFlow());
        }
        else
        {
            yield return new WaitForSeconds(0.6f);
            ControlAssistant.main.EnableAllInput();
            CherryTree.Instance.OnHarvestedShowAdvDialog();
        }

        Refresh();

        /// because event compensation might have flipped the state since we start refreshing state at 25% growth
        yield return null;
        Refresh();
    }
    
    /// <summary>
    /// Only active Image components are recoloured, because GetComponentsInChildren leaves inactive
    /// ones out by default.
    /// </summary>
    void SetImagesWhite(GameObject root)
    {
        var imag = root.GetComponentsInChildren<Image>();
        foreach(var im in imag)
        {
            im.color = Color.white;
        }
        
    }

    /// <summary>
    /// Eases position with SmoothStep and scales linearly over the given seconds. The path bends
    /// sideways by 6% of the distance, along the direction rotated a quarter turn clockwise. The
    /// bend follows sin(pi t squared): it is 0 at both ends and peaks at t of about 0.71. For
    /// example, a flight from (0,0) to (30,0) gives DisplaceVec (0,-1.8), so the icon arcs up by
    /// 1.8. On the last frame t may exceed 1, but SmoothStep and Lerp clamp it, so the icon ends
    /// exactly at endpos.
    /// </summary>
    IEnumerator SmoothMove (Transform tran, Vector3 startpos, Vector3 endpos, float seconds, float startScale, float targScale, GameObject impactVfx) 
    {
        tran.GetComponentInChildren<Image>().color = Color.white;
        
        Vector3 homeScale = Vector3.one * startScale;
        Vector3 endScale = Vector3.one * targScale;
        
        Vector3 look = endpos - startpos;
        float length = (endpos-startpos).magnitude;

        float yDisplace = length * 0.06f;

        Vector3 DisplaceVec = Vector3.zero;
        DisplaceVec.x = look.y;
        DisplaceVec.y = -look.x;
        DisplaceVec.Normalize();
        DisplaceVec *= yDisplace;
             
        float t = 0.0f;
        while ( t <= 1.0 ) {
            t += Time.deltaTime / seconds;
            Vector3 lerpPos = Vector3.Lerp(startpos, endpos, Mathf.SmoothStep(0.0f, 1.0f, t));
            float ang = t * 180 * Mathf.Deg2Rad;
            lerpPos -= Mathf.Sin(t * ang) * DisplaceVec;
            tran.localPosition = lerpPos;
            tran.localScale = Vector3.Lerp(homeScale, endScale, t);
            yield return null;
        }
        
        // The impact effect is unparented so it survives when the icon is destroyed.
        if(impactVfx != null)
        {
            var impactObj = Instantiate(impactVfx, tran, true);
            impactObj.SetActive(true);
            impactObj.transform.localPosition = endpos;
            impactObj.transform.SetParent(null);
        }
    }
    
    /// <summary>
    /// After 1.5 s the bonus animation plays, and 0.6 s later the reward screen opens. Input is
    /// turned back on in both branches. The ad dialog is deferred to DoRVflow, which the reward
    /// screen calls when it ends.
    /// </summary>
    IEnumerator ShowBonusFlow()
    {
        yield return new WaitForSeconds(1.5f);
        
        //BONUS
        CherryShopModule.m.PlayCherryAnim(5, "CherryBonus_CherryCollected", 1.5f);
        yield return new WaitForSeconds(0.6f);
        var bonusRewards = GetBonusRewards();
        if(bonusRewards == null || !bonusRewards.Any())
        {
            ControlAssistant.main.EnableAllInput();
        }
        else
        {
            bool withDarkener = true;
            //list to be collected
            ControlAssistant.main.EnableAllInput();
            MonoService<RewardAssistant>.Instance.DoShowRewardScreen(bonusRewards, RewardAssistant.RewardMoment.RewardOnScreenShow, DoRVflow, withDarkener); //end callback
            ControlAssistant.main.EnableAllInput();
            yield return null;
        }
    }

    /// <summary>
    /// Resolves the bonus type by name from CherryShop and returns null when the type is undefined.
    /// Otherwise it returns one reward worth RewardValues[5]. RewardValues therefore needs six
    /// entries: per-pick amounts at indices 0 to 4 and the bonus at index 5.
    /// </summary>
    private List<RewardData> GetBonusRewards()
    {
        RewardType rewardType = RewardType.gold;     //default
        //take the bonus reward from the spreadsheet
        rewardType = RewardData.getRewardTypeFromName(CherryShop.RewardBonusType);

        if (rewardType == RewardType.undefined)
        {
            Log.Error("undefined/unknown reward type for cherry shop bonus=" + CherryShop.RewardBonusType);
            return null;
        }

        RewardData rd = new RewardData(rewardType, CherryShop.RewardValues[5]);


        List<RewardData> bonusRewards = new List<RewardData>{rd};
        return bonusRewards;
        
    }

    void DoRVflow()
    {
        CherryTree.Instance.OnHarvestedShowAdvDialog();
    }

    /// <summary>
    /// Reached through CherryTree.OnCherryPick, which CherryTreePick raises.
    /// </summary>
    public void OnPickEnded()
    {
        _harvestCherryAnimPlaying = false;
    }

    public void OnGrow()
    {
        Refresh();
    }
}
