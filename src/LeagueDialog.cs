/*
 * Shows every league as a badge in a vertical scroll list and scrolls to the player's league,
 * either easing there on first open in rank mode or animating a one-step promotion from the league
 * below. Badges are built once from LeaguesAssistant's sorted list, and badgeInfo is kept in the
 * same index order as leagueInfo, so one league index picks both a badge and a scroll fraction. A
 * league index maps to a normalized scroll height of index/(count-1), widened by a small margin so
 * the ends can overscroll, and LateUpdate clamps to that margin every frame. ShowScreen stores the
 * mode and league source that OnEnable and Setup read.
 */
using I2.Loc;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static LeaguesAssistant;

public class LeagueDialog : DialogPanel {

    public const string DialogName = "LeaguePopup";

    public AnimationCurve curve;
    public Transform ContentTransform;
    public GameObject ContentPrefab;

    public ScrollRect ScrollRectForRanks;
    public GameObject ObjectHeaderRank;
    public GameObject ObjectHeaderPromotion;

    public float PromoteAnimDelay = 1f;
    public float PromoteRankScrollTime = 1f;
    public string PromoteAnimStateName = "StartPromotion";

    private List<LeagueData.LeagueInfo> leagueInfo;
    private LeagueData.LeagueInfo currentPlayerLeague;
    private List<LeagueBadge> badgeInfo;
    private int playerLeagueId;
    private int playerLeagueIndex;

    /// <summary>
    /// When true, the player's league is looked up from the tournament popup's cached league id
    /// instead of the current one.
    /// </summary>
    private bool usesCachedLeagueId;
    public int showCheatRankUp;

    /// <summary>
    /// Set after the first build so later Setup calls reuse the badges and only refresh their
    /// animations.
    /// </summary>
    private bool badgesSetup;
    private bool manageScrollLimits = true;
    private bool ModeRanks = true;
    /// <summary>
    /// Only the first rank-mode Setup eases the list to the player's league; later ones jump
    /// straight there.
    /// </summary>
    private bool isFirstOpen = true;

    /// <summary>
    /// Overscroll margin in normalized scroll units allowed past each end, used by GetScrollAdjustY
    /// and LateUpdate.
    /// </summary>
    private float limitExtraScroll = 0.066f;

    private void Awake() {
        base.Awake();
        GetLeagueInfo();
        RectTransform ContentTransformRect = ContentTransform.GetComponent<RectTransform>();
        RectTransform contentPrefabRect = ContentPrefab.GetComponent<RectTransform>();

        if (ContentTransformRect != null && contentPrefabRect != null) {
            // hack fix for sizing anamolies on web2D

            float itemRectY = contentPrefabRect.sizeDelta.y;
            // Content height is one prefab height per league, e.g. 120 units and 5 leagues give
            // 600.
            ContentTransformRect.sizeDelta = new Vector2(ContentTransformRect.sizeDelta.x, itemRectY * leagueInfo.Count);
        }

    }
    // Use this for initialization
    void Start() {
        if (ContentTransform == null) {
            Log.Error("LeagueDialog ContentTransform null");
        }
    }

    protected override void OnEnable() {
        base.OnEnable();
        GetLeagueInfo();
        Setup(ModeRanks);
    }

    void OnDisable() {
    }

    public override void ShowScreen(params object[] input) {
        // default to rank mode to be safe 
        bool rankMode = true;
        usesCachedLeagueId = false;

        // input[0] is the rank-mode flag and input[1] the cached-id flag; both are cast directly
        // to bool.
        if (input != null && input.Length > 0) {
            rankMode = (bool)input[0];
            if (input.Length > 1) {
                usesCachedLeagueId = (bool)input[1];
            }

        }

        Log.Message("Show LeaguePopup, mode showRank Mode=" + rankMode);

        this.ModeRanks = rankMode;
    }

    private void GetLeagueInfo() {

        // The list is fetched once and keeps referring to the assistant's shared list.
        if (leagueInfo == null) {
            if (LeaguesAssistant.HasInstance()) {
                leagueInfo = LeaguesAssistant.Instance.GetAllLeagueInfo();

            } else {
                Log.Error("missing LeaguesAssistant");
            }
        }

        currentPlayerLeague = usesCachedLeagueId ? LeaguesAssistant.Instance.GetLeagueInfo(TournamentPopup<TournamentBaseEvent>.CachedLeagueId) : LeaguesAssistant.Instance.GetCurrentLeagueInfo();
        // If the chosen id matches no league, the player's current league is used instead.
        if (currentPlayerLeague == null) {
            Log.Error("coun't get CachedLeagueId , trying to get current instead, (not cached) have you called SetLeagueThresholds() for this event ?");
            currentPlayerLeague = LeaguesAssistant.Instance.GetCurrentLeagueInfo();
        }

        playerLeagueId = currentPlayerLeague.Id;
        playerLeagueIndex = GetPlayerLeagueIndex();
    }

