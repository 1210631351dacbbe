/*
 * Refreshes the Royal Tournament castle on the map at start, on each return to the main map, and
 * each time focus comes back. Every refresh starts a global coroutine that hides the background
 * and waits until LimitedTimeEventAssistant exists and has parsed its events. It then shows the
 * scroll meter only when the tales feature is active, and lets the castle update its visibility.
 */
using System.Collections;
using JetBrains.Annotations;
using SyleRex.TG.Tools;
using SharedCore;
using Sirenix.OdinInspector;
using UnityEngine;

public class RoyalTournamentCastleDisplay : MonoBehaviour
{
    [SerializeField]
    private SpriteRenderer backgroung;

    [SerializeField]
    private GameObject ScrollMeter;

    [SerializeField]
    [Required("Please assign Castle gameobject with EventDependentUI component")]
    private EventDependUI RoyalTournamentCastle;


    /// <summary>
    /// Reset runs when the component is added or reset in the editor, and it fills in the castle
    /// from a child when the field is unassigned.
    /// </summary>
    private void Reset()
    {
        if (RoyalTournamentCastle == null)
        {
            RoyalTournamentCastle = GetComponentInChildren<EventDependUI>();
        }
    }


    private void Awake()
    {
        Messenger.AddListener(SessionAssistantEvents.OnGoToMainMap, ReactToReturnToMap);
        ReactToReturnToMap();
    }

    private void OnApplicationFocus(bool hasFocus)
    {
        if (hasFocus)
        {
            ReactToReturnToMap();
        }
    }

    private IEnumerator WaitForDependenciesAndInit()
    {
        backgroung.enabled = false;
        while (!MonoService<LimitedTimeEventAssistant>.HasInstance() || !LimitedTimeEventAssistant.IsEventsParsed)
        {
            yield return null;
        }

        ScrollMeter.SetActive(MonoService<TalesManager>.Instance.IsTalesFeatureActive());

        if (RoyalTournamentCastle)
        {
            RoyalTournamentCastle.UpdateUIVisibility();
        }
    }

    private void OnDisable()
    {
        backgroung.enabled = true;
    }

    private void ReactToReturnToMap()
    {
        GlobalCoroutiner.StartGlobalCoroutine(WaitForDependenciesAndInit());
    }
}
