/*
 * Asks the SuperStorm instance to zap this transform, either once right away or through a
 * coroutine. The coroutine handles a starting delay and several spaced zaps, then switches the
 * object off. Nothing happens while no storm instance exists.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class ZapMeLightning : MonoBehaviour
{
    public float delayToFirst = 0.0f;

    public bool zapMeOnObjectEnable = true;

    public int numZaps = 1;
    public float separationTime = 0.15f;

    private void OnEnable()
    {
        // Enabling the object starts a zap. Since the coroutine path ends by disabling the object,
        // enabling it again zaps again.
        if(zapMeOnObjectEnable)
            DoZapNow();
    }

    public int nodeIndex = -1;

    public void DoZapNow()
    {
        
        
        if (SuperStorm.Instance != null)
        {

            // A single zap with no delay skips the coroutine, and only in this case does the
            // object stay active afterwards.
            if (numZaps == 1 && delayToFirst <=0.0f)
                SuperStorm.Instance.ZapTargetObject(transform, nodeIndex, false);
            else
            {
                StartCoroutine(DoZaps());
            }


        }

    }


    IEnumerator DoZaps()
    {
        int numLeft = numZaps;

        if (delayToFirst > 0.0f)
            yield return new WaitForSeconds(delayToFirst);


        while (numLeft > 0)
        {
           
                SuperStorm.Instance.ZapTargetObject(transform, nodeIndex, false);

            // Example with numZaps 3, delay 0.2 and separation 0.15: zaps fire at 0.2, 0.35 and
            // 0.5 seconds, and the object is switched off at about 0.65.
            if (separationTime > 0.0f)
                yield return new WaitForSeconds(separationTime);
            else
            {
                // With no separation, it still waits one frame between zaps.
                yield return null;
            }

            numLeft--;
        }

        gameObject.SetActive(false);

    }
}