    public int GetPlayerLeagueIndex() {

        if (currentPlayerLeague == null) {
            Log.Error("missing currentPlayerLeague");
            return 0;
        }
        if (leagueInfo == null) {
            Log.Error("missing leagueInfo");
            return 0;
        }

        var index = 0;
        // IndexOf matches by reference, which works because currentPlayerLeague and leagueInfo
        // both come from the assistant's one list; a miss falls back to index 0, the lowest
        // league.
        index = leagueInfo.IndexOf(currentPlayerLeague);

        if (index < 0) {
            Log.Error("missing currentPlayerLeague from leagueInfo ");
            return 0;
        }

        return index;

    }

    public void Setup(bool rankMod = true) {
        ModeRanks = rankMod;
        GetLeagueInfo();
        GetPlayerLeagueIndex();

        if ((!badgesSetup) && leagueInfo != null) {

            if (ContentTransform != null) {
                ContentTransform.KillChildren();
            }

            leagueInfo = LeaguesAssistant.Instance.GetAllLeagueInfo();
            if (leagueInfo.Count > 0) {
                badgeInfo = new List<LeagueBadge>();
            }

            var count = leagueInfo.Count;

            // Badges are created from the last league down to the first, so the highest league
            // becomes the first child of ContentTransform.
            for (var i = count - 1; i >= 0; i--) {

                LeagueData.LeagueInfo li = leagueInfo[i];
                GameObject badge = Instantiate(ContentPrefab, ContentTransform);
                badge.SetActive(true);

                LeagueBadge lb = badge.GetComponent<LeagueBadge>();
                if (li.Icon != null) {
                    lb.SetBadgeSprite(li.Icon);
                }

                string locKey_Badge;
                // Untranslated keys are shown as they are.
                if (!LocalizationManager.TryGetTermTranslation(li.NameLocalizationKey, out locKey_Badge)) {
                    locKey_Badge = li.NameLocalizationKey;
                };
                lb.SetBadgeTexte(locKey_Badge);
                lb.li = li;
                badgeInfo.Add(lb);

            }
            // badgeInfo now runs highest to lowest; the reverse below restores leagueInfo order so
            // badgeInfo[i] is league i, which StartPromotionAnim relies on.
            badgesSetup = true;

            // for rendering order
            badgeInfo.Reverse();

        }

        if (manageScrollLimits) {
            // users should be able to scroll back to the gameobject
            ScrollRectForRanks.movementType = ScrollRect.MovementType.Unrestricted;
        }

        // Runs on every Setup, so the active animation follows the player's league even when
        // badges are reused.
        foreach (LeagueBadge lb in badgeInfo) {

            if (lb.li == currentPlayerLeague) {
                lb.PlayAnim(lb.animName_active);
            } else {
                lb.PlayAnim(lb.animName_idle);
            }
        }

        if (ObjectHeaderRank) {
            ObjectHeaderRank.SetActive(rankMod);
        }

        if (ObjectHeaderPromotion) {
            ObjectHeaderPromotion.SetActive(!rankMod);
        }

        /* promotion mode , animate the promotion of the user */
        if (!ModeRanks) {
            StartCoroutine(StartPromotionAnim());
        } else {
            SetBaseScrollPos();

            // first time slowly lerp to your rank 
            if (isFirstOpen) {
                // Eases from the position just set toward the player's league over
                // PromoteRankScrollTime.
                StartCoroutine(ScrollLerp(ScrollRectForRanks.normalizedPosition.y, GetCurrentScrollPos()));
            }
            isFirstOpen = false;

        }

    }

    private void LateUpdate() {

        if (manageScrollLimits) {

            // Because movement is unrestricted, y is clamped here each frame to [-0.066, 1.066];
            // dragging to -0.2 is pulled back to -0.066.
            var p = ScrollRectForRanks.normalizedPosition;
            var le = limitExtraScroll;

            if (p.y < -le) {
                p.y = -le;
                ScrollRectForRanks.normalizedPosition = p;
            }

            if (p.y > (1 + le)) {
                p.y = (1 + le);
                ScrollRectForRanks.normalizedPosition = p;
            }
        }

    }

    private float GetCurrentScrollPos() {

        // Index 0, the lowest league, maps to 0, the bottom of a ScrollRect; e.g. index 3 of 5
        // leagues gives 3/4 = 0.75.
        float t = leagueInfo.Count;
        float s = playerLeagueIndex;
        s /= (t - 1);
        return s;
    }

    private void SetBaseScrollPos() {
        var y = GetCurrentScrollPos();
        ScrollToPartial(ScrollRectForRanks, y);
    }

    private IEnumerator ScrollLerp(float yStart, float yEnd) {
        var tm = 0f;
        // Progress advances by Time.deltaTime each frame and, when a curve is set, is eased
        // through it before interpolating.
        while (tm < PromoteRankScrollTime) {
            var lerp = (tm / PromoteRankScrollTime);

            if (curve != null) {
                var f = curve.Evaluate(lerp);
                ScrollToPartial(ScrollRectForRanks, Mathf.Lerp(yStart, yEnd, f));
            } else {
                ScrollToPartial(ScrollRectForRanks, Mathf.Lerp(yStart, yEnd, lerp));
            }

            tm += Time.deltaTime;

            yield return null;
        }

    }

