/*
 * Shows one icon per golden charm type, hidden or lit according to the charms the event reports as
 * collected. UpdateIcons runs on enable and whenever the dialog redraws. An icon moving from
 * NotCollected to collected plays its appearing animation after a delay; other collected icons
 * simply switch on. While enabled it also listens for the all-charms message and plays a feedback
 * animation on every icon, with a sound.
 */
using SharedCore;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TreasureHuntIconsCollection : MonoBehaviour
{
    public List<Icon> GoldenCharmIcons;

    private TreasureHuntEvent _activeEvent;

    [Header("Timing")]
    [Space]
    public float transiteToIdleAfterSeconds = 1f;
    public float DelayBeforePlayGoldCharmCollectAnimation = 0.5f;
    [System.Serializable]
    public class Icon
    {
        public RewardType IconType;
        public IconState State;

        public GameObject HidenGameObject;
        public GameObject ActiveGameObject;
    }

    public enum IconState
    {
        None = 0,
        Collected = 1,
        NotCollected = 2,
    }
    
    public void OnEnable()
    {
        Messenger.AddListener(TreasureHuntEvent.Events.OnAllCharmsCollected, OnAllCharmsCollected);
        
        UpdateIcons();
    }
    
    public void OnDisable()
    {
        Messenger.RemoveListener(TreasureHuntEvent.Events.OnAllCharmsCollected, OnAllCharmsCollected);
    }

    public void Init(TreasureHuntEvent activeEvent)
    {
        _activeEvent = activeEvent;
    }
    
    public void UpdateIcons()
    {
        // Coroutines can't start on an inactive object, so updates wait until the object is
        // active; OnEnable calls this again at that point.
        if(!gameObject.activeInHierarchy)
        {
            return;
        }
        
        if(_activeEvent == null)
        {
            return;
        }
        
        // A set makes each per-icon lookup cheap, and duplicate entries in the collected list
        // collapse.
        var collectedCharms = new HashSet<RewardType>(_activeEvent.GetCollectedCharms());

        for (int i = 0; i < GoldenCharmIcons.Count; i++)
        {
            Icon iconCharm = GoldenCharmIcons[i];
            if (!collectedCharms.Contains(GoldenCharmIcons[i].IconType))
            {
                iconCharm.State = IconState.NotCollected;
                iconCharm.ActiveGameObject.SetActive(false);
                iconCharm.HidenGameObject.SetActive(true);
            }
            else if (iconCharm.State == IconState.NotCollected)
            {
                StartCoroutine(TransitionToCollected(iconCharm, DelayBeforePlayGoldCharmCollectAnimation, "GoldenCharmAppearing"));
            }
            else
            { 
                StartCoroutine(TransitionToCollected(iconCharm, 0, "GoldenCharmOn"));
            }
        }
    }
    
    public void HideAllCharms()
    {
        for (int i = 0; i < GoldenCharmIcons.Count; i++)
        {
            Icon iconCharm = GoldenCharmIcons[i];
            iconCharm.HidenGameObject.SetActive(true);
        }
    }

    public void OnAllCharmsCollected()
    {
        for (int i = 0; i < GoldenCharmIcons.Count; i++)
        {
            Icon iconCharm = GoldenCharmIcons[i];
            iconCharm.ActiveGameObject.GetComponent<Animation>().Play("GoldenCharmAllCollectedFeedback");
            iconCharm.ActiveGameObject.SetActive(true);
        }
        
        AudioAssistant.main.ShotDelay("treasure_hunt_all_godlen_charms", 0.05f, 1f, 5);
    }
    
    /// <summary>
    /// Marks the icon Collected after the delay, switches its object on, waits a frame before
    /// playing the clip, and plays the dot sound only for the appearing clip.
    /// </summary>
    IEnumerator TransitionToCollected(Icon iconCharm, float delayDuration, string animationName)
    {
        yield return new WaitForSeconds(delayDuration);
        iconCharm.State = IconState.Collected;
        iconCharm.ActiveGameObject.SetActive(true);

        yield return null;

        iconCharm.ActiveGameObject.GetComponent<Animation>().Play(animationName);

        yield return null;

        if (animationName == "GoldenCharmAppearing")
        {
            AudioAssistant.main.ShotDelay("MapLevelDotActivate", 0f, 1f, 30);
        }
    }
    
    IEnumerator TransiteToIdle()
    {
        yield return new WaitForSeconds(transiteToIdleAfterSeconds);
    }
}
