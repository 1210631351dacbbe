/*
 * A leaderboard tile that is either a user row or a promote or demote separator. A user row
 * carries two RoyalTournamentItem variants, one for the local player and one for others. Every
 * setter writes to both, and SetIsYou picks which one is visible. SetUserLeagueInfo asks
 * LeaguesAssistant whether the row's rank changes league and shows the next or previous league
 * icon, so SetSeparatorType and SetRank have to run first.
 */
using System;
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

namespace SyleRex.TG.Leaderboards
{
    [RequireComponent(typeof(RectTransform), typeof(LayoutElement))]
    public class RoyalTournamentItemGeneral : MonoBehaviour
    {
        /// <summary>
        /// Identity stored by SetIndentity; SetAvatar compares against it.
        /// </summary>
        private Guid currentIdentity;

        [SerializeField]
        private RoyalTournamentItem you;

        [SerializeField]
        private RoyalTournamentItem notYou;

        [SerializeField]
        private GameObject itemPromote;
        
        [SerializeField]
        private GameObject itemDemote;

        public LeaderboardInfiniteScroll.UserData.TileType TileType;
        public LimitedTimeEventAssistant.EventType TournamentType;

        public void SetSeparatorType(LeaderboardInfiniteScroll.UserData.TileType sep)
        {
            TileType = sep;
            // A User tile turns both variants on, and SetIsYou then hides one. Separator tiles
            // hide both variants and show only their optional marker.
            you.gameObject.SetActive(sep == LeaderboardInfiniteScroll.UserData.TileType.User);
            notYou.gameObject.SetActive(sep == LeaderboardInfiniteScroll.UserData.TileType.User);
            if (itemPromote != null)
                itemPromote.SetActive(sep == LeaderboardInfiniteScroll.UserData.TileType.Promote);
            if (itemDemote != null)
                itemDemote.SetActive(sep == LeaderboardInfiniteScroll.UserData.TileType.Demote);
        }

        public void SetUserLeagueInfo(TournamentBaseEvent evt, bool isPLayer = false)
        {
            if (!evt.UsesLeagueSystem())
            {
                return;
            }

            RoyalTournamentItem userItem = you;
            // The player's row reads its rank from you and other rows from notYou; both hold the
            // same rank, because SetRank writes to each.
            if (!isPLayer)
            {
                userItem = notYou;
            }

            // Separator tiles have no rank, so they get no league info.
            if (TileType != LeaderboardInfiniteScroll.UserData.TileType.User)
            {
                return;
            }

            //query user league Id for league change info
            LeaguesAssistant.LeagueChangeResult change = MonoService<LeaguesAssistant>.Instance.CheckLeagueChange(evt.GetCachedLeagueId(), new TournamentBaseEvent.LeagueResultInfo()
            {
                EventId = evt.Id,
                CurrentRank = userItem.myRank,
                PromoteThreshold = evt.PromoteThreshold,
                DemoteThreshold = evt.DemoteThreshold,
                NumParticipants = evt.GetNumParticipants(),
                ParticipantDemoteOffset = evt.ParticipantDemoteOffset
            });

            if (userItem != null)
            {
                bool showIcon = true;
                bool promote = true;
                Sprite leagueIcon = null;

                // A next league means promotion and takes precedence over a previous one. A
                // previous league alone means demotion, and neither hides the icons.
                if (change.Next != null)
                {
                    leagueIcon = change.Next.Icon;
                }
                else if (change.Previous != null)
                {
                    leagueIcon = change.Previous.Icon;
                    promote = false;
                }
                else
                {
                    showIcon = false;
                }

                // The same showIcon goes to all three calls, so a hidden result turns off the
                // container, both markers and the image.
                userItem.leagueIcons.gameObject.SetActive(showIcon);
                userItem.leagueIcons.SetActivePromoteDemote(promote, showIcon);
                userItem.leagueIcons.InjectLeagueIcon(leagueIcon, showIcon);
            }
        }

        public void SetIndentity(Guid useridentity)
        {
            currentIdentity = useridentity;
        }

        public void SetAvatar(Sprite sprite, Guid? userIdentity = null)
        {
            if (sprite == null)
            {
                return;
            }

            // When an identity is given, a sprite meant for a different user is dropped; without
            // one, the sprite is always applied.
            if (userIdentity != null)
            {
                if (currentIdentity != userIdentity)
                {
                    return;
                }
            }

            // The fitter keeps the sprite's proportions: a 128 by 64 sprite gives a ratio of 2.
            var aspectRatio = sprite.rect.width / sprite.rect.height;
            you.SetAvatar(sprite, aspectRatio);
            notYou.SetAvatar(sprite, aspectRatio);
        }

        public void SetUserName(string name)
        {
            // The player's variant always shows the localized current-user term instead of the
            // given name.
            you.SetUserName(LocalizationManager.GetTermTranslation("RT_CurrentUserName"));
            notYou.SetUserName(name);
        }

        public void SetScore(int score)
        {
            you.SetScore(score);
            notYou.SetScore(score);
        }

        public void SetRank(int rank)
        {
            you.SetRank(rank);
            notYou.SetRank(rank);
        }

        public void SetIsYou(bool isYou)
        {
            // After this exactly one variant is visible, replacing the both-on state left by
            // SetSeparatorType.
            you.gameObject.SetActive(isYou);
            notYou.gameObject.SetActive(!isYou);
        }

        public void SetReward(List<RewardPack> rewards, int rank)
        {
            // Both variants pass TournamentType on to their reward icons for the preview dialog,
            // so it needs to be set before this call.
            you.SetReward(rewards, rank, TournamentType);
            notYou.SetReward(rewards, rank, TournamentType);
        }
    }
}
