/*
 * Reference-counts requests for a blocking overlay, driven by the ShowOIPCommand and
 * HideOIPCommand messages. The first show activates and fades in the overlay and disables all
 * input. The last matching hide fades it out over half a second, then deactivates it and restores
 * input. Example: two shows and one hide keep the overlay up, and a second hide removes it.
 */
using System.Collections;
using SharedCore;
using UnityEngine;

public class OIPController : MonoBehaviour
{
    private GameObject _gameSuccessBanner;
    public GameObject oip;
    private Animator _oipAnimator;
    private int _activeOIPCount;
    private UnityEngine.Coroutine _activeOIPCoroutine;
    private readonly WaitForSeconds _waitForHalfOfTheSecods = new WaitForSeconds(0.5f);
    private readonly WaitForSeconds _waitForSuccessBanner = new WaitForSeconds(4.77f);

    private void Awake()
    {
        _oipAnimator = oip.GetComponent<Animator>();
        Messenger.AddListener("ShowOIPCommand", ShowOIP);
        Messenger.AddListener("HideOIPCommand", RemoveOIP);
    }

    #region Public
    public bool IsOIPActive()
    {
        return _activeOIPCount > 0;
    }
    #endregion

    #region Private
    private void ShowOIP()
    {
        if (_activeOIPCount == 0)
        {
            // A fade-out that is still running would deactivate the overlay after this show, so it
            // is cancelled.
            if (_activeOIPCoroutine != null)
            {
                StopCoroutine(_activeOIPCoroutine);
                _activeOIPCoroutine = null;
            }

            oip.SetActive(true);
            _oipAnimator.ResetTrigger("FadeOut");
            _oipAnimator.SetTrigger("FadeIn");

            ControlAssistant.main.EnableAllInput(false);
        }

        _activeOIPCount++;
    }

    private void RemoveOIP()
    {
        // Unmatched hides are ignored so the count never goes below zero.
        if (_activeOIPCount == 0)
        {
            Debug.Log("UIAssistant::RemoveOIP - Error: There is no active oip");
            return;
        }

        _activeOIPCount--;
        if (_activeOIPCount == 0)
        {
            _activeOIPCoroutine = StartCoroutine(RemoveOIPRoutine());
        }
    }

    private IEnumerator RemoveOIPRoutine()
    {
        _oipAnimator.ResetTrigger("FadeIn");
        _oipAnimator.SetTrigger("FadeOut");
        yield return _waitForHalfOfTheSecods;
        oip.SetActive(false);

        ControlAssistant.main.EnableAllInput(true);

        _activeOIPCoroutine = null;
    }
    #endregion
}
