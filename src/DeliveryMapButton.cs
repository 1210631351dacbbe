/*
 * Drives the map button for one delivery package. Set stores the delivery, forwards it to child UI
 * components and refreshes the state. UpdateButton compares the delivery's AvailableAt with UTC
 * now to choose Claimable or Claimed, and shows only the matching view objects. Clicking a
 * claimable button totals the due rewards and asks BookkeeperDeliveryHelper to collect the
 * package; on success it shows the reward screen and broadcasts messenger events. Clicking in any
 * other state opens the info dialog. Update checks for expiry about once a second and broadcasts a
 * status request once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyleRex.TG;
using UnityEngine;

public class DeliveryMapButton : MonoBehaviour {
    static string TAG = "[DripMapButton]";

    /// <summary>
    /// Pairs a delivery state with the GameObject shown in that state. UpdateButton activates every
    /// entry whose state equals the current one and deactivates all the others.
    /// </summary>
    [System.Serializable]
    public struct ButtonStateToGameObject {
        public DeliveryState state;
        public GameObject go;
    }

    [SerializeField]
    public ButtonStateToGameObject[] ButtonViewsList;

    public DeliveryState _state;

    public ModularUIComponent[] UIComponents;

    BookkeeperDeliveryHelper.DeliveryInfo _delivery;
    /// <summary>
    /// Reward totals per type across this package's deliveries that are due. The table is rebuilt just
    /// before each claim so the reward screen can show the totals.
    /// </summary>
    readonly Dictionary<RewardType, RewardData> _pendingRewards = new Dictionary<RewardType, RewardData>();
    /// <summary>
    /// Set once the expiry check fires. After that, Update returns immediately, and nothing in this
    /// class clears the flag.
    /// </summary>
    bool _buttonExpirationBroadcasted;

    void CustomLOG(string message) {
        Debug.Log(TAG + message);
    }

	protected void OnEnable() {
        UpdateButton();
	}

    protected void OnDisable()
    {
        
    }

    public void Set(BookkeeperDeliveryHelper.DeliveryInfo delivery) {
        _delivery = delivery;

        // If the object was inactive, activating it runs OnEnable, which calls UpdateButton with
        // the new delivery before the explicit call below.
        this.gameObject.SetActive(true);
        
        for (int i = 0; i < UIComponents.Length; i++) {
            if (UIComponents[i] != null) {
                UIComponents[i].Set(_delivery);
            }
        }

        UpdateButton();
    }

    public void UpdateButton() {
        // A null delivery hides the whole button, which is also what happens when OnEnable runs
        // before Set.
        if (_delivery == null) {
            transform.gameObject.SetActive(false);
            return;
        }

        // Both sides are UTC. Example: with AvailableAt at 12:00, a time of 12:00:01 gives
        // Claimable and 11:59 gives Claimed, so Claimed also covers deliveries not yet available.
        if (DateTime.UtcNow >= _delivery.AvailableAt) {
            _state = DeliveryState.Claimable;
        } else {
            _state = DeliveryState.Claimed;
        }

        // Every entry's go must be assigned. Several entries may share a state, and all of them
        // are shown together.
        for (int i = 0; i < ButtonViewsList.Length; i++) {
            ButtonViewsList[i].go.SetActive(ButtonViewsList[i].state == _state);
        }
    }

    public void OnButtonClick() {
        if (_delivery == null) {
            Debug.LogError("Drip is null for map button with name: " + transform.name + " probably drip expired but we still showing the map button");
            return;
        }

        // This ShowOIPCommand broadcast is paired with HideOIPCommand in OnDeliveryCollected,
        // which runs after both success and failure.
        if (_state == DeliveryState.Claimable) {
            SharedCore.Messenger.Broadcast("ShowOIPCommand");

            // Totals are built before the collect call so they are ready when the success callback
            // shows the reward screen.
            CachePendingDeliveries();

            // Collect the drip rewards!
            BookkeeperDeliveryHelper.CollectDeliveries(_delivery.PackageId, OnDeliveryClaimSucceeded, OnDeliveryClaimFailed);
        } else {
            // Show the drip dialog!
            UIAssistant.Instance.ShowDialog(
                "DripInfoDialog",
                _delivery.Assets.PrefabDripInfoDialog,
                _delivery,
                new System.Action(OnDeliveryDialogClosed)
            );
        }
    }

    void CachePendingDeliveries() {
        _pendingRewards.Clear();

        List<BookkeeperDeliveryHelper.DeliveryInfo> deliveries = BookkeeperDeliveryHelper.GetDeliveriesForPackage(_delivery.PackageId);
        if (deliveries != null && deliveries.Count > 0) {
            foreach (BookkeeperDeliveryHelper.DeliveryInfo delivery in deliveries) {
                // Deliveries still to come are not collected by this claim.
                if (delivery.AvailableAt > DateTime.UtcNow) {
                    continue;
                }
                foreach (RewardData reward in delivery.Rewards) {
                    // The first reward of each type is stored by reference, and later rewards of
                    // that type are added into its Amount, so that first RewardData object is
                    // itself changed. Example: gold 10 and then gold 5 leaves the stored gold
                    // entry at 15.
                    if (_pendingRewards.ContainsKey(reward.Type)) {
                        _pendingRewards[reward.Type].Amount += reward.Amount;
                    } else {
                        _pendingRewards[reward.Type] = reward;
                    }
                }
            }
        }
    }

    void OnDeliveryClaimFailed() {
        CustomLOG("OnDeliveryClaimFailed");
        OnDeliveryCollected(false);
    }

    void OnDeliveryClaimSucceeded() {
        CustomLOG("OnDeliveryClaimSucceeded");
        OnDeliveryCollected(true);
    }

    void OnDeliveryCollected(bool success) {
        SharedCore.Messenger.Broadcast("HideOIPCommand");

        if (success) {
            // By default the reward screen is told not to grant the reward. Only when a debug
            // delivery index above -1 is set does it use RewardOnButtonClick.
            RewardAssistant.RewardMoment rewardMoment = RewardAssistant.RewardMoment.DontReward;

            // no real drip packages, debug packages
            if (BookkeeperDeliveryHelper.DebugDeliveryIndex > -1) {
                rewardMoment = RewardAssistant.RewardMoment.RewardOnButtonClick;
            }

            // Falls back to the clicked delivery's own reward list when nothing was totalled, for
            // example when GetDeliveriesForPackage returned null, returned an empty list, or
            // listed only future deliveries.
            List<RewardData> pendingRewards = (_pendingRewards.Count > 0) ? _pendingRewards.Values.ToList() : _delivery.Rewards;
            MonoService<RewardAssistant>.Instance.DoShowRewardScreen(pendingRewards, rewardMoment, OnDripClaimed, true);

            SharedCore.Messenger.Broadcast("SkinnableSaleAssistant.OnDeliveryCollected");
            // UpdateButton below recomputes the state from AvailableAt, so this value lasts only
            // until that call.
            _state = DeliveryState.Claimed;
        } else {
            StandardDialog.Show(
                CkLocalizationManager.OopsTerm,
                CkLocalizationManager.InternetConnectionTimeoutErrorTerm,
                false,
                "OK"
            );
        }

        UpdateButton();
    }

    void OnDripClaimed() {
        CustomLOG("OnDripClaimed");
        SharedCore.Messenger.Broadcast("SkinnableSaleAssistant.OnDeliveryClaimed", _delivery.PackageId);
        SharedCore.Messenger.Broadcast("SkinnableSaleAssistant.OnDeliveryClaimedDripInfo", _delivery);
    }

    void OnDeliveryDialogClosed() {
        CustomLOG("OnDeliveryDialogClosed");
    }

    float _lastTimerUpdateTimestamp;
    public void Update() {
        if (_buttonExpirationBroadcasted) {
            return;
        }

        // Limits the check to roughly once per second of real time, regardless of Time.timeScale.
        if ((Time.realtimeSinceStartup - _lastTimerUpdateTimestamp) > 1.0f) {
            // Only a claimable button that has passed its expiration date triggers the one-time
            // broadcast.
            if (_state == DeliveryState.Claimable && _delivery.GetExpirationDate() < DateTime.Now) {
                _lastTimerUpdateTimestamp = Time.realtimeSinceStartup + 5;
                _buttonExpirationBroadcasted = true;
                if (_delivery != null) {
                    List<BookkeeperDeliveryHelper.DeliveryInfo> deliveries = BookkeeperDeliveryHelper.GetDeliveriesForPackage(_delivery.PackageId);
                    // The status request is broadcast only when the helper reports no deliveries
                    // left for this package.
                    if (null == deliveries || !deliveries.Any()){
                        SharedCore.Messenger.Broadcast("SkinnableSaleAssistant.OnRequestForDeliveryStatus");
                    }
                } else{
                    BookkeeperDeliveryHelper.RetrieveUpdatedDeliveries(
                        (TGUserSubsAndDeliveries param) => {
                            SharedCore.Messenger.Broadcast("SkinnableSaleAssistant.OnRequestForDeliveryStatus");
                        },()=>{
                            SharedCore.Messenger.Broadcast("SkinnableSaleAssistant.OnRequestForDeliveryStatus");
                        }
                    );
                }
            } else { 
                _lastTimerUpdateTimestamp = Time.realtimeSinceStartup;
            }
        }
    }
}
