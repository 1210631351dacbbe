/*
 * Runs a post-purchase step in a flow queue as a coroutine. GetOperation wraps OnIAPSaleOperation,
 * which reads the purchased product ID from the parent StoreIAP, looks up the rewards for that
 * package and shows them in a reward screen. It then waits until that screen reports done and runs
 * the gold fly-up step. The showingPef flag is the only link between the coroutine and the
 * OnPEFdone callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SharedCore;


public class IAPCompleteOperation : BaseOperationProviderComponent
{
    private StoreIAP goldStore = null;

    private static bool waitingForAnim = false;
    private bool showingPef = false;

    public override FlowOperationBase GetOperation
    {
        get
        {
            // Each read builds a new coroutine, so every queued operation runs the whole sequence
            // from its start.
            return new CoroutineFlowOperation(OnIAPSaleOperation(), OperationPriority, this);
        }
    }

    void Start()
    {
        Init();
    }

    private void Init()
    {
        if (goldStore == null)
        {
            goldStore = GetComponentInParent<StoreIAP>();
        }
    }

    void OnEnable()
    {
        Init();
    }

    private void OnDisable()
    {
    }

    IEnumerator OnIAPSaleOperation()
    {
        Log.Message("OnIAPSaleOperation queue executing");

        Init();
        // Read before the first yield, so the ID reflects the store state at the moment the
        // operation starts running.
        Guid PackageId = goldStore.CurrentPurchaseProductID;

        yield return null; // wait a frame

        {
            List<RewardData> Rewards = SkinnableSaleAssistant.GetBookKeeperRewardsFromPackageID(PackageId);

            if (Rewards != null && Rewards.Count > 0) //always should have rewards in this case, but just in case.
            {
                showingPef = true;

                RewardAssistant.RewardMoment rewardMoment = RewardAssistant.RewardMoment.DontReward;
                // The screen gets the DontReward moment, and OnPEFdone as its completion callback,
                // which clears showingPef.
                MonoService<RewardAssistant>.Instance.DoShowRewardScreen(Rewards, rewardMoment, OnPEFdone);


                yield return null;
                yield return null;
            }
            else 
            {
                Log.Error("OOPS! something went wrong with purchase, we didnt have rewards to show in PEF.");
            }
        }

        //wait for the PEF Dialog to be done.
        while (showingPef)
        {
            // There is no time limit: once rewards were shown the coroutine stays here until
            // OnPEFdone runs. When the list was empty, the flag was never set and this passes at
            // once.
            yield return null;
        }


        yield return StartCoroutine(DoGoldFlyUp());

        Log.Message("OnIAPSaleOperation queue Finished.");
        yield return null;
    }

    IEnumerator DoGoldFlyUp()
    {
        Log.Message("OnIAPSaleOperation DoGoldFlyUp Not Yet Implemented.");
        yield return null;
    }

    private void OnPEFdone()
    {
        showingPef = false;
        // Lets other listeners know that the reward screen has closed.
        Messenger.Broadcast("OnPEFdone");

    }
}
