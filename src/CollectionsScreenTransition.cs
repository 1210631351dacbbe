/*
 * Picks the dialog name this transition leads to. A level-up or collections dialog that is already
 * shown wins. Otherwise it leads to the collections screen, unless the support flag is set and a
 * LevelUpManager instance has a claimable upgrade, in which case it leads to the level-up dialog.
 */
using SharedCore.FiniteStateMachine;

public class CollectionsScreenTransition : TransitionScreenName
{
    public bool IsTransitionIntoLevelUpgradeScreenSupported = false;

    private bool IsLevelUpState()
    {
        // HasInstance is checked first, so a missing manager yields false before Instance is read.
        return MonoService<LevelUpManager>.HasInstance() &&
               MonoService<LevelUpManager>.Instance.IsUpgradeClaimable();
    }

    public override string GetName()
    {
        if (UIAssistant.main.CurrentDialog != null)
        {
            if (UIAssistant.main.CurrentDialogName == LevelUpScreenState.DialogName)
            {
                return LevelUpScreenState.DialogName;
            }
            else if (UIAssistant.main.CurrentDialogName == "CollectionsScreen")
            {
                return "CollectionsScreen";
            }
        }

        if (!IsTransitionIntoLevelUpgradeScreenSupported)
        {
            return "CollectionsScreen";
        }
        
        if (IsLevelUpState())
        {
            return LevelUpScreenState.DialogName;
        }

        return "CollectionsScreen";
    }
}
