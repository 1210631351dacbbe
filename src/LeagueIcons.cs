/*
 * Shows a league icon and promote or demote markers on a leaderboard row.
 * RoyalTournamentItemGeneral.SetUserLeagueInfo calls SetActivePromoteDemote and then
 * InjectLeagueIcon, passing the same visibility flag to both.
 */
using SharedCore;
using UnityEngine;
using UnityEngine.UI;

public class LeagueIcons : MonoBehaviour
{
    public Image LeagueIconImage;
    public Image LeagueIconPromote, LeagueIconDemote;

    ////////////////////////////////////////////////////////////////////////////
    /// Public methods
    ////////////////////////////////////////////////////////////////////////////

    public void InjectLeagueIcon(Sprite spr, bool activ = true)
    {
        // When activ is false the image is hidden and spr is ignored. A null spr keeps the current
        // sprite but still shows the image.
        if (!activ)
        {
            LeagueIconImage.gameObject.SetActive(false);
            return;
        }
        
        if (LeagueIconImage != null)
        {
            if (spr != null)
            {
                LeagueIconImage.sprite = spr;
            }

            LeagueIconImage.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Only writes a log message; clicking the rank icon has no other effect.
    /// </summary>
    public void OnRankIconClicked()
    {
        Log.Message($"LeagueIcons OnRankIconClicked(), disabled by design request CKUP-4281");
    }

    /// <summary>
    /// promote picks which marker shows: true shows the promote marker and hides the demote one,
    /// and false does the reverse. activ false hides both.
    /// </summary>
    public void SetActivePromoteDemote(bool promote, bool activ = true)
    {
        if (!activ)
        {
            LeagueIconPromote.gameObject.SetActive(false);
            LeagueIconDemote.gameObject.SetActive(false);
            return;
        }

        if (LeagueIconPromote)
        {
            LeagueIconPromote.gameObject.SetActive(promote);
        }

        if (LeagueIconDemote)
        {
            LeagueIconDemote.gameObject.SetActive(!promote);
        }
    }
}
