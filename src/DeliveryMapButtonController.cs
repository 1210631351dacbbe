/*
 * Keeps one map button per delivery package, keyed by package id, in step with delivery status
 * broadcasts. While the component is enabled, it asks for status once on enable, again whenever
 * the delivery timer finishes, and when a delivery becomes available. The reply comes back as a
 * list, and ReactToShowDynamicDripButtonsMessage turns it into buttons: it creates missing ones
 * from each package's prefab and refreshes the ones that already exist. An expiry message hides
 * only the matching button, and a null or empty list hides them all. The listeners added in Awake
 * stay registered until destroy, so status lists are still handled while the component is
 * disabled.
 */
using Debug = UnityEngine.Debug;
using System;
using System.Collections.Generic;
using System.Linq;
using SharedCore;
using UnityEngine;
using Random = UnityEngine.Random;

    public class DeliveryMapButtonController : MonoBehaviour
    {
        protected static readonly string TAG = "[DripMapButtonController]";

        public Transform ButtonsParent;
        public Transform ButtonsAnchor;

        /// <summary>
        /// Buttons by package id. Entries are never removed, so a hidden button is reused and
        /// refreshed through Set when its package shows up in a later list.
        /// </summary>
        protected Dictionary<Guid, DeliveryMapButton> _dripButtons;

        private void Awake()
        {
            _dripButtons = new Dictionary<Guid, DeliveryMapButton>();
            Messenger.AddListener<List<BookkeeperDeliveryHelper.DeliveryInfo>>("SkinnableSaleAssistant.oNBroadcastDeliveryStatus", ReactToShowDynamicDripButtonsMessage);
            Messenger.AddListener<Guid>("SkinnableSaleAssistant.OnDeliveryAvailable", OnDeliveryAvailable);
            Messenger.AddListener<Guid>("SkinnableSaleAssistant.OnDeliveryExpired", OnDeliveryExpired);
        }

        private void OnDestroy()
        {
            Messenger.RemoveListener<List<BookkeeperDeliveryHelper.DeliveryInfo>>("SkinnableSaleAssistant.oNBroadcastDeliveryStatus", ReactToShowDynamicDripButtonsMessage);
            Messenger.RemoveListener<Guid>("SkinnableSaleAssistant.OnDeliveryAvailable", OnDeliveryAvailable);
            Messenger.RemoveListener<Guid>("SkinnableSaleAssistant.OnDeliveryExpired", OnDeliveryExpired);
        }

        protected void OnEnable()
        {
            // Requests status at once so the buttons reflect current data on every enable, not
            // only after the next timer tick.
            OnDataUpdated();
            Messenger.AddListener(DeliveryTimer.OnTimerFinished, OnDataUpdated);
        }

        protected void OnDisable()
        {
            Messenger.RemoveListener(DeliveryTimer.OnTimerFinished, OnDataUpdated);
        }

        /// <summary>
        /// Only sends the request; the reply arrives through the status listener registered in
        /// Awake. It is static, so other code can trigger a refresh without an instance.
        /// </summary>
        public static void OnDataUpdated()
        {
            Messenger.Broadcast("SkinnableSaleAssistant.OnRequestForDeliveryStatus");
        }

        private void OnDeliveryAvailable(Guid id)
        {
            OnDataUpdated();
        }

        private void OnDeliveryExpired(Guid id)
        {
            if (_dripButtons != null && _dripButtons.ContainsKey(id))
            {
                // Hides the button rather than destroying it, and keeps the entry so a later
                // status list updates this same button.
                _dripButtons[id].gameObject.SetActive(false);
            }
        }

        private void ReactToShowDynamicDripButtonsMessage(List<BookkeeperDeliveryHelper.DeliveryInfo> drips)
        {
            if (drips == null || !drips.Any())
            {
                Debug.Log($"{TAG} Hide all buttons drips == null || !drips.Any()");

                if (_dripButtons != null && _dripButtons.Count > 0)
                {
                    foreach (KeyValuePair<Guid, DeliveryMapButton> drip in _dripButtons)
                    {
                        drip.Value.gameObject.SetActive(false);
                    }
                }
            }
            else
            {
                // Used only to name new buttons. It advances for each new package that reaches the
                // end of the loop body, so packages already in the dictionary and failed
                // instantiations do not advance it.
                int i = 0;
                foreach (BookkeeperDeliveryHelper.DeliveryInfo info in drips)
                {
                    if (_dripButtons.ContainsKey(info.PackageId))
                    {
                        _dripButtons[info.PackageId].Set(info);
                        continue;
                    }

                    if (info.Assets != null)
                    {
                        if (info.Assets.PrefabDripMapButton == null)
                        {
                            Debug.LogError(TAG + "Can't load or instantiate buttonPrefab. AssetBundle is not assigned. PackageId: " + info.PackageId);
                        }

                        GameObject prefab = info.Assets.PrefabDripMapButton;
                        GameObject dripMapButtonGO = ContentAssistant.main.InstantiateAndParentToRectTransform(prefab, ButtonsParent);

                        if (dripMapButtonGO == null)
                        {
                            Debug.LogError(TAG + "Can't load or instantiate buttonPrefab: " + info.PackageId);
                            continue;
                        }

                        // New buttons start inactive. Nothing in this method activates them, so
                        // whether they show is left to Set.
                        dripMapButtonGO.gameObject.SetActive(false);
                        dripMapButtonGO.name = $"DripMapButton{i}";
                        // This is the anchor's index among its own siblings, applied within the
                        // button's parent. When both share a parent, each new button lands
                        // directly after the anchor, so buttons created later in one pass end up
                        // before earlier ones.
                        int targetIndex = ButtonsAnchor.transform.  GetSiblingIndex();
                                      dripMapButtonGO.transform.SetSiblingIndex(targetIndex + 1);

                        DeliveryMapButton button = dripMapButtonGO.GetComponent<DeliveryMapButton>();

                        // Uses Unity object truthiness, which is false when GetComponent found
                        // nothing. Without the component, the instance stays in the hierarchy but
                        // is never tracked or updated.
                        if (button)
                        {
                            _dripButtons[info.PackageId] = button;
                            button.Set(info);
                        }
                        else
                        {
                            Debug.LogError($"Can't get DeliveryMapButton component from {dripMapButtonGO.name}");
                        }
                    }
                    else
                    {
                        Debug.LogError($"{TAG}Drip has no skindata: {info.PackageId}");
                    }

                    i++;
                }
            }
        }
    }
