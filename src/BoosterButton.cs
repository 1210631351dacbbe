using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// An in-game booster button. Tapping it creates the booster's logic (the content named
/// logic_content), which waits for its target; tapping again before the effect starts cancels it.
/// Once the effect starts the logic releases the button (Deactivate(false)) and is removed when
/// its effect has played.
/// </summary>
public class BoosterButton : MonoBehaviour
{
    public static IBoosterLogic boosterActiveLogic;
    public static string boosterSelectedId;

    public string boosterItemId;
    public string logic_content;

    IBoosterLogic activeBoost;

    void Awake()
    {
        var button = GetComponent<Button>();
        if (button)
        {
            button.onClick.AddListener(Activate);
        }
    }

    public void Activate()
    {
        if (activeBoost)
        {
            if (!activeBoost.isEffectPlaying && !activeBoost.isStartingEffectPlaying)
            {
                Deactivate(true);
            }
            return;
        }
        if (boosterActiveLogic && (boosterActiveLogic.isEffectPlaying || boosterActiveLogic.isStartingEffectPlaying))
        {
            return;
        }
        if (Boost.GoodIdIsBoost(boosterItemId) && Boost.GetQuantity(Boost.GetType(boosterItemId)) <= 0)
        {
            return;
        }

        var logic = ContentAssistant.main.GetItem(logic_content).GetComponent<IBoosterLogic>();
        activeBoost = logic;
        boosterActiveLogic = logic;
        boosterSelectedId = boosterItemId;
        logic.Activate(this);
    }

    /// <summary>
    /// Releases the button. With destroyLogic the booster is cancelled at once; otherwise its
    /// running effect finishes first.
    /// </summary>
    public void Deactivate(bool destroyLogic)
    {
        var logic = activeBoost;
        activeBoost = null;
        if (boosterSelectedId == boosterItemId)
        {
            boosterSelectedId = null;
        }
        if (!logic)
        {
            return;
        }
        logic.Deactivate();
        if (destroyLogic)
        {
            Remove(logic);
        }
        else
        {
            StartCoroutine(RemoveAfterEffect(logic));
        }
    }

    IEnumerator RemoveAfterEffect(IBoosterLogic logic)
    {
        yield return null;
        while (logic && (logic.isEffectPlaying || logic.isStartingEffectPlaying))
        {
            yield return null;
        }
        Remove(logic);
    }

    static void Remove(IBoosterLogic logic)
    {
        if (boosterActiveLogic == logic)
        {
            boosterActiveLogic = null;
        }
        if (logic)
        {
            Destroy(logic.gameObject);
        }
    }

    /// <summary>
    /// Reports the boost spent on the level.
    /// </summary>
    public void OnBoostActivated(int level, string itemId)
    {
        if (Boost.GoodIdIsBoost(itemId) && MonoService<AnalyticsAssistant>.HasInstance())
        {
            MonoService<AnalyticsAssistant>.Instance.RegisterEventMonitor<BoostEventMonitor>(BoostEventMonitor.BoostEventArgs.Create(Boost.GetType(itemId)));
        }
    }
}
