/*
 * Shows the remaining move count and drives its warning animations, using either legacy Animation
 * clips when useController is false or an Animator otherwise. Awake publishes the instance as the
 * static main and finds its components, and OnEnable resets state and calls Refresh(true). Refresh
 * reads SessionAssistant.main.movesCount, picks a warning or default clip, and writes the label.
 * Clips are stopped or chained after the clip's length through PlayDelay or Invoke.
 */
using TMPro;
using UnityEngine;

public class MovesArea : MonoBehaviour
{
    public TextMeshProUGUI movesCount;
    public static MovesArea main = null;
    private Animator animator;
    public Animation anim;
    public bool useController;
    public string animName_default = "MovesCount-Default";
    public string animName_3Moves = "MovesCount-3Moves Count";
    public string animName_pulse = "MovesCount-Warning Flash";
    public string animName_flash = "MovesCount-Warning Pulse";
    private bool defaultState = true;

    private void Awake()
    {
        // main holds whichever instance woke last.
        main = this;
        animator = GetComponent<Animator>();
        if (anim == null)
        {
            anim = GetComponent<Animation>();
        }
    }

    private void OnEnable()
    {
        defaultState = true;
        Refresh(true);
    }

    #region Public Methods

    public Vector3 GetMovesCountTextPosition()
    {
        return movesCount.transform.position;
    }

    public void Play3MovesEffect()
    {
        if (!useController)
        {
            anim.Play(animName_3Moves);
            float t = anim.GetClip(animName_3Moves).length;
            // PlayDefault runs by name once the 3-moves clip has played through.
            Invoke("PlayDefault", t);
        }
        else
        {
            animator.EnableAndPlay("3Moves Count");
        }

    }

    public void StopAnim()
    {
        if (!useController)
        {
            anim.Stop();
        }

    }

    public void Reset()
    {
        if (!useController)
        {
            PlayDefault();
        }
        else
        {
            animator.EnableAndSetTrigger("Reset");
        }
    }

    #endregion Public Methods

    #region Private Methods

    private void PlayDefault()
    {
        anim.Play(animName_default);
        float time = anim.GetClip(animName_default).length;
        // An empty name makes PlayDelay stop the animation after the default clip has played once.
        StartCoroutine(PlayDelay(string.Empty, time));
    }

    public void Refresh(bool refreshWarningAnimation)
    {
        if (refreshWarningAnimation)
        {
            if (!useController)
            {
                // An inactive object cannot start coroutines, so this returns before the label
                // update, and OnEnable refreshes again later.
                if (!gameObject.activeInHierarchy)
                {
                    return;
                }

                // Below 5 moves, the clip named by animName_flash plays, followed by the one in
                // animName_pulse once it ends. Above 5 moves, the default clip plays. At exactly
                // 5, the current animation is left as it is.
                if (SessionAssistant.main.movesCount < 5)
                {
                    anim.Play(animName_flash);
                    float t = anim.GetClip(animName_flash).length;
                    StartCoroutine(PlayDelay(animName_pulse, t));
                }
                else if (SessionAssistant.main.movesCount > 5)
                {
                    PlayDefault();
                }
            }
            else
            {
                animator.EnableAndSetInteger("MovesCount", SessionAssistant.main.movesCount);
                animator.EnableAndSetTrigger("Refresh");
            }
        }

        movesCount.text = SessionAssistant.main.movesCount.ToString();
    }

    #endregion Private Methods

    #region Coroutines

    private System.Collections.IEnumerator PlayDelay(string name, float wait)
    {
        // Counts down scaled frame time instead of waiting with WaitForSeconds.
        while (wait > 0)
        {
            wait -= Time.deltaTime;
            yield return null;
        }

        if (string.IsNullOrEmpty(name))
        {
            anim.Stop();
        }
        else
        {
            anim.Play(name);
        }
    }
    #endregion Coroutines

}
