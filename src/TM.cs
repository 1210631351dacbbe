/*
 * Holds inspector-configured tutorial descriptions, each a level number with a list of prefab
 * steps and their interaction types, and looks them up by level. Once ApiManager reports
 * initialization, Start removes the in-game and pre-game entries whose boost tutorial was already
 * displayed, so later lookups for those levels find nothing.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using UnityEngine;


public class TM : MonoSingleton<TM>
{
    public enum Interaction
    {
        Swap,
        Button,
        SelectBoost,
        UseBoost,
        UIButton,
        TutorialBehaviour
    }

    [Serializable]
    public class Step
    {
        public UnityEngine.GameObject prefab;
        public Interaction interaction;
    }

    [Serializable]
    public class Desc
    {
        public int level;
        public List<Step> steps;
    }

    public List<Desc> inGameTutorials;
    public List<Desc> preGameTutorials;
    public Desc questTutorial;
    public Desc cherryTreeTutorial;
    public Desc cherryTreeTutorialMap;
    public Desc TaleMapTutorial;
    public Desc TaleTasksTutorial;
    public Desc ChallengeCloudTutorial;
    public Desc ClaudeMapTutorial;
    public Desc ClaudeCollectionScreenTutorial;
    public Desc ClaudeLevelUpTutorial;


    private System.Collections.IEnumerator Start()
    {
        while(!ApiManager.IsInit)
            yield return null;

        RemoveDisplayedTutorials();
    }

    public bool IsIGBForLevelLoaded( int level )
    {
        // Lookups use the first entry with a matching level; the Find variants return null when
        // there is none.
        return inGameTutorials.Any( td => td.level == level );
    }

    public bool IsPGBForLevelLoaded( int level )
    {
        return preGameTutorials.Any( td => td.level == level );
    }

    public Desc GetInGameTutorialDesc( int level )
    {
            return inGameTutorials.Find( td => td.level == level );
    }

    public Desc GetPreGameTutorialDesc( int level )
    {
        return preGameTutorials.Find( td => td.level == level );
    }

    /// <summary>
    /// Each boost is mapped to its unlock level, and the first entry with that level is removed. If
    /// none matches, Find gives null and Remove(null) simply returns false.
    /// </summary>
    public void RemoveDisplayedTutorials()
    {
        foreach( var availableIGB in Boost.availableIGBs )
        {
            if( Game3Utility.GetIsBoostTutorialDisplayed( availableIGB ) )
            {
                var level = MonoSingleton<JALDATIX.Config>.Instance.GetBoostUnlockLevel( availableIGB );
                inGameTutorials.Remove( inGameTutorials.Find( td => td.level == level ) );
            }
        }
        foreach( var availablePGB in Boost.availablePGBs )
        {
            if( Game3Utility.GetIsBoostTutorialDisplayed( availablePGB ) )
            {
                var level = MonoSingleton<JALDATIX.Config>.Instance.GetBoostUnlockLevel( availablePGB );
                preGameTutorials.Remove( preGameTutorials.Find( td => td.level == level ) );
            }
        }
    }

    public void RemoveUITutorials()
    {
        Log.Message( "TM.RemoveDisplayedTutorials() not yet implemented...." );
    }
}
