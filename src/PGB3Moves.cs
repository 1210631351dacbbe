/*
 * Pre-game boost that adds three moves. The effect prefab plays its animation, then flies to the
 * moves counter while shrinking. After that the moves are added and the counter effect plays.
 * FlyPlusMoves is static so it can be reused with any amount, and the booster object destroys
 * itself when the routine ends.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PGB3Moves : MonoBehaviour, IPreGameBoostLogic
{
    public GameObject prefabEffect;

    public IEnumerator BoosterRountine()
    {
        yield return StartCoroutine(FlyPlusMoves(Instantiate(prefabEffect), 3));

        Destroy(gameObject);   
    }

    public static IEnumerator FlyPlusMoves(GameObject effectInstance, int movesAmount, bool refreshBoosts = true)
    {
        Animator effectAnimator = effectInstance.GetComponent<Animator>();

        AudioAssistant.Shot("3Moves");

        yield return null;

        while (effectAnimator.isPlaying())
        {
            yield return null;
        }

        //Animate from prefab position to move count position.
        float duration = 0.2f;
        float t = 0;

        Vector3 startPos = effectInstance.transform.position;
        Vector3 targetPos = MovesArea.main.GetMovesCountTextPosition();

        Vector3 startScale = effectInstance.transform.localScale;
        Vector3 targetScale = new Vector3(0.28f, 0.28f, 1f);

        while (t < duration)
        {
            t += Time.deltaTime;

            // Position eases with SmoothStep while scale changes linearly. Lerp clamps t /
            // duration above 1, so an overshooting last frame lands exactly on the target.
            effectInstance.transform.position = Vector3.Lerp(startPos, targetPos, Mathf.SmoothStep(0, 1f, t / duration));
            effectInstance.transform.localScale = Vector3.Lerp(startScale, targetScale, t / duration);
            yield return null;
        }

        Destroy(effectInstance);

        // Moves are added only after the effect has reached the counter and been destroyed.
        SessionAssistant.main.movesCount += movesAmount;

        yield return null;

        MovesArea.main.Play3MovesEffect();

        yield return new WaitForSeconds(2 * 0.13f);

        if (refreshBoosts)
        {
            ItemCounter.RefreshBoosts();
        }

        yield return new WaitForSeconds(0.5f);
    }
}
