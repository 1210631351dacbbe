/*
 * On the main map, when the Magic Match event has cached points above zero, this level-end step
 * loads the event toast under the UI canvas. It then yields each frame until that toast object no
 * longer exists.
 */
using System.Collections;
using UnityEngine;

[CreateAssetMenu(fileName = "MagicMatchLevelEndTask", menuName = "Tasks/LevelEnd/MagicMatchLevelEndTask", order = 1)]
public class MagicMatchLevelEndTask : ILevelEndTask
{
    public AssetByGuidBundleReference MagicMatchToastReference;
    private GameObject _magicMatchToast;

    public override bool IsNeedToRunTask()
    {
        if (Level.CurrentProgressionType == ProgressionType.MainMap)
        {
          
            var evt = MagicMatchTournament.GetEvent();
            
            if (evt != null)
            {
                return evt.CurrentPointsCached > 0;
            }

        }

        return false;
    }

    public override IEnumerator Run()
    {
        if (_magicMatchToast == null)
        {
            _magicMatchToast = ContentAssistant.main.LoadFromBundleRectTranformSync(MagicMatchToastReference, UIAssistant.Instance._parentCanvas.transform);
            yield return null;
        }

        // Unity's destroyed-object check drives this loop; if the toast is never destroyed, the
        // level-end sequence stays here.
        while (_magicMatchToast)
        {
            yield return null;
        }
    }
}
