/*
 * Tutorial step that blocks game and UI input for Delay seconds, then restores both.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using SharedCore;

public class TutorialDelayedStep : TutorialStepBase
{
    public float Delay = 0.7f;
    private float _currentTimer;

    public override IEnumerator Run()
    {
        ControlAssistant.main.EnableGameInput(false);
        ControlAssistant.main.EnableUIInput(false);
        _currentTimer = 0;
        // Frame time is accumulated each frame; at 60 frames per second the default 0.7 s lasts
        // about 42 frames.
        while (_currentTimer < Delay)
        {
            _currentTimer += Time.deltaTime;
            yield return null;
        }
        ControlAssistant.main.EnableGameInput( true );
        ControlAssistant.main.EnableUIInput(true);
    }
}
