/*
 * Picks up to maxAmount distinct ids at random from enabled challenges that can be activated. It
 * samples without replacement, removing each pick from a filtered copy, so the caller's list is
 * left untouched.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ChallengeSystem
{
    public class TimedChallengeSelectorRngCd : ITimedChallengeSelector
    {
        public List<string> SelectChallenges(List<TimedChallenge> potentialChallenges, int maxAmount)
        {
            var challengeIdsToReturn = new List<string>();

            if (maxAmount == 0)
                return challengeIdsToReturn;
            
            var potentialChallengesCopy = potentialChallenges.Where(x => x.Enabled && x.CanBeActivated).ToList();
            if (potentialChallengesCopy.Empty())
                return challengeIdsToReturn;

            // Example: 5 candidates and maxAmount 2 select 2 ids; a negative maxAmount makes this
            // negative and the loop never runs.
            var amountToSelect = Mathf.Min(maxAmount, potentialChallengesCopy.Count);

            for (int i = 0; i < amountToSelect; i++)
            {
                var randomIndex = UnityEngine.Random.Range(0, potentialChallengesCopy.Count);
                challengeIdsToReturn.Add(potentialChallengesCopy[randomIndex].Id);
                potentialChallengesCopy.RemoveAt(randomIndex);
            }

            return challengeIdsToReturn;
        }
    }
}
