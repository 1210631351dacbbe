/*
 * Asset listing leagues, each with a numeric Id, an icon sprite and a name localization key.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LeagueData : ScriptableObject {

    [Serializable]
    public class LeagueInfo {
        public int Id;
        public Sprite Icon;
        public string NameLocalizationKey;
    }

    public List<LeagueInfo> LeagueInfoCollection = new List<LeagueInfo>();

}
