/*
 * Level-end step for the charm bracelet challenge. On the main map, with a bracelet charm type
 * set, it adds the session's temporary charm count to the bracelet. If that call reports success,
 * it shows a toast and waits until the toast object is destroyed.
 */
using JetBrains.Annotations;
using System.Collections;
using UnityEngine;

[CreateAssetMenu(fileName = "CharmBraceletLevelEndTask", menuName = "Tasks/LevelEnd/CharmBraceletLevelEndTask", order = 1)]
public class CharmBraceletLevelEndTask : ILevelEndTask
{
    public AssetByGuidBundleReference CharmBraceletToastReference;
    private GameObject charmBraceletToast;

    public override bool IsNeedToRunTask()
    {
        if (Level.CurrentProgressionType == ProgressionType.MainMap &&
            SessionAssistant.CurrentBraceletCharmType != CollectionType.NONE)
        {
            // Deciding whether to run has a side effect: the check itself is the call that adds
            // the charms.
            bool charmsAdded = MonoService<ChallengeEventAssistant>.Instance.AddCharmsToBracelet(SessionAssistant.TemporaryCharmCollectionCount);
            return charmsAdded;
        }

        return false;
    }

    public override IEnumerator Run()
    {
        if (charmBraceletToast == null)
        {
            charmBraceletToast = ContentAssistant.main.LoadAndInstantiateAndParentResourceWithRectTransformSync(
                CharmBraceletToastReference, UIAssistant.Instance._parentCanvas.transform);
            yield return null;
        }

        while (charmBraceletToast)
        {
            yield return null;
        }
    }
}
