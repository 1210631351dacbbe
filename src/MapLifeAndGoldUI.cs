/*
 * Keeps the map's life display in step with unlimited lives. It refreshes on enable and whenever
 * ApiManager announces that unlimited lives started or ended, showing either the life counter or
 * the unlimited sign.
 */
using SharedCore;
using UnityEngine;

public class MapLifeAndGoldUI : MonoBehaviour
{
    public GameObject LifeCounter;
    public GameObject LifeUnlimitedSign;

    public void OnEnable()
    {
        Messenger.AddListener("ApiManager.OnUnlimitedLivesEnded", UpdateLifeCounter);
        Messenger.AddListener("ApiManager.OnUnlimitedLivesSet", UpdateLifeCounter);
        UpdateLifeCounter();
    }

    public void OnDisable()
    {
        Messenger.RemoveListener("ApiManager.OnUnlimitedLivesEnded", UpdateLifeCounter);
        Messenger.RemoveListener("ApiManager.OnUnlimitedLivesSet", UpdateLifeCounter);
    }

    public void UpdateLifeCounter()
    {
        if (!MonoSingleton<ApiManager>.HasInstance())
        {
            // With no ApiManager yet, a coroutine polls once per frame and repeats this update as
            // soon as one exists.
            StartCoroutine(CounterUpdateRoutine());
            return;
        }

        var hasUnlimitedLives = MonoSingleton<ApiManager>.Instance.UnlimitedLivesActive();
        // Exactly one of the two objects is active at a time.
        LifeCounter.SetActive(!hasUnlimitedLives);
        LifeUnlimitedSign.SetActive(hasUnlimitedLives);
        MonoSingleton<ApiManager>.Instance.UpdateLives();
    }

    private System.Collections.IEnumerator CounterUpdateRoutine()
    {
        while (!MonoSingleton<ApiManager>.HasInstance())
        {
            yield return null;
        }
        UpdateLifeCounter();
    }
}
