/*
 * Stacks map avatars under one transform and switches between a collapsed view and an expanded
 * view on click. Refresh runs as a coroutine. It hides the expand box and waits a frame. It then
 * lays the children out by collapsedMargin, shows the first three and points only the top one at
 * its level button. After another frame it sets the sorting orders. Expand spreads the
 * PlayerAvatar children by expandedMargin, shows up to five and raises their sorting. The
 * component disables itself when collapsed and re-enables after the frame ends when expanded, so
 * Update's collapse-on-click check runs only while expanded.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

public class MapAvatarStack : MonoBehaviour
{
    public enum State
    {
        Collapsed = 0,
        Expanded = 1
    }

    public Transform avatars;
    public Transform expandBox;
    public float collapsedMargin;
    public float expandedMargin;

    public bool Refreshing
    {
        get { return refreshing; }
    }

    private void OnEnable()
    {
        expandBox.gameObject.SetActive(false);
    }

    public void SetState(State s)
    {
        state = s;

        if (state == State.Expanded)
        {
            // Ugh, hate doing this, but otherwise it catches the click
            // from the collapse that occurred before on this object!
            // The event system isn't familiar with enabling the script part-way through a frame.
            StartCoroutine(EnableAfterFrame());
        }
        else
        {
            this.enabled = false;
        }
    }

    private IEnumerator EnableAfterFrame()
    {
        yield return new WaitForEndOfFrame();
        enabled = true;
    }

    public void SetAvatarMovement(MapAvatarMovement m)
    {
        mapAvatarMovement = m;
    }

    /// <summary>
    /// The player's avatar goes first so that Refresh gives it index 0: the lowest offset and the
    /// only pointer direction.
    /// </summary>
    public void AddAvatar(MapAvatar avatar, bool playerAvatar)
    {
        avatar.transform.localPosition = Vector3.zero;
        avatar.transform.SetParent(avatars, false);
        if (playerAvatar)
        {
            avatar.transform.SetAsFirstSibling();
        }
        else
        {
            avatar.transform.SetAsLastSibling();
        }
    }

    public IEnumerator Refresh()
    {
        // Exposed through Refreshing so callers can wait until the layout and sort orders are
        // settled.
        refreshing = true;

        expandBox.gameObject.SetActive(false);
        yield return null;

        for (int i = 0; i < avatars.childCount; i++)
        {
            var avatar = avatars.GetChild(i).GetComponent<MapAvatar>();
            // Example: with collapsedMargin 0.2, the third child (i = 2) sits at y 0.4.
            avatar.transform.localPosition = new Vector3(0, i * collapsedMargin, 0);

            var levelButton = Map.main.GetLevelButton(avatar.level);
            avatar.SetPointerDirection(i == 0 ? levelButton.AvatarDirection : MapAvatarPointerDirection.None);

            // With more than three children, the extras are hidden and the expand box is shown
            // below.
            avatar.gameObject.SetActive(i < 3);
        }

        expandBox.gameObject.SetActive(avatars.childCount > 3);
        SetState(State.Collapsed);
        yield return null;

        RefreshSortOrder(false);

        refreshing = false;
    }

    private void RefreshSortOrder(bool isExpanded)
    {
        int stackOrder = 0;
        // Walks the children from last to first, so the first child gets the highest stackOrder
        // and draws on top. Example: with three children, child 2 uses orders 0 and up, and child
        // 0 uses 20 and up. The orders stay separate only while each avatar has fewer than 10
        // sprite renderers.
        for (int i = avatars.childCount - 1; i >= 0; i--)
        {
            var avatar = avatars.GetChild(i).gameObject;
            var renderers = avatar.GetComponentsInChildren<SpriteRenderer>();
            for (int j = 0; j < renderers.Length; j++)
            {
                var r = renderers[j];
                // The +1000 lifts an expanded stack above any collapsed stack of fewer than 100
                // avatars.
                r.sortingOrder = j + stackOrder * 10 + (isExpanded ? 1000 : 0);
            }
            stackOrder++;
        }
    }

    public void OnMouseDown()
    {
        switch (state)
        {
            case State.Collapsed:
                Expand();
                break;
            case State.Expanded:
                Collapse();
                break;
        }
    }

    private void Expand()
    {
        // Ignored unless the map is the current state.
        if (!Map.main.IsCurrentState)
        {
            return;
        }

        if (expandBox)
        {
            expandBox.gameObject.SetActive(false);
        }

        for (int i = 0; i < avatars.childCount; i++)
        {
            var child = avatars.GetChild(i);
            if (child != null)
            {
                var playerAvatar = child.GetComponent<PlayerAvatar>();
                if (playerAvatar)
                {
                    playerAvatar.transform.localPosition = new Vector3(0, i * expandedMargin, 0);
                    // Only PlayerAvatar children are moved and shown here. Other MapAvatar
                    // children keep their collapsed position and visibility.
                    playerAvatar.gameObject.SetActive(i < 5);
                }
            }
        }

        SetState(State.Expanded);

        RefreshSortOrder(true);
    }

    private void Collapse()
    {
        StartCoroutine(Refresh());
    }

    private void Update()
    {
        // Update runs only while the component is enabled (expanded), so any left-button press
        // then collapses the stack.
        if (Input.GetMouseButtonDown(0))
        {
            Collapse();
        }
    }

    /// <summary>
    /// Defaults to Collapsed (0).
    /// </summary>
    State state;
    bool refreshing;
    MapAvatarMovement mapAvatarMovement;
}
