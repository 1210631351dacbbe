/*
 * Declares a contract that picks challenges from a list of timed candidates, bounded by maxAmount,
 * returning strings.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ChallengeSystem
{
    public interface ITimedChallengeSelector
    {
        List<string> SelectChallenges(List<TimedChallenge> potentialChallenges, int maxAmount);
    }
}
