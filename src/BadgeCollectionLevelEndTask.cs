/*
 * On the main map, when the badge collection event has cached points above zero, this level-end
 * step loads a toast prefab under the UI canvas. It then keeps the level-end sequence waiting
 * until that toast object is gone.
 */
using System.Collections;
using UnityEngine;

[CreateAssetMenu(fileName = "BadgeCollectionLevelEndTask", menuName = "Tasks/LevelEnd/BadgeCollectionLevelEndTask", order = 1)]
public class BadgeCollectionLevelEndTask : ILevelEndTask
{
    public AssetByGuidBundleReference BadgeCollectionToastReference;
    private GameObject _BadgeCollectionToast;

    public override bool IsNeedToRunTask()
    {
        if (Level.CurrentProgressionType == ProgressionType.MainMap)
        {
            var evt = BadgeCollectionTournament.GetEvent();

            if (evt != null)
            {
                return evt.CurrentPointsCached > 0;
            }
        }

        return false;
    }

    public override IEnumerator Run()
    {
        if (_BadgeCollectionToast == null)
        {
            _BadgeCollectionToast = ContentAssistant.main.LoadFromBundleRectTranformSync(
                BadgeCollectionToastReference, UIAssistant.Instance._parentCanvas.transform);
            yield return null;
        }

        // A destroyed GameObject compares as false in Unity, so this loop ends only once the toast
        // destroys itself. The next run then tests the field as null and loads a fresh toast.
        while (_BadgeCollectionToast)
        {
            yield return null;
        }
    }
}
