/*
 * Turns on the banner for rank 1, 2 or 3; any other rank hides all three.
 */
using UnityEngine;

public class RoyalTournamentUserRewardBunner : MonoBehaviour
{
    [SerializeField]
    private GameObject first;

    [SerializeField]
    private GameObject second;

    [SerializeField]
    private GameObject third;

    public void SetBunner(int rank)
    {
        first.SetActive(rank == 1);
        second.SetActive(rank == 2);
        third.SetActive(rank == 3);
    }
}
