/*
 * Animator state behaviour that fades out all ambient sounds using FadeOutDuration. The fade
 * happens on state entry, after Delay seconds from entry, or on exit when DoOnExit is set. If the
 * state ends before a delayed fade runs, that fade is carried out on exit.
 */
using Sirenix.OdinInspector;
using UnityEngine;

public class FadeOutAmbientSoundsSmb : StateMachineBehaviour
{
    public bool DoOnExit;
    private bool _delayed;
    public float Delay = -1f;
    private float _stateEnterTimestamp = -1f;
    public float FadeOutDuration = 1f;
    // OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (!DoOnExit)
        {
            // A zero or negative Delay fades immediately. A positive Delay is checked on each
            // OnStateUpdate against the entry timestamp.
            if (Delay <= 0f)
            {
                MonoService<AudioAssistant>.Instance.FadeOutAllAmbientSounds(FadeOutDuration);
            }
            else
            {
                _stateEnterTimestamp = Time.time;
                _delayed = true;
            }
        }
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (_delayed && Time.time >= _stateEnterTimestamp + Delay)
        {
            _delayed = false;
            MonoService<AudioAssistant>.Instance.FadeOutAllAmbientSounds(FadeOutDuration);
        }
    }

    // OnStateExit is called when a transition ends and the state machine finishes evaluating this state
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (DoOnExit || _delayed)
        {
            // Clearing the flag means a later entry starts without a stale pending fade.
            _delayed = false;
            MonoService<AudioAssistant>.Instance.FadeOutAllAmbientSounds(FadeOutDuration);
        }
    }

    [PropertyOrder(-999)]
    [Button(ButtonSizes.Small), VerticalGroup("Help", PaddingBottom = 8)]
    private void ShowConfluence()
    {
        Application.OpenURL("https://wiki.example/spaces/AUDIO/pages/2D+Ambient+Audio+System");
    }
}
