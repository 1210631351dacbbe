/*
 * Fills a tournament pre-enroll popup from the first started event of EventType: a player-count
 * line, the current league's badge and name, and one reward slot per RankRewards entry. Localized
 * strings fall back to their own keys when no translation exists. Reward slots are matched to the
 * event's RewardPacks by index, and a slot is hidden when it has nothing to show. Chest slots open
 * ChestPreviewPopupName with the pack and its rank.
 */
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Script file providing all dependencies for pre-enroll popup of any LTE with preenroll phase added.
/// It does not control the whole UI, make sure your popup is prepared to show LTE batches.
/// </summary>
public class PreEnrollAnnouncePopup : MonoBehaviour
{
    public LimitedTimeEventAssistant.EventType EventType;
    public TextMeshProUGUI CohortSizeLabel;
    public TextMeshProUGUI LeagueNameLabel;
    public Image LeagueBadge;
    public Button LeagueInfoButton;
    [Space]
    public GameObject[] RankRewards;
    public string ChestPreviewPopupName;

    private TournamentBaseEvent evt;
    private const string playersLocKey = "Tournament_Popup_PlayerCount";


    private void Start()
    {
        evt = MonoService<LimitedTimeEventAssistant>.Instance.GetFirstStarted(EventType) as TournamentBaseEvent;
        // Without a started tournament event nothing below runs, so the labels, the league button
        // listener and the rewards all stay as authored.
        if (evt == null)
        {
            Debug.LogError($"Active event doesn't exist for type: " + EventType);
            return;
        }

        //Initializing label
        string playerLabelString;
        if (!LocalizationManager.TryGetTermTranslation(playersLocKey, out playerLabelString))
        {
            playerLabelString = playersLocKey;
        }

        // A positive configured bucket size wins; e.g. with a bucket size of 0 and a leaderboard
        // capacity of 50, 50 goes in place of {0}.
        var cohortSize = evt.ConfigBucketSize > 0
            ? evt.ConfigBucketSize
            : evt.GetLeaderboardCapacity();

        CohortSizeLabel.text = playerLabelString.Replace("{0}", cohortSize.ToString());

        //Initializing league info
        var currentLeagueInfo = MonoService<LeaguesAssistant>.Instance.GetCurrentLeagueInfo();
        if (currentLeagueInfo != null)
        {
            LeagueBadge.sprite = currentLeagueInfo.Icon;
            string leagueNameString;
            if (!LocalizationManager.TryGetTermTranslation(currentLeagueInfo.NameLocalizationKey, out leagueNameString))
            {
                leagueNameString = currentLeagueInfo.NameLocalizationKey;
            }

            LeagueNameLabel.text = leagueNameString;
        }
        else
        {
            Debug.LogError("Missing league info for PreEnrollAnnouncePopup");
        }

        LeagueInfoButton.onClick.AddListener(OnClickLeagueBadge);

        //Initialiazing ranks
        PopulateRewards();
    }

    /// <summary>
    /// Logs, then opens the same LeaguePopup dialog as OnClickLeagueBadge with the same argument;
    /// Start wires OnClickLeagueBadge, not this method.
    /// </summary>
    public void OnLeagueInfoButtonPressed()
    {
        Log.Message("OnLeagueInfoButtonPressed");
        UIAssistant.Instance.ShowDialog("LeaguePopup", new object[] { true });
    }

    private void PopulateRewards()
    {
        var leagueInfo = MonoService<LeaguesAssistant>.Instance.GetCurrentLeagueInfo();

        //Best to call this here or in any other early point
        //We cannot rely on start event in this tournament, so preemptively we call this function
        if (leagueInfo != null)
            evt.UpdateConfigValues(leagueInfo.Id);

        // Each RankRewards[i] reads evt.RewardPacks[i], so the event needs at least as many packs
        // as there are slots.
        for (int i = 0; i < RankRewards.Length; i++)
        {
            var rewardButton = RankRewards[i].GetComponentInChildren<Button>();
            var textMeshPro = RankRewards[i].GetComponentInChildren<TextMeshProUGUI>();
            var rewardIcon = rewardButton.gameObject.GetComponent<Image>();

            string spriteName;

            var pack = evt.RewardPacks[i];

            if (pack.IsValueChest)
            {
                // Copied on each pass so that every listener keeps its own slot index instead of
                // sharing the loop variable.
                int index = i;
                rewardButton.onClick.AddListener(() => OnClickChest(index));
                rewardButton.enabled = true;
                spriteName = pack.Visual.ToString();
                textMeshPro.gameObject.SetActive(false);

                if (string.IsNullOrEmpty(spriteName))
                    RankRewards[i].SetActive(false);
            }
            else
            {
                rewardButton.enabled = false;
                // Non-chest slots show only the first reward of the pack, so Rewards must hold at
                // least one entry.
                spriteName = pack.Rewards[0].Type.ToString();
                textMeshPro.gameObject.SetActive(true);
                textMeshPro.text = "x" + pack.Rewards[0].Amount;

                if (pack.Rewards[0].Amount == 0 || string.IsNullOrEmpty(spriteName))
                    RankRewards[i].SetActive(false);
            }


            rewardIcon.sprite = ContentAssistant.main.GetRewardIcon(spriteName);
            rewardIcon.preserveAspect = true;

            // Slots are only ever hidden here, never shown, so a slot turned off by any of the
            // three checks stays off.
            if (rewardIcon.sprite == null)
                RankRewards[i].SetActive(false);
        }
    }

    private void OnClickLeagueBadge()
    {
        UIAssistant.main.ShowDialog("LeaguePopup", new object[] { true });
    }

    private void OnClickChest(int index)
    {
        // Rank is one-based: the slot at index 0 opens the preview as rank 1.
        UIAssistant.Instance.ShowPopup(ChestPreviewPopupName, new object[] { evt.RewardPacks[index], index + 1 });
    }
}
