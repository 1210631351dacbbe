/*
 * One variant of a leaderboard row, holding the name, score, avatar, rank badge, banner and reward
 * icons. RoyalTournamentItemGeneral drives two of these and reads myRank back for the league
 * check.
 */
using System.Collections.Generic;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace SyleRex.TG.Leaderboards
{
    public class RoyalTournamentItem : MonoBehaviour
    {
        public LeagueIcons leagueIcons;

        [SerializeField]
        private TextMeshProUGUI userName;

        [SerializeField]
        private TextMeshProUGUI score;

        [SerializeField]
        private RoyalTournamentRankView rankView;

        [SerializeField]
        private RoyalTournamentUserRewardBunner rewardBunner;

        [SerializeField]
        private RoyalTournamentItemReward rewardIcons;

        [SerializeField]
        private Image avatar;

        [SerializeField]
        private AspectRatioFitter ratioFitter;

        /// <summary>
        /// Set only by SetRank. RoyalTournamentItemGeneral.SetUserLeagueInfo passes it to the
        /// league check, so SetRank has to run before that call.
        /// </summary>
        [HideInInspector]
        public int myRank;

        public void SetAvatar(Sprite sprite, float aspectRatio)
        {
            // Without an avatar image nothing changes, including the aspect ratio.
            if (avatar == null)
            {
                return;
            }

            ratioFitter.aspectRatio = aspectRatio;
            avatar.sprite = sprite;
        }

        public void SetUserName(string name)
        {
            userName.text = name;
        }

        public void SetScore(int score)
        {
            this.score.text = score.ToString();
        }

        public void SetRank(int rank)
        {
            myRank = rank;
            // The same rank drives both the badge view and the banner.
            rankView.SetRank(rank);
            rewardBunner.SetBunner(rank);
        }

        public void SetReward(List<RewardPack> rewards, int rank, LimitedTimeEventAssistant.EventType tournamentType)
        {
            rewardIcons.SetReward(rewards, rank, tournamentType);
        }
    }
}
