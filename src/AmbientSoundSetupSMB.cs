/*
 * Animator state behaviour that applies its ambient sound set on state entry, after a delay from
 * entry, or on state exit. If a delayed apply is still pending when the state exits, it is applied
 * on exit instead of being lost.
 */
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

public class AmbientSoundSetupSmb : StateMachineBehaviour
{
    public bool PlayOnExit;
    public List<AmbientSoundDefinition> AmbientSoundDefinitions;

    private bool _delayed;
    public float Delay = -1f;
    private float _stateEnterTimestamp = -1f;
    // OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (!PlayOnExit && AmbientSoundDefinitions != null && AmbientSoundDefinitions.Count > 0)
        {
            // A Delay of zero or below applies immediately. For example, Delay 2 with entry at t=5
            // applies on the first update at or after t=7.
            if (Delay <= 0f)
            {
                MonoService<AudioAssistant>.Instance.SetupAmbientSoundSet(AmbientSoundDefinitions);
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
            MonoService<AudioAssistant>.Instance.SetupAmbientSoundSet(AmbientSoundDefinitions);
        }
    }

    // OnStateExit is called when a transition ends and the state machine finishes evaluating this state
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // With PlayOnExit set, entry does nothing and _delayed stays false, so only PlayOnExit
        // triggers the apply here.
        if (PlayOnExit || _delayed)
        {
            _delayed = false;
            MonoService<AudioAssistant>.Instance.SetupAmbientSoundSet(AmbientSoundDefinitions);
        }
    }

    [PropertyOrder(-999)]
    [Button(ButtonSizes.Small), VerticalGroup("Help", PaddingBottom = 8)]
    private void ShowConfluence()
    {
        Application.OpenURL("https://wiki.example/spaces/AUDIO/pages/2D+Ambient+Audio+System");
    }

}