    /// <summary>
    /// Writes the position directly, without the overscroll remap ScrollToPartial applies.
    /// </summary>
    public void ScrollToTop(ScrollRect scrollRect) {
        if (scrollRect == null) {
            return;
        }
        scrollRect.normalizedPosition = new Vector2(0f, 1f);
    }

    public void ScrollToBottom(ScrollRect scrollRect) {
        if (scrollRect == null) {
            return;
        }
        scrollRect.normalizedPosition = new Vector2(0f, 0f);
    }

    /// <summary>
    /// Remaps 0..1 onto the widened range, e.g. 0.75 becomes -0.066 + 0.75 × 1.132 ≈ 0.783;
    /// Mathf.Lerp clamps its t, so inputs outside 0..1 land on the range ends.
    /// </summary>
    public float GetScrollAdjustY(float y) {
        if (manageScrollLimits) {
            var le = limitExtraScroll;
            //Lerp the min and max values instead because to me this re-maps the entire range better
            y = Mathf.Lerp(-le, 1 + le, y);
        }

        return y;
    }

    /// <summary>
    /// Callers pass a raw 0..1 fraction; the margin remap happens here before normalizedPosition is
    /// written.
    /// </summary>
    public void ScrollToPartial(ScrollRect scrollRect, float y) {
        if (scrollRect == null) {
            return;
        }

        if (manageScrollLimits) {
            y = GetScrollAdjustY(y);
        }

        scrollRect.normalizedPosition = new Vector2(0f, y);

    }

    private IEnumerator StartPromotionAnim() {

        // Scroll-wheel input is off while the promotion plays and is set to 1 at the end.
        ScrollRectForRanks.scrollSensitivity = 0;

        int promoteRank = playerLeagueIndex;

        float currRankIndex = promoteRank;
        // Promotion is always shown as one step up, from the league just below the player's; index
        // 0 has none below and ends the coroutine.
        float oldRankIndex = currRankIndex - 1;

        if (oldRankIndex < 0) {
            Log.Error("cant be promoted from rank<0");
            yield break;
        }

        float numLeagues = leagueInfo.Count;

        /* 
        value to move scroll between in normalized values (values from 0 ..1) painful lerp ,
        we map the value to go from the Old Rank to the New Rank using the number of leagues
        0/number_leagues_in_game ,   1 / number_leagues_in_game   ,   2 / number_leagues_in_game   etc       
        */
        float yStart = oldRankIndex;
        // e.g. 5 leagues and player index 2: yStart = 1/4 = 0.25, yEnd = 2/4 = 0.5.
        yStart /= (numLeagues - 1);
        float yEnd = currRankIndex;
        yEnd /= (numLeagues - 1);

        /* start at yStart , wait 2 frames to make sure it work sanely */

        ScrollToPartial(ScrollRectForRanks, yStart);
        yield return null;

        ScrollToPartial(ScrollRectForRanks, yStart);
        yield return null;

        /* wait a bit, animate promotion */
        yield return new WaitForSeconds(PromoteAnimDelay);

        // The badge of the old league, one index below, goes back to idle before the scroll
        // starts.
        badgeInfo[promoteRank - 1].PlayAnim(badgeInfo[promoteRank - 1].animName_idle);

        if (curve == null) {
            Log.Error("Missing Curve for promotion animation, using Linear mode fallback");
        }
        /* scroll between the newpos */
        var tm = 0f;
        while (tm < PromoteRankScrollTime) {
            var lerp = (tm / PromoteRankScrollTime);

            if (curve != null) {
                var f = curve.Evaluate(lerp);
                ScrollToPartial(ScrollRectForRanks, Mathf.Lerp(yStart, yEnd, f));
            } else {
                ScrollToPartial(ScrollRectForRanks, Mathf.Lerp(yStart, yEnd, lerp));
            }

            tm += Time.deltaTime;
            yield return null;
        }

        // Snaps to the exact end, as the loop stops with progress just under 1.
        ScrollToPartial(ScrollRectForRanks, yEnd);

        // The new league's badge plays its reset state once the scroll arrives.
        badgeInfo[promoteRank].PlayAnim(badgeInfo[promoteRank].animName_reset);

        AudioAssistant.Shot("fanfare_league1", 1f, 0, -1);

        yield return new WaitForSeconds(0.5f);
        ScrollRectForRanks.scrollSensitivity = 1;
    }

    public override void Close() {
        // A positive showCheatRankUp hides this dialog by name instead of returning to the
        // previous dialog.
        if (showCheatRankUp > 0) {
            UIAssistant.Instance.HideDialog(DialogName, false, true);
        } else {
            UIAssistant.Instance.ShowPreviousDialog();
        }
    }

}
