/*
 * Callbacks for requests for additional boosts, with a separate one for the intro.
 */
using UnityEngine;

public interface IBoostAdditionBehaviour
{
    void OnRequestAdditionalBoosts();
    void OnRequestAdditionalBoostsIntro();
}
