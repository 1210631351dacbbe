/*
 * Registers this GameObject as the map's tournament button on Start, when the map exists.
 */
using UnityEngine;

public class RTmapButton : MonoBehaviour
{

    void Start()
    {
        if (MapUI.main != null)
        {
            MapUI.main.RoyalTournamentButton = gameObject;
        }
    }
}
