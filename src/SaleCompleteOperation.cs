/*
 * Runs in the queue after a sale purchase. It refreshes the bonus count, waits for the purchase
 * animation to report finished, then lets the bonus component grant its reward and waits for that
 * too. Each wait uses the static waitingForAnim flag, which the shared AnimFinished message
 * clears, and has a time limit. _cachedPurchaseCount keeps the count from the previous run, so the
 * waits happen only when a purchase was added.
 */
using System.Collections;
using System.Collections.Generic;
using SharedCore;
using UnityEngine;

public class SaleCompleteOperation : BaseOperationProviderComponent
{
    /// <summary>
    /// Static, so every instance shares the last bonus component that Init found.
    /// </summary>
    public static SaleBonusRewardUiComponent SaleBonus = null;

    private int _cachedPurchaseCount = 0;

    private static bool waitingForAnim = false;

    public override FlowOperationBase GetOperation
    {
        get
        {
            return new CoroutineFlowOperation(OnSaleOperation(), OperationPriority, this);
        }
    }

    void Start()
    {
        Init();
    }

    private void Init()
    {
        SaleBonus =  GetComponentInParent<SaleBonusRewardUiComponent>();
        waitingForAnim = false;
    }

    void OnEnable()
    {
        Init();
        Messenger.AddListener(EndAnimStateBroadcastBehavior.OnExitAnimStateBroadcastString, OnGotAnimFinishedMessage);

        // Relies on Init having found a parent SaleBonusRewardUiComponent.
        _cachedPurchaseCount = SaleBonus.SaleUi.GetPurchasedCount();
    }

    private void OnDisable()
    {
        Messenger.RemoveListener(EndAnimStateBroadcastBehavior.OnExitAnimStateBroadcastString, OnGotAnimFinishedMessage);
    }

    void OnGotAnimFinishedMessage()
    {
        waitingForAnim = false;
    }

    IEnumerator OnSaleOperation()
    {
        Log.Message("OnSale Operation queue executing");

        SaleBonus.UpdateBonusPurchasedCount();
        
        waitingForAnim = true;
        yield return null; // wait a frame

        int currentPurchaseCount = SaleBonus.SaleUi.GetPurchasedCount(); //get current count

        // For example, a cached count of 2 and a current count of 3 means a new purchase, so the
        // waits run. Equal counts skip them.
        if(currentPurchaseCount > _cachedPurchaseCount)
        {
            //*** Wait for anim to finish
            float timeOut = 4;

            while (timeOut > 0 && waitingForAnim)
            {
                timeOut -= Time.deltaTime;
                yield return null;
            }
            // True only when the loop ended because time ran out rather than because the message
            // arrived.
            if (timeOut < 0)
            {
                Log.Warning("SaleCompleteOperation OnSaleOperation Timed out waiting for Animation Complete Broadcast, add EndAnimStateBroadcastBehavior to anim states (not idles)");
                Debug.LogFormat("<color=orange> SaleCompleteOperation OnSaleOperation Timed out waiting for Animation Complete Broadcast, add EndAnimStateBroadcastBehavior to anim states (not idles)</color>");
            }

            // Set again so that the next AnimFinished, from CheckBonusReward or from the reward
            // screen, can be awaited.
            waitingForAnim = true; //next anim

            if(SaleBonus.CheckBonusReward()) //ah, this's bonus do its thing, or trigger its broadcast.
            {
                //***wait for PEF done
                timeOut = 3;
                // && binds tighter than ||, so the loop keeps waiting while any popup is open,
                // even after the 3 seconds run out.
                while (timeOut > 0 && waitingForAnim || UIAssistant.Instance.isThereAnyPopup())
                {
                    timeOut -= Time.deltaTime;
                    yield return null;
                }
            }
        }

        // Stored so that the next operation compares against this count.
        _cachedPurchaseCount = currentPurchaseCount;
        Log.Message("OnSale Operation queue Finished.");
        yield return null;
    }
}
