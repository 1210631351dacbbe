/*
 * Shows the upgrades dialog on entry and hides it on exit, running both one-frame coroutines on
 * the CharmKing singleton. When IsDisplayBottomBar is false, the main menu bottom bar is hidden
 * for as long as the state is active and shown again on exit. The flag must not change while the
 * state is active, or the enter and exit steps stop matching.
 */
using System;
using System.Collections;
using SharedCore.FiniteStateMachine;
using UnityEngine;

[Serializable]
public class LevelUpScreenState : CoroutineConcreteState
{
    public const string DialogName = "ClaudeUpgradesScreen";
    public bool IsDisplayBottomBar = true;

    protected override MonoBehaviour _coroutineOwner
    {
        get { return MonoSingleton<CharmKing>.Instance; }
    }

    protected override IEnumerator EnterStateCoroutine(State from)
    {
        UIAssistant.main.ShowDialog(DialogName);
        if (!IsDisplayBottomBar)
        {
            UIAssistant.Instance.HideDialog("MainMenuBottomBar", false, true);
        }

        yield return null;
    }

    protected override IEnumerator ExitStateCoroutine(State to)
    {
        UIAssistant.main.HideDialog(DialogName, false, true);
        if (!IsDisplayBottomBar)
        {
            UIAssistant.Instance.ShowDialog("MainMenuBottomBar");
        }

        yield return null;
    }

    protected override void OnAndroidBackButtonPressed()
    {
        if (!MonoSingleton<CherryTree>.Instance.IsInTutorial)
        {
            MainMapState.DoAndroidBackButton();
        }
    }

    public override bool IsReenterAllowed
    {
        get { return false; }
    }
}
