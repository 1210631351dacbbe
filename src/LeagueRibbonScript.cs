/*
 * Shows the league for the tournament popup's cached league id as a localized name and icon,
 * refreshing on Start and on every enable; the ribbon stays as it was when the assistant is
 * missing or the id matches no league.
 */
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LeagueRibbonScript : MonoBehaviour {

    public TextMeshProUGUI leagueText;
    public Image leagueIcon;

    // Use this for initialization
    void Start () {
        UpdateStatus();
    }

    void OnEnable() {
        UpdateStatus();
    }

    public void UpdateStatus() {
        if (LeaguesAssistant.HasInstance()) {
            var cachedLeagueInfo = LeaguesAssistant.Instance.GetLeagueInfo(TournamentPopup<TournamentBaseEvent>.CachedLeagueId);
            if (cachedLeagueInfo != null) {
                string locKey_Badge = string.Empty;
                // Falls back to the raw key when no translation exists.
                if (!LocalizationManager.TryGetTermTranslation(cachedLeagueInfo.NameLocalizationKey, out locKey_Badge)) {
                    locKey_Badge = cachedLeagueInfo.NameLocalizationKey;
                };

                leagueText.text = locKey_Badge;
                leagueIcon.sprite = cachedLeagueInfo.Icon;
                leagueText.SetAllDirty();
            }
        }
    }

}
