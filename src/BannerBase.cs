/*
 * Base behaviour for banner objects: it finds an Animator on the same object when none is
 * assigned, fires intro and outro triggers by their configurable names, and stores callbacks that
 * run when InvokeOnShowCallbacks is called.
 */
using System;
using UnityEngine;

public abstract class BannerBase : MonoBehaviour
{
    [SerializeField]
    protected Animator _animator;
    protected GameObject _bannerGO;
    protected Action _onShow;

    public int SortValue;
    public int SortGroup;
    public string IntroAnimationTrigger = "dointro";
    public string OutroAnimationTrigger = "dooutro";

    [NonSerialized]
    public string OfferId = "-1"; //stop ships sinking bug: Possibly coming down to a previously saved (unfinished) offer asking for updated content (prize info etc)

    protected virtual void Awake()
    {
        // An Animator assigned in the inspector wins; GetComponent is only the fallback.
        if (!_animator)
        {
            _animator = GetComponent<Animator>();
        }
    }

    protected virtual void Reset()
    {
        // Unity calls Reset in the editor when the component is added or reset, which fills the
        // field early.
        _animator = GetComponent<Animator>();
    }

    public GameObject BannerGameObject
    {
        get
        {
            if (!_bannerGO)
            {
                _bannerGO = gameObject;
            }
            return _bannerGO;
        }
    }

    public void SetIntroAnimationTrigger()
    {
        if (_animator)
        {
            _animator.SetTrigger(IntroAnimationTrigger);
        }
    }

    public void SetOutroAnimationTrigger()
    {
        if (_animator)
        {
            _animator.SetTrigger(OutroAnimationTrigger);
        }
    }

    public void RegisterOnShowCallback(Action onShown)
    {
        // Callbacks are combined, so one registered twice runs twice, and invoking them does not
        // remove any.
        _onShow += onShown;
    }

    public void InvokeOnShowCallbacks()
    {
        if (_onShow != null)
        {
            _onShow();
        }
    }
}
