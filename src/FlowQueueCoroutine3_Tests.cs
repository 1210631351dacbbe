/*
 * Defines a test coroutine that logs a step, yields a frame twice, waits one second, logs again,
 * then logs once more after three seconds; Start only creates the iterator, and Update does
 * nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FlowQueueCoroutine3_Tests : MonoBehaviour
{
    private IEnumerator _coroutineWithWaits;

    private void Start()
    {
        _coroutineWithWaits = CoroutineWithWaits();
    }

    private void Update()
    {
    }

    private IEnumerator CoroutineWithWaits()
    {
        
        Debug.Log("CoroutineWithWaits 1.");
        yield return null;
        Debug.Log("CoroutineWithWaits 2.");
        yield return null;
        Debug.Log("CoroutineWithWaits 3.");
        yield return new WaitForSeconds(1);
        Debug.Log("CoroutineWithWaits 4. Waited 1 second");
        yield return new WaitForSeconds(3);
        Debug.Log("Finished 2.");
    }
}
