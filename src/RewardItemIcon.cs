/*
 * A serializable pairing of a reward type with its icon object and a flag for a custom amount
 * label.
 */
using System;
using UnityEngine;

[Serializable]
public struct RewardItemIcon
{
    public RewardType Type;
    public GameObject RewardIcon;
    public bool UseCustomAmountLabel;
}
