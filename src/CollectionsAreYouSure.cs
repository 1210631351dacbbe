/*
 * Confirmation dialog with two exits. The level-up button can move the game flow to the level-up
 * screen, and the no-thanks button runs a callback passed in when the dialog was shown. Both
 * buttons then hide the dialog by its name.
 */
using System;


public class CollectionsAreYouSure : DialogPanel
{
    private const string _logPrefix = "[CollectionsAreYouSure]";

    [UnityEngine.Header("States")]
    public bool IsTakeUserToLevelUpState;

    [UnityEngine.SerializeField]
    private GuidReference _levelUpUpgradeScreen;

    private Action _buttonClickPredicate;

    public override void ShowScreen(params object[] input)
    {
        base.ShowScreen(input);
        // The callback is the second argument. A non-Action value sets it to null; with fewer than
        // two arguments, the previous value is kept.
        if (input.Length > 1)
        {
            _buttonClickPredicate = input[1] as Action;
        }        
    }

    public void OnButtonClick_LevelUp()
    {
        if (IsTakeUserToLevelUpState)
        {
            var currentState = MonoSingleton<GameFlowAssistant>.Instance.CurrentState;
            // With no current state or state data, an empty Guid stands in for the current id. The
            // request is skipped only when the level-up screen is already the current state.
            Guid currentStateId = currentState != null && currentState.Data!=null ? currentState.Data.UniqueId : new Guid();
            if (_levelUpUpgradeScreen!=null&& currentStateId!=_levelUpUpgradeScreen.Id)
            {
                GameFlowAssistant.RequestStateChange(_levelUpUpgradeScreen.Id);
            }
        }
        UIAssistant.main.HideDialog("CollectionsAreYouSure");
    }

    public void OnButtonClick_NoThanks()
    {
        if (_buttonClickPredicate != null)
        {
            _buttonClickPredicate();
        }
        else
        {
            Log.Error(_logPrefix,"_buttonClickPredicate is null, can't take user to correct state");
        }
        UIAssistant.main.HideDialog("CollectionsAreYouSure");
    }
}
