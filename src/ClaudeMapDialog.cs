/*
 * Dialog panel that, while enabled, lists challenge tiles in a scroll view, shows a 3D Claude
 * instance seen through its own camera, and shows the storm charge as text. OnEnable turns the
 * render camera on, subscribes to two refresh messages, rebuilds the tiles, and logs a view event
 * with the active challenges' analytics ids. OnDisable turns the camera off, removes the
 * listeners, broadcasts the closed message and clears the tiles. Both refresh messages go through
 * RefreshInserts, which rebuilds the list only once the scroll root has no children left.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SharedCore;
using SRF;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using ChallengeSystem;

public class ClaudeMapDialog : DialogPanel
{
    [Tooltip("prefab for the insert / tile")]
    public AssetByGuidBundleReference ClaudeListItemPrefab;

    /// <summary>
    /// Static message name, broadcast from OnDisable each time the dialog is hidden.
    /// </summary>
    [Tooltip("message to broadcast when dialog is closed")]
    public static string OnChallengeDialogClosed = "OnChallengeDialogClosed";

    /// <summary>
    /// While the dialog is enabled, this message triggers RefreshInserts.
    /// </summary>
    [Tooltip("message to broadcast when insert is removed")]
    public static string OnChallengeInsertRemoved = "OnChallengeInsertRemoved";

    [Tooltip("injected tiles go below this transform")]
    public Transform scrollRoot;

    [Tooltip("container for Claude's render camera (put this off screen somewhere to the side")]
    public Transform claudeNode;

    [Tooltip("text to show Claude's lightning ability charge level")]
    public TextMeshProUGUI chargeText;

    public Camera ClaudesRenderCamera;

    /// <summary>
    /// Created by SpawnClaude and destroyed only by OnExitButton, so reopening after a plain
    /// disable reuses the same instance.
    /// </summary>
    GameObject claude;

    [SerializeField] RegionListInfiniteScroll leaderboardInfiniteScroll;
    [SerializeField] private ScrollRect _scrollRect;

    /// <summary>
    ///     Called when the dialog opens. Set up dynamic elements on the panel here
    /// </summary>
    protected override void OnEnable()
    {
        base.OnEnable();

        // When unassigned, the first Camera found in children is stored, so later enables skip the
        // search.
        if (ClaudesRenderCamera == null)
        {
            Log.Warning("you forgot to assign 'ClaudesRenderCamera' in ClaudeChalenge_Popup, looking for it automatically");
            ClaudesRenderCamera = GetComponentInChildren<Camera>();
            if (!ClaudesRenderCamera) Log.Error("Failed....to find ClaudesRenderCamera");
        }
        if (ClaudesRenderCamera)
        {
            ClaudesRenderCamera.enabled = true;
            ClaudesRenderCamera.gameObject.SetActive(true);
        }

        // Both messages map to the same handler. The RemoveListener calls in OnDisable must use
        // the same names and the same method.
        Messenger.AddListener(OnChallengeInsertRemoved, ReactToInsertRemoved);
        Messenger.AddListener("RefreshChallengeDialogContents", ReactToInsertRemoved);

        // Clears existing tiles before spawning, so repeated enables do not stack duplicates.
        CleanOldScrollItems(scrollRoot);

        SpawnScrollItems();

        // Claude is spawned only once per instance, and not at all without a claudeNode.
        if (claude == null && claudeNode != null) SpawnClaude();

        UpdateProgressText();

        // Collects the non-empty CustomAnalyticsId values of the active challenges. An empty list
        // is still serialized and the event is still sent.
        List<string> ids = MonoSingleton<ChallengeAssistant>.Instance.GetActiveChallenges()
            .Where(ch => !string.IsNullOrEmpty(ch.CustomAnalyticsId))
            .Select(ch => ch.CustomAnalyticsId)
            .ToList();

        MonoService<AnalyticsAssistant>.Instance.RegisterEventMonitor<ChallengeActionEventMonitor>(
            ChallengeActionEventMonitor.ChallengeActionEventArgs.Create(
                null,
                CharmKingEventMonitor.EventActionType.View,
                null, null, null, null, null,
                null,
                Json.Serialize(ids) //Json Serialized List of CustomAnalyticsIds
            )
        );
    }

    /// <summary>
    /// On popup hide broadcast closed dialog, cleanup
    /// </summary>
    protected override void OnDisable()
    {
        // The camera is switched off before base.OnDisable runs and before the closed message goes
        // out.
        if (ClaudesRenderCamera)
        {
            ClaudesRenderCamera.enabled = false;
            ClaudesRenderCamera.gameObject.SetActive(false);
        }

        base.OnDisable();
        Messenger.Broadcast(OnChallengeDialogClosed);
        Messenger.RemoveListener(OnChallengeInsertRemoved, ReactToInsertRemoved);
        Messenger.RemoveListener("RefreshChallengeDialogContents", ReactToInsertRemoved);
        // Tiles are destroyed on close, and OnEnable spawns them again.
        scrollRoot.KillChildren();
    }

    /// <summary>
    /// Refresh the scroll root contents, add new inserts there
    /// </summary>
    void ReactToInsertRemoved()
    {
        StartCoroutine(RefreshInserts());
    }

    IEnumerator RefreshInserts()
    {
        // Waits two frames so that children destroyed in the current frame no longer count in
        // childCount.
        yield return null;//wait for scroll to collapse
        yield return null;
        int numInserts = scrollRoot.childCount;
        // Rebuilds only when every tile is gone. If any tile remains, the list is left as it is.
        if (numInserts == 0)//if the scrollroot currently has zero kids, add all insert again
        {
            CleanOldScrollItems(scrollRoot);

            SpawnScrollItems();
        }
    }

    /// <summary>
    /// spawn a claude in the designated transform so that we can see him here
    /// Could use this to spawn stand in Claude's if we want to localize him for
    /// nav to different states / zones
    /// </summary>
    void SpawnClaude()
    {
        // Nothing is spawned if the controller returns no prefab.
        GameObject go = MonoService<ClaudeStateController>.Instance.GetCloudPrefab();
        if (go != null)
        {
            claude = GameObject.Instantiate(go);
            if (claude != null)
            {
                // Placed at claudeNode's origin with unit scale and moved onto claudeNode's layer,
                // so the whole instance renders on the node's layer.
                claude.transform.SetParent(claudeNode);
                claude.transform.localPosition = Vector3.zero;
                claude.transform.localScale = Vector3.one;
                claude.SetLayerRecursively(claudeNode.gameObject.layer);

                Claude3d cc = claude.GetComponent<Claude3d>();
                if (cc) cc.EnableMyShadow(false);

                MonoService<ClaudeStateController>.Instance.SetCloudClaudeUI(claude);//also animates any particle effects based UI decorations
            }
        }
    }

    /// <summary>
    /// Report back claude's lightning charge against the storm threshold, from the
    /// state controller that drives claude in 3d world
    /// </summary>
    void UpdateProgressText()
    {
        if (chargeText == null)
        {
            Debug.LogFormat("<color=orange>ClaudeMapDialog charge Text is null, not assigned </color>");
            return;
        }

        // Without a controller the text is cleared rather than left stale.
        if (MonoService<ClaudeStateController>.HasInstance() == false)
        {
            chargeText.text = string.Empty;
            return;
        }

        // Shown as "charge/threshold".
        int currentCharge = MonoService<ClaudeStateController>.Instance.StormChargeCurrent;
        int stormReach = MonoService<ClaudeStateController>.Instance.StormThreshold;

        // Example: a charge of 3 with a threshold of 10 shows "3/10".
        chargeText.text = currentCharge + "/" + stormReach;
    }

    /// <summary>
    /// This is just by convention - put a clean up step on dialog close.
    /// Not necessary to do anything more, ourside of using the
    /// UIAssistant call
    /// </summary>
    public void OnExitButton()
    {
        // Destroying Claude here means the next OnEnable spawns a fresh instance.
        if (claude != null)
        {
            Destroy(claude);
            claude = null;
        }
        UIAssistant.main.HideDialog("ClaudeChallenge_Popup", false, true);
    }


    /// <summary>
    /// The parent argument is not read. The method clears scrollRoot's children and does nothing
    /// when scrollRoot is null.
    /// </summary>
    protected void CleanOldScrollItems(Transform parent)
    {
        if (scrollRoot != null)
        {
            scrollRoot.KillChildren();
        }
    }

    protected void SpawnScrollItems()
    {
        int numSpawned = 0;
        int posOfZone = 0;

        bool test = false;

        if (test)
        {
            numSpawned = SpawnTestItems(5);

        }
        else
        {
            List<ClaudeListInsert> list = new List<ClaudeListInsert>();

            // Copied into a list so it can be sorted in place.
            IEnumerable<ChallengeSystem.Challenge> challenges = MonoSingleton<ChallengeSystem.ChallengeAssistant>.Instance.GetAllChallenges();


            List<Challenge> sortedChallenges = new List<Challenge>();
            foreach (var item in challenges)
            {
                sortedChallenges.Add(item);
            }
            //bring challenges to front
            sortedChallenges.Sort(
                    (a, b) => (a.SortOrder + GetSortMod(a)).CompareTo(b.SortOrder + GetSortMod(b))
                );
            // The sort key is SortOrder plus GetSortMod. A collectable challenge with SortOrder 5
            // gets -99995 and comes before a non-collectable one with SortOrder 1. List.Sort is
            // not stable, so equal keys may come in any order.
            foreach (ChallengeSystem.Challenge challenge in sortedChallenges)
            {
                if (challenge.ChallengeTilePrefab != null)
                {
                    // A tile without ClaudeListInsert stays under scrollRoot but is neither
                    // activated here nor counted.
                    GameObject spaceInsert = GameObject.Instantiate(challenge.ChallengeTilePrefab, this.scrollRoot);
                    if (spaceInsert != null)
                    {
                        ClaudeListInsert im = spaceInsert.GetComponent<ClaudeListInsert>();
                        if (im != null)
                        {
                            spaceInsert.SetActive(true);

                            im.SetChallengeInfo(challenge, this.GetSortMod(challenge));

                            numSpawned++;
                            list.Add(im);
                        }

                    }
                }
                else
                {
                    Log.Error("challenge " + challenge.Id + " is missing ChallengeTile, cannot inject into Claude/Challenge Ui");
                }
            }
            list = null;

        }
        // posOfZone is still 0 here, so n tiles give n/n = 1 in integer math, the top of a
        // vertical ScrollRect. With no tiles it stays 0, the bottom.
        if (numSpawned > 0)
        {
            posOfZone = (numSpawned - posOfZone) / numSpawned;
        }

        Debug.Log("ClaudeMapDialog.cs Set scroll to position: " + posOfZone);

        // The position is applied at the end of the frame, after the new tiles exist.
        StartCoroutine(ScrollToCurrent(posOfZone));
    }

    /// <summary>
    /// Synchronously loads numTest copies of ClaudeListItemPrefab under scrollRoot. It returns the
    /// count loaded and stops at the first failure.
    /// </summary>
    int SpawnTestItems(int numTest = 5)
    {
        int numSpawned = 0;

        for (; numTest > 0; numTest--)
        {
            GameObject items = ContentAssistant.main.LoadFromBundleRectTranformSync(ClaudeListItemPrefab, scrollRoot, null);

            if (items == null) { Debug.LogError("Can't insert prefab in ClaudeMapDialog"); return numSpawned; }

            numSpawned++;

        }

        return numSpawned;
    }

    private int GetSortMod(Challenge ch)
    {
        // Lowers the sort key of collectable challenges by 100000 so they sort toward the front.
        if (ch.IsAnythingCollectable()) return -100000;
        else return 0;
    }


    IEnumerator ScrollToCurrent(float currentRegionPosition)
    {

        yield return new WaitForEndOfFrame();
        // The scroll rect is activated before its position is set.
        _scrollRect.gameObject.SetActive(true);
        _scrollRect.verticalNormalizedPosition = currentRegionPosition;
    }

    /// <summary>
    /// Forces an immediate layout rebuild of the scroll rect, then its parent, then the content
    /// root.
    /// </summary>
    public void RefreshScollWindowLayout()
    {
        var scrollRectTransform = _scrollRect.GetComponent<RectTransform>();

        LayoutRebuilder.ForceRebuildLayoutImmediate(scrollRectTransform);
        LayoutRebuilder.ForceRebuildLayoutImmediate(_scrollRect.transform.parent.GetComponent<RectTransform>());
        LayoutRebuilder.ForceRebuildLayoutImmediate(scrollRoot.GetComponent<RectTransform>());
    }
}
