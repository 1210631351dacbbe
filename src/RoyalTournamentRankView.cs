/*
 * Shows a leaderboard rank as one of three place badges for ranks 1 to 3, or as a number for
 * higher ranks.
 */
using TMPro;
using UnityEngine;

public class RoyalTournamentRankView : MonoBehaviour
{
    [SerializeField]
    private GameObject firstPlace;

    [SerializeField]
    private GameObject secondPlace;

    [SerializeField]
    private GameObject thirdPlace;

    [SerializeField]
    private TextMeshProUGUI text;

    private void Awake()
    {
        // The text GameObject is turned on once here; SetRank afterwards toggles only the text
        // component.
        text.gameObject.SetActive(true);
    }

    public void SetRank(int rank)
    {
        firstPlace.SetActive(rank == 1);
        secondPlace.SetActive(rank == 2);
        thirdPlace.SetActive(rank == 3);
        // Rank 7 shows "7" with no badge, while rank 0 or below shows neither a badge nor a
        // number.
        if (rank > 3)
        {
            text.enabled = true;
            text.text = rank.ToString();
        }
        else
        {
            text.enabled = false;
        }
    }
}
