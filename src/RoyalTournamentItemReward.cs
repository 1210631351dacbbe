/*
 * Draws the reward for one leaderboard rank. SetReward looks up the pack for the rank and hides
 * every icon, counter and chest. It then turns on one icon and, for rewards that are not chests, a
 * counter with the item description. Value chests use a chest image chosen by their visual and get
 * no counter; other packs are shown by the type of their first reward only. Clicking the icon
 * opens a chest preview dialog chosen by tournament type and records an analytics event, using the
 * rank and pack stored by the last SetReward.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class RoyalTournamentItemReward : MonoBehaviour
{
    [SerializeField]
    private GameObject GoldIcon;

    [SerializeField]
    private GameObject UnlimitedLives;

    [SerializeField]
    private GameObject Lives;

    [SerializeField]
    private GameObject Cherries;

    [SerializeField]
    private GameObject SuperCharmStar;

    [SerializeField]
    private GameObject SuperArrowVolley;

    [SerializeField]
    private GameObject ArrowVolley;

    [SerializeField]
    private GameObject CharmBomb;

    [SerializeField]
    private GameObject Arrow;

    [SerializeField]
    private GameObject Enchanter;

    [SerializeField]
    private GameObject Moves;

    [Header("Counter")]
    [SerializeField]
    private TextMeshProUGUI CounterFirstPrize;

    [SerializeField]
    private TextMeshProUGUI CounterSecondPrize;

    [SerializeField]
    private TextMeshProUGUI CounterThirdPrize;

    [SerializeField]
    private TextMeshProUGUI CounterGeneral;

    [Header("ValueChests")]
    [SerializeField]
    private GameObject ChestBronze;

    [SerializeField]
    private GameObject ChestSilver;

    [SerializeField]
    private GameObject ChestGold;

    /// <summary>
    /// Rank and pack from the last SetReward, read by the preview dialog on click.
    /// </summary>
    private int _rank;
    private RewardPack _rewardPack;

    /// <summary>
    /// Chooses which preview dialog opens; each SetReward overwrites it.
    /// </summary>
    public LimitedTimeEventAssistant.EventType TournamentType;

    /// <summary>
    /// Every toggle starts hidden, so an item that is set again shows only its latest reward.
    /// </summary>
    public void HideAll()
    {
        GoldIcon.SetActive(false);
        SuperCharmStar.SetActive(false);
        SuperArrowVolley.SetActive(false);
        ArrowVolley.SetActive(false);
        CharmBomb.SetActive(false);
        Enchanter.SetActive(false);
        Arrow.SetActive(false);
        Moves.SetActive(false);
        UnlimitedLives.SetActive(false);
        Lives.SetActive(false);
        Cherries.SetActive(false);

        CounterFirstPrize.gameObject.SetActive(false);
        CounterSecondPrize.gameObject.SetActive(false);
        CounterThirdPrize.gameObject.SetActive(false);
        CounterGeneral.gameObject.SetActive(false);

        ChestBronze.SetActive(false);
        ChestSilver.SetActive(false);
        ChestGold.SetActive(false);
    }

    public void SetReward(List<RewardPack> rewards, int rank, LimitedTimeEventAssistant.EventType tournamentType)
    {
        TournamentType = tournamentType;
        _rank = rank;

        HideAll();
        // Ranks are 1-based and only ranks up to the pack count get a reward. With three packs,
        // rank 2 uses rewards[1] and rank 5 leaves the item blank.
        if (rank > rewards.Count)
        {
            return;
        }

        _rewardPack = rewards[rank - 1];

        // A null entry in the list is logged and the item stays blank.
        if (_rewardPack == null)
        {
            Debug.LogError("reward == null for rank " + rank);
            return;
        }

        ShowRewardVisual(_rewardPack, rank);
    }

    /// <summary>
    /// Draws the icon and then the label from the same pack, rejecting a null pack first because
    /// the icon step does not check for it.
    /// </summary>
    protected void ShowRewardVisual(RewardPack reward, int rank)
    {
        if (reward == null)
        {
            Debug.LogError("RewardPack reward == null");
            return;
        }

        ShowRewardIconForReward(reward);
        ShowRewardLabel(reward, rank);
    }

    protected void ShowRewardIconForReward(RewardPack reward)
    {
        // Chest packs are matched only on Visual, and a visual other than the three chests shows
        // nothing.
        if (reward.IsValueChest)
        {
            switch (reward.Visual)
            {
                case RewardVisual.bronze_chest:
                {
                    ChestBronze.SetActive(true);
                    break;
                }

                case RewardVisual.silver_chest:
                {
                    ChestSilver.SetActive(true);
                    break;
                }

                case RewardVisual.gold_chest:
                {
                    ChestGold.SetActive(true);
                    break;
                }
            }
        }
        else if (reward.Rewards != null && reward.Rewards.Count > 0 && reward.Rewards[0] != null)
        {
            // Only the first reward's type chooses the icon; later rewards in the pack are not
            // shown. A missing or empty list, or a null first entry, leaves no icon.
            switch (reward.Rewards[0].Type)
            {
                case RewardType.pgb_arrow_volley:
                {
                    ArrowVolley.SetActive(true);
                    break;
                }

                case RewardType.pgb_3moves:
                {
                    Moves.SetActive(true);
                    break;
                }

                case RewardType.igb_arrow:
                {
                    Arrow.SetActive(true);
                    break;
                }

                case RewardType.igb_super_volley:
                {
                    SuperArrowVolley.SetActive(true);
                    break;
                }

                case RewardType.igb_charm_bomb:
                {
                    CharmBomb.SetActive(true);
                    break;
                }

                case RewardType.igb_super_charm_star:
                {
                    SuperCharmStar.SetActive(true);
                    break;
                }

                case RewardType.pgb_magic_wand:
                {
                    Enchanter.SetActive(true);
                    break;
                }

                case RewardType.gold:
                {
                    GoldIcon.SetActive(true);
                    break;
                }

                case RewardType.unlimited_lives:
                {
                    UnlimitedLives.SetActive(true);
                    break;
                }

                case RewardType.life:
                {
                    Lives.SetActive(true);
                    break;
                }

                case RewardType.cherry:
                {
                    Cherries.SetActive(true);
                    break;
                }

                default:
                {
                    // Unlisted reward types log an error and show no icon, but the label step
                    // still runs.
                    Debug.LogError("Tournament reward " + reward + " for 4th+ user is not supported.");
                    break;
                }
            }
        }
    }

    protected void ShowRewardLabel(RewardPack reward, int rank)
    {
        if (reward == null)
        {
            Debug.LogError("ShowRewardIconForReward() RewardPack reward == null");
            return;
        }

        // A pack with no rewards gets no label, even if it is a chest.
        if (reward.Rewards == null || reward.Rewards.Count < 1)
        {
            Debug.LogError("ShowRewardIconForReward() reward.Rewards == null || reward.Rewards.Count < 1");
            return;
        }

        // Chests show no counter text.
        if (reward.IsValueChest)
        {
            return;
        }

        var data = reward.Rewards[0];
        // The description comes from the first reward's type and amount, with an empty third
        // argument. The rank only chooses which counter displays it.
        var description = MonoService<RewardAssistant>.Instance.GetItemDescriptionForReward(data.Type, data.Amount, string.Empty);
        // Ranks 1 to 3 each have their own counter, and every other rank uses the general one.
        switch (rank)
        {
            case 1:
            {
                CounterFirstPrize.gameObject.SetActive(true);
                CounterFirstPrize.text = description;
                break;
            }

            case 2:
            {
                CounterSecondPrize.gameObject.SetActive(true);
                CounterSecondPrize.text = description;
                break;
            }

            case 3:
            {
                CounterThirdPrize.gameObject.SetActive(true);
                CounterThirdPrize.text = description.ToString();
                break;
            }

            default:
            {
                CounterGeneral.gameObject.SetActive(true);
                CounterGeneral.text = description;
                break;
            }
        }
    }

    public void OnRewardIconClicked()
    {
        // Only value chests open a preview; clicks on other reward icons do nothing.
        if (_rewardPack.IsValueChest)
        {
            // Looked up only for the analytics event id; a missing event gives a null id.
            var evt = MonoService<LimitedTimeEventAssistant>.Instance.GetEvent(TournamentType);

            if (TournamentType == LimitedTimeEventAssistant.EventType.RoyalTournamentEvent)
            {
                UIAssistant.Instance.ShowDialog(
                    "RoyalTournamentRewardPreview",
                    new object[]
                    {
                        _rewardPack,
                        _rank
                    });
            }
            else if (TournamentType == LimitedTimeEventAssistant.EventType.StarTournamentEvent)
            {
                UIAssistant.Instance.ShowDialog(
                    "StarTournamentRewardPreview",
                    new object[]
                    {
                        _rewardPack,
                        _rank
                    });
            }
            else if (TournamentType == LimitedTimeEventAssistant.EventType.MagicMatchTournamentEvent)
            {
                UIAssistant.Instance.ShowDialog(
                    "MagicMatchTournamentRewardPreview",
                    new object[]
                    {
                        _rewardPack,
                        _rank
                    });
            }
            else if (TournamentType == LimitedTimeEventAssistant.EventType.BadgeCollectionTournament)
            {
                UIAssistant.Instance.ShowDialog(
                    "PirateTournTournamentRewardPreview",
                    new object[]
                    {
                        _rewardPack,
                        _rank
                    });
            }
            else
            {
                // An unhandled tournament type logs an error, but the analytics event below is
                // still recorded.
                Debug.LogError($"RewardPreview for event type : {TournamentType} is not implemented");
            }

            // Registers a reward preview analytics event tagged as coming from a tournament.
            MonoService<AnalyticsAssistant>.Instance.RegisterEventMonitor<RewardPreviewEventMonitor>(
                RewardPreviewEventMonitor.RewardPreviewEventMonitorEventArgs.Create(
                    evt?.Id,
                    RewardPreviewEventMonitor.RewardSource.Tournament));
        }
    }
}
