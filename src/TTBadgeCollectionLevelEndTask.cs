/*
 * Level-end task that, on the main map while a traveling trader event holds points, instantiates a
 * badge collection toast under the UI canvas and waits until it is destroyed.
 */
using System.Collections;
using UnityEngine;

[CreateAssetMenu(fileName = "TTBadgeCollectionLevelEndTask", menuName = "Tasks/LevelEnd/TTBadgeCollectionLevelEndTask", order = 2)]
public class TTBadgeCollectionLevelEndTask : ILevelEndTask {
	public AssetByGuidBundleReference BadgeCollectionToastReference;

	private GameObject _BadgeCollectionToast;

	public override bool IsNeedToRunTask() {
		if (Level.CurrentProgressionType == ProgressionType.MainMap) {
			var ttEvent = TravelingTraderEvent.GetEvent();
			if (ttEvent != null) {
				return ttEvent.CurrentPointsCached > 0;
			}
		}
		return false;
	}

	public override IEnumerator Run() {
		if (_BadgeCollectionToast == null) {
			_BadgeCollectionToast = ContentAssistant.main.LoadAndInstantiateAndParentResourceWithRectTransformSync(BadgeCollectionToastReference, UIAssistant.Instance._parentCanvas.transform);
			yield return null;
		}
		// Unity's overloaded bool on the object turns false once the toast is destroyed, which
		// ends the task.
		while (_BadgeCollectionToast) {
			yield return null;
		}
	}
}
