/*
 * Each time the object is enabled, fills each reward circle with the SEM prize for its tier, using
 * the three-star table when the type is SE3Star.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

[System.Obsolete("Not suppoted")]
public class SeasonalEventStatusDialog : MonoBehaviour
{
    public PrizeBox.Type type;
    public List<PrizeBoxRewardCircle> rewardCircles;
        
    void OnEnable()
    {
        for (int i = 0; i < rewardCircles.Count; i++)
        {
            // The list index is zero-based and the prize tier is one-based, so circle 0 shows tier
            // 1.
            rewardCircles[i].SetPrize(SEM.Instance.GetPrize(type == PrizeBox.Type.SE3Star, i + 1));
        }
    }
}
