/*
 * Runs the tales hub, a scrollable set of shelves whose TalesHubBook children are filled from
 * TalesManager data. Awake collects the existing books. OnEnable resets the scroll to the top,
 * adds shelves as needed, initializes books, and keeps input blocked until timed waits and any
 * auto-scroll end. Scroll positions map a shelf index onto the ScrollRect's vertical position,
 * where 1 is the top, taking two books per shelf. SetInteractable keeps input off while
 * autoScrolling is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SharedCore;
using SharedCore.Environment.Display;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class TalesHubScreen : DialogPanelTweenAnimation
{
    public GameObject ShelfTemplate;
    public List<GameObject> Shelves;

    public Transform ShelvesFooter;
    public ScrollRect scrollArea;
    public AnimationCurve scrollCurve;
    private List<TalesHubBook> books;
    private bool autoScrolling;

    public static bool OnHubNow = false;

    protected override void OnDisable()
    {
        // Clears the hub flags set in OnEnable and removes the tales sound group.
        OnHubNow = false;
        AudioAssistant.main.SubtractAudioSFXgroup(AudioAssistant.AudioGroup.tales);
        base.OnDisable();
        TalesManager.IsNeedToAnimateHubReturn = false;
        TalesManager.IsInTalesHub = false;
        SetInteractable(false);
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        TalesManager.IsInTalesHub = true;
        SetInteractable(false);
        var scr = GetComponentInChildren<ScrollRect>();
        if (scr != null)
        {
            scrollArea = scr;
            scrollArea.verticalNormalizedPosition = 1.0f;
        }

        PopulateBooks();

        StartCoroutine(WaitToEnableInteractibility());
    }

    private IEnumerator<WaitForSeconds> WaitToEnableInteractibility()
    {
        // Waits in order for 0.1 s, the bottom bar animation, TalesManager's unlock-flow delay
        // plus 0.1 s, and then any auto-scroll started meanwhile plus 0.3 s, before input is
        // enabled and the hub is marked as reached.
        yield return new WaitForSeconds(0.1f);
        while (MainMenuBottomBarController.BottomBarAnimating)
        {
            yield return null;
        }

        yield return new WaitForSeconds(MonoService<TalesManager>.Instance.DelayBeforeUnlockBookCompleteFlow + 0.1f);

        var didAuto = false;
        while (autoScrolling)
        {
            didAuto = true;
            yield return null;
        }

        if (didAuto)
        {
            yield return new WaitForSeconds(0.3f); //wait for auto scroll book to calm down
        }


        SetInteractable(true);
        MonoService<TalesManager>.Instance.SetHasReachedTalesHub(true);
    }

    protected override void Awake()
    {
        base.Awake();
        RefreshBooksList();
    }

    public void ScrollFocusToShelf(int shelf, Action OnComplete)
    {
        SetInteractable(false);
        const float duration = 1.0f;
        if (scrollArea == null)
        {
            scrollArea = this.GetComponentInChildren<ScrollRect>();
        }

        // The animation always starts from the top, not from the current position.
        const float from = 1.0f;
        // Example: 8 books give a maxShelf of 3, so shelf 1 maps to 1/3, is clamped, and is then
        // inverted to about 0.67 because 1 is the top.
        var maxShelf = books.Count / 2 - 1;
        var to = shelf / (float)(maxShelf);
        to = Mathf.Clamp01(to);
        to = 1.0f - to;

        // StartCoroutine runs ScrollTo up to its first yield, which sets autoScrolling, so the
        // following SetInteractable(true) is forced to false until the scroll ends.
        StartCoroutine(ScrollTo(duration, from, to, OnComplete));
        SetInteractable(true);
    }

    IEnumerator<WaitForSeconds> ScrollTo(float duration, float from, float to, Action OnComplete)
    {
        SetInteractable(false);
        autoScrolling = true;
        if (scrollArea == null)
        {
            scrollArea = this.GetComponentInChildren<ScrollRect>();
        }

        float time = 0.0f;
        while (time < duration)
        {
            var lerp = time / duration;
            // Without a curve, the motion is linear in time.
            if (scrollCurve != null)
            {
                lerp = scrollCurve.Evaluate(lerp);
            }

            scrollArea.verticalNormalizedPosition = from + (to - from) * lerp;
            time += Time.deltaTime;
            yield return null;
        }

        // OnComplete runs before autoScrolling is cleared, so a SetInteractable call made from it
        // still leaves input off.
        if (OnComplete != null)
        {
            OnComplete();
        }

        autoScrolling = false;
        SetInteractable(true);
    }

    /// <summary>
    /// Jumps to the shelf at once, using the same mapping as ScrollFocusToShelf.
    /// </summary>
    public void ScrollTo(int shelf)
    {
        if (scrollArea == null)
        {
            scrollArea = GetComponentInChildren<ScrollRect>();
        }


        var maxShelf = books.Count / 2 - 1;
        float to = shelf / (float)(maxShelf);
        to = Mathf.Clamp01(to);

        to = 1.0f - to;

        scrollArea.verticalNormalizedPosition = to;
    }

    void SetInteractable(bool inter)
    {
        // Auto-scroll always wins, so callers cannot enable input in the middle of a scroll.
        if (autoScrolling)
        {
            inter = false;
        }

        var group = GetComponent<CanvasGroup>();
        group.interactable = inter;
        group.blocksRaycasts = inter;
    }

    void PopulateBooks()
    {
        var talesIds = MonoService<TalesManager>.Instance.TalesDataIdList;
        foreach (var id in talesIds)
        {
            var data = MonoService<TalesManager>.Instance.GetTaleCommonData(id);
            // Tales without a hub sprite, or with a negative HubPosition, get no book.
            if (data.HubBookSprite != null && data.HubPosition > -1)
            {
                // A position past the known books adds one shelf from the template, for example
                // turning a name X_template into X3 when three shelves exist. It then keeps the
                // footer last and rebuilds the books list.
                if (data.HubPosition >= books.Count)
                {
                    var newShelf = MonoBehaviour.Instantiate(ShelfTemplate);
                    newShelf.name = ShelfTemplate.name.Replace("_template", (Shelves.Count).ToString());
                    newShelf.transform.SetParent(ShelfTemplate.transform.parent);
                    newShelf.transform.localScale = Vector3.one;
                    newShelf.SetActive(true);
                    Shelves.Add(newShelf);
                    ShelvesFooter.SetAsLastSibling();
                    RefreshBooksList();
                }

                var book = books[data.HubPosition];
                if (book)
                {
                    book.InitBook(id, data.HubBookSprite, data.GoldBookMaterial, data.HubPosition, this);
                }
                else
                {
                    Debug.LogError(" book is null");
                }
            }
        }
    }

    private void RefreshBooksList()
    {
        // Flattens the books across shelves in shelf order, and HubPosition indexes this list.
        books = Shelves.SelectMany(s => s.transform.GetComponentsInChildren<TalesHubBook>()).ToList();
    }
}
