/*
 * A shop bottom-bar button whose cherry-tree callout and gold animation come from
 * IsVisibleConditionsMet, combined through a CalloutItem with the base steady-on-map rule.
 * UpdateCallout applies both and runs on the messages subscribed while enabled, on screen shows
 * and from UpdateVisuals; if the cherry tree does not exist yet, a coroutine polls for it and
 * refreshes once it appears. Clicking broadcasts the first associated state message and records
 * the bottom bar as the purchase surface.
 */
using SharedCore;
using System.Collections;
using UnityEngine;

public class MainMenuShopButton : ButtonToogleMapBase
{
    public CalloutItem CalloutController;

    public GameObject CherryShopCallout;

    private bool reChecking = false;
    private Animator anim;

    /// <summary>
    /// Trace: tutorial needed gives show, and the seen flag is reset first so the seen check cannot
    /// cancel it; harvestable with seen already true gives false; any show while this tab is
    /// toggled on marks it seen and returns false.
    /// </summary>
    public bool IsVisibleConditionsMet()
    {
        if (!CherryTree.instance)
        {
            Debug.LogFormat("<color=orange> CheckCherryCallout() CherryTree.instance = NULL! </color>");

            if (gameObject.activeInHierarchy)
            {
                // Only while active, since Unity cannot start a coroutine on an inactive object.
                StartCoroutine(CheckCherryCalloutAgainSoon());
            }
            return false;
        }

        if (!CherryTree.instance.IsUnlocked)
        {
            Debug.LogFormat("<color=orange> CheckCherryCallout() CherryTree not Unlocked level. show = FALSE! </color>");
            return false;
        }

        bool show = false;

        Debug.LogFormat("<color=yellow> CheckCherryCallout() ENTER </color>");

        if (CherryTree.instance.IsNeedToShowTutorial())
        {
            show = true;
            CherryTree.instance.SetSeenCallout(false);
            Debug.LogFormat("<color=orange> CheckCherryCallout() IsNeedToShowTutorial = TRUE </color>");
        }
        else if (CherryTree.instance.IsHarvestable)
        {
            Debug.LogFormat("<color=orange> CheckCherryCallout() IsHarvestable = TRUE </color>");

            show = true;
        }

        // seen this session, don't show another one.
        if (CherryTree.instance.GetSeenCallout())
        {
            Debug.LogFormat("<color=orange> GetSeenCallout() already seen.  show = FALSE </color>");
            show = false;
        }

        // if this is the current active toggle, we're on the shop, don't show a shine.
        if (show && isToogled)
        {
            Debug.LogFormat("<color=orange> CheckCherryCallout() CurrentToogleId=0 (shop) show=FALSE </color>");

            CherryTree.instance.SetSeenCallout(true);
            show = false;
        }

        return show;
    }

    protected override void Awake()
    {
        base.Awake();

        // Created after base.Awake; the base OnEnable refresh reads it, and Unity runs Awake
        // before OnEnable.
        CalloutController = new CalloutItem(IsVisibleForState, IsVisibleConditionsMet, CherryShopCallout);
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        Messenger.AddListener("CheckCherryCallout", UpdateCallout);
        Messenger.AddListener(SessionAssistantEvents.OnGoToMainMap, UpdateCallout);
    }
    protected override void OnDisable()
    {
        base.OnDisable();
        Messenger.RemoveListener("CheckCherryCallout", UpdateCallout);
        Messenger.RemoveListener(SessionAssistantEvents.OnGoToMainMap, UpdateCallout);

        UpdateCallout();
    }

    private IEnumerator CheckCherryCalloutAgainSoon()
    {
        // Keeps a single poll running however often the check fails.
        if (reChecking)
        {
            yield break;
        }

        reChecking = true;

        // Polls once a second until the tree exists, then refreshes the callout.
        while (CherryTree.instance == null)
        {
            yield return new WaitForSeconds(1f);

        }

        reChecking = false;

        UpdateCallout();
    }

    public override void OnScreenShown(string menuName)
    {
        base.OnScreenShown(menuName);

        if (IsThisScreen(menuName))
        {
            InAppPurchaseEventMonitor.CurrentShopType = InAppPurchaseEventMonitor.ShopType.GoldShop;
            InAppPurchaseEventMonitor.CurrentSurfacePoint = InAppPurchaseEventMonitor.SurfacePoint.BottomNavBar;
        }

        UpdateVisuals();
    }

    public override bool IsGoldState()
    {
        // Ignores the map-state rule, so the gold animation depends only on the cherry conditions.
        return CalloutController.IsVisibleConditionsMet();
    }

    public void UpdateCallout()
    {
        Debug.LogFormat("<color=orange> SetCalloutState() (cherry)  VISIBLE =" + CalloutController.IsVisible() + " </color>");

        CalloutController.UpdateCallout();

        if (anim == null)
        {
            anim = GetComponent<Animator>();
        }

        if (anim != null)
        {
            anim.SetBool("IsGoldState", IsGoldState());
        }
    }

    public override void UpdateVisuals()
    {
        base.UpdateVisuals();
        UpdateCallout();
    }

    /// <summary>
    /// Sends the first associated message, which is null when no state has one, then the purchase
    /// surface as an int.
    /// </summary>
    protected override void ChangeState()
    {
        Messenger.Broadcast(GetAssociatedState());

        Messenger.Broadcast<int>(InAppPurchaseEventMonitor.SetPurchaseSurfacePoint,
            (int)InAppPurchaseEventMonitor.SurfacePoint.BottomNavBar);
    }
}
