/*
 * Drives the collections dialog as a coroutine state whose enter and exit steps change when the
 * neighbouring state is the level-up screen. Coming back from level-up, the dialog is not shown
 * until the "CollectionsScreenState.ShowDialog" message arrives. Going to level-up, hiding waits
 * until the upgrades dialog is current and all tweens have stopped, so the collections screen
 * stays up underneath during the switch. Coroutines run on the CharmKing singleton, and the helper
 * coroutines started here keep running after the enter and exit steps, which finish after one
 * frame.
 */
using System;
using System.Collections;
using SharedCore.FiniteStateMachine;
using UnityEngine;

[Serializable]
public class CollectionScreenState : CoroutineConcreteState
{
    public State LevelUpScreenState;
    private const string ShowDialogMessage = "CollectionsScreenState.ShowDialog";

    protected override MonoBehaviour _coroutineOwner
    {
        get { return MonoSingleton<CharmKing>.Instance; }
    }

    protected override IEnumerator EnterStateCoroutine(State from)
    {
        if (from == LevelUpScreenState)
        {
            _coroutineOwner.StartCoroutine(WaitForLevelUpScreenAnimation());
        }
        else
        {
            ShowDialog();
        }

        yield return null;
    }

    protected override IEnumerator ExitStateCoroutine(State to)
    {
        if (to == LevelUpScreenState)
        {
            _coroutineOwner.StartCoroutine(HideScreenAfterAnimationsDone());
        }
        else
        {
            UIAssistant.main.HideDialog("CollectionsScreen", false, true);
        }

        yield return null;
    }

    private IEnumerator WaitForLevelUpScreenAnimation()
    {
        yield return new WaitUntilMessageReceived(ShowDialogMessage);
        ShowDialog();
    }

    private static void ShowDialog()
    {
        object[] parameters = {false};
        UIAssistant.main.ShowDialog("CollectionsScreen", parameters);
        MainMapState.PlayMainMapMusic();
    }

    private IEnumerator HideScreenAfterAnimationsDone()
    {
        while (UIAssistant.main.CurrentDialogName != "ClaudeUpgradesScreen")
        {
            yield return null;
        }

        yield return UIAssistant.WaitWhileAnyTweenOrAnimations(false);
        UIAssistant.main.HideDialog("CollectionsScreen", false, true);
    }

    protected override void OnAndroidBackButtonPressed()
    {
        // The back button does nothing while a tutorial is running.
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
