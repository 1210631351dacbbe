/*
 * Adds the localization key used as the scroll offer's name.
 */
using UnityEngine;
using SyleRex.TG;

public class TalesOfferDisplayClientData : LevelPassOfferDisplayClientData
{
    public string ScrollRewardLocKey;
}
