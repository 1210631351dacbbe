/*
 * Map button for tales. It shows a scroll badge and count based on ApiManager's ScrollBalance,
 * updated on enable and on every OnScrollsAmountChanged message while enabled. It sets a
 * new-content flag from TalesManager state. On click it broadcasts OnGoToTales and loads the
 * current cutscene behind a loading screen.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

[RequireComponent(typeof(FrameGatedButton))]
public class TalesMapButton : MonoBehaviour
{
    public GameObject ScrollBadge;
    public GameObject NewContentFlag;
    public TextMeshProUGUI ScrollsCount;
    
    private bool _showScrollBadge = false;
    /// <summary>
    /// -1 means no count has been shown yet.
    /// </summary>
    private int _scrollsCountCached = -1;
 
    protected void OnEnable()
    {
        UpdateScrolls();
        SharedCore.Messenger.AddListener(TalesManager.Events.OnScrollsAmountChanged, UpdateScrolls);
    }
    
    protected void OnDisable()
    {
        SharedCore.Messenger.RemoveListener(TalesManager.Events.OnScrollsAmountChanged, UpdateScrolls);
    }
    
    public void UpdateScrolls()
    {
        // Skips the update while either service is missing, leaving the badge and count unchanged.
        if (!MonoService<TalesManager>.Instance || !MonoSingleton<ApiManager>.Instance)
			return;


        var scrollBalance = MonoSingleton<ApiManager>.Instance.ScrollBalance;

        // The badge always follows the balance, but the cached count changes only when
        // TalesManager allows it. If the cache is 3, the balance is 5 and updates are blocked, the
        // badge shows and the text stays "3". Later calls keep comparing against 3 until updates
        // are allowed. On a first call that is blocked, the text shows 0.
        if (_scrollsCountCached != scrollBalance)
        {
            _showScrollBadge = scrollBalance > 0;

            ScrollBadge.SetActive(_showScrollBadge);

            if (MonoService<TalesManager>.Instance.CanUpdateScrollsCounter)
            {
                _scrollsCountCached = scrollBalance;
            }
            else if (_scrollsCountCached == -1)
            {
                _scrollsCountCached = 0;
            }

            ScrollsCount.text = _scrollsCountCached.ToString();
        }
    }

    public void HideFlag()
    {
        NewContentFlag.SetActive(false);
    }

    public void UpdateFlag(bool externalVisability = true)
    {
        // The flag shows only when the caller allows it, the new-tale callout is active and the
        // map tutorial is not.
        var isActive = externalVisability && MonoService<TalesManager>.Instance.IsNewTaleCalloutActive() &&
                       !MonoService<TalesManager>.Instance.IsMapTutorialActive();
        HideFlag();
        NewContentFlag.SetActive(isActive);
    }
    
    public void OnTalesButtonClick()
    {
        if (!MonoService<TalesManager>.Instance)
            return;
        
        SharedCore.Messenger.Broadcast(SessionAssistantEvents.OnGoToTales);
        MonoService<TalesManager>.Instance.LoadCurrentCutsceneWithLoadingScreen();
        
        AudioAssistant.Shot("UIButton");
        
    }
} 
