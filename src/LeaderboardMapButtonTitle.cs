/// <summary>
/// Can freeze the shown level number: after DisableTextUpdates, GetLevelNum returns cachedLevelNum
/// while it is positive, and UpdateText lifts the freeze and resyncs.
/// </summary>
public class LeaderboardMapButtonTitle : LeaderboardPopupTitle {
	private bool _isTextUpdateEnabled = true;
	
	public void UpdateText() {
		_isTextUpdateEnabled = true;
		OnSync();
	}

	public void DisableTextUpdates() {
		_isTextUpdateEnabled = false;
	}

	public override int GetLevelNum() {
		if (!_isTextUpdateEnabled && cachedLevelNum > 0) {
			return cachedLevelNum;
		}
		
		return base.GetLevelNum();
	}
}
