/*
 * Drives the quest list dialog: it builds pooled QuestTile rows from the active quests, plays
 * completion and successor-appearance animations, and handles the Go, Claim, buy and close buttons
 * that tiles and the dialog forward here. _activeQuests is the working list, snapshotted into
 * _activeQuestsCached so Refresh rebuilds tiles only when the set of quests changes. Every button
 * handler shares one gate, IsButtonsClickable, which is closed while animations run, a claim
 * routine exists or the dialog is closing. RestoreInput reopens that gate on each enable and
 * disable. Coroutines are started on the CharmKing singleton rather than on this component.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class QuestDialog : MonoBehaviour
{
	/// <summary>
	/// Tiles built by Refresh or added for a successor; cleared whenever all tiles are recycled.
	/// </summary>
	private List<QuestTile> _tiles = new List<QuestTile>();

	public ScrollRect scrollArea;

	public GameObject questTile;

	/// <summary>
	/// Child count at or above which Refresh sets the scroll position to normalized (0, 1).
	/// </summary>
	public int ScrollListToBottomIfChildsMoreThat = 5;

	/// <summary>
	/// When false, Refresh recycles the existing tiles and builds none.
	/// </summary>
	public bool ADD_NEW_QUESTS = true;

	public GameObject cherryCounterIcon;

	public ItemCounter cherryCounterText;

	public TextMeshProUGUI bittyBoxPriceText;

	public TextMeshProUGUI fancyBoxPriceText;

	private List<Quest> _activeQuests;

	/// <summary>
	/// Snapshot of _activeQuests taken at the last tile rebuild; Refresh compares against it to
	/// choose between rebuilding and refreshing tiles.
	/// </summary>
	private List<Quest> _activeQuestsCached;

	/// <summary>
	/// Quest that RefreshQuests holds back from the list so ShowSuccessorAppearanceAnim can slide
	/// it in at the top; set back to null once it is inserted.
	/// </summary>
	private Quest _successorQuest;

	private bool _isClosing;

	/// <summary>
	/// Non-null while a claim is running, which is how IsButtonsClickable knows a claim is in
	/// progress.
	/// </summary>
	private IEnumerator _onClaimRoutine;

	private bool _isAnimationStarted;

	private bool _isInputDisabled;

	public float OnGoButtonTimeoutClick = 0.5f;

	public GameObject QuestTileTemplate;

	/// <summary>
	/// Realtime before which OnGo ignores clicks; each accepted click sets it to now plus
	/// OnGoButtonTimeoutClick.
	/// </summary>
	private float _onGoTimeout;

	protected void Awake()
	{
		// The listener is added in Awake and removed in OnDestroy, so quest updates refresh the
		// list even while the dialog is disabled.
		SharedCore.Messenger.AddListener(QMEvents.OnMaxLevelQuestUpdated, RefreshQuests);
	}

	protected void OnDestroy()
	{
		SharedCore.Messenger.RemoveListener(QMEvents.OnMaxLevelQuestUpdated, RefreshQuests);
	}

	/// <summary>
	/// Order matters here: input and flags are reset before the quests are refreshed, and
	/// PlayAnimations then walks the tiles that RefreshQuests has just built.
	/// </summary>
	private void OnEnable()
	{
		RestoreInput();
		bittyBoxPriceText.text = MonoSingleton<global::JALDATIX.Config>.Instance.bittyBox.price.ToString();
		fancyBoxPriceText.text = MonoSingleton<global::JALDATIX.Config>.Instance.fancyBox.price.ToString();
		RefreshQuests();
		MonoSingleton<CharmKing>.Instance.StartCoroutine(PlayAnimations());
	}

	private void OnDisable()
	{
		RestoreInput();
	}

	private void RestoreInput()
	{
		ControlAssistant.main.EnableUIInput(inputEnabled: true);
		_isInputDisabled = false;
		_isClosing = false;
		_isAnimationStarted = false;
		_onClaimRoutine = null;
	}

	/// <summary>
	/// Example: while PlayAnimations runs, _isAnimationStarted is true, so this returns false and
	/// Go, Claim, buy and close clicks are ignored until AnimationsEnded.
	/// </summary>
	public bool IsButtonsClickable()
	{
		if (!_isAnimationStarted && _onClaimRoutine == null)
		{
			return !_isClosing;
		}
		return false;
	}

	public void OnDialogClose()
	{
		if (IsButtonsClickable())
		{
			RequestDialogClose(isGo: false);
		}
	}

	/// <summary>
	/// A plain close (isGo false) first asks for confirmation when QM's IsThereAnyCompletedQuest
	/// returns true; Go actions close without asking.
	/// </summary>
	private void RequestDialogClose(bool isGo = true)
	{
		if (!isGo && MonoSingleton<global::QM>.Instance.IsThereAnyCompletedQuest())
		{
			MonoSingleton<CharmKing>.Instance.StartCoroutine(DialogCloseCoroutine());
		}
		else
		{
			CloseDialog();
		}
	}

	private IEnumerator DialogCloseCoroutine()
	{
		// Shows the unclaimed-quest warning, and closes only if StandardDialog.action is 1
		// afterwards; otherwise the dialog stays open.
		yield return StandardDialog.ShowRoutine(string.Empty, CkLocalizationManager.UnclaimedQuestWarningTerm);
		if (StandardDialog.action == 1)
		{
			CloseDialog();
		}
	}

	private void CloseDialog()
	{
		// Set first so IsButtonsClickable rejects further clicks while the dialog hides.
		_isClosing = true;
		if (_activeQuests != null)
		{
			// Every quest shown in this session loses its new mark, and the list is dropped so the
			// next RefreshQuests builds it again from QM.
			_activeQuests.ForEach(delegate(Quest q)
			{
				q.isNew = false;
			});
			_activeQuests.Clear();
			_activeQuests = null;
		}
		_isInputDisabled = false;
		MonoSingleton<global::QM>.Instance.SaveCurrentQuestStates();
		ControlAssistant.main.EnableUIInput(inputEnabled: true);
		UIAssistant.Instance.HideDialog("QuestDialog");
	}

	/// <summary>
	/// The list is built only when none is held, so claims and successor insertions made during
	/// this session survive later refreshes. The first claimed, unseen quest whose successor QM can
	/// find has that successor removed, and the loop stops right away because the list it iterates
	/// has just been modified.
	/// </summary>
	private void RefreshQuests()
	{
		if (_activeQuests == null)
		{
			MonoSingleton<global::QM>.Instance.SortActiveQuests();
			_activeQuests = new List<Quest>(MonoSingleton<global::QM>.Instance.GetActiveQuests());
		}
		foreach (Quest activeQuest in _activeQuests)
		{
			if (activeQuest.CanHaveSuccessor() && activeQuest.GetState() == Quest.State.CLAIMED && !activeQuest.isSeen)
			{
				_successorQuest = MonoSingleton<global::QM>.Instance.GetQuestById(activeQuest.successorId);
				if (_successorQuest)
				{
					_activeQuests.Remove(_successorQuest);
					break;
				}
			}
		}
		Refresh();
	}

	/// <summary>
	/// Children are gathered into a list first, so the content transform is not enumerated while
	/// Recycle acts on its children.
	/// </summary>
	private void RecycleAllTiles()
	{
		List<GameObject> list = new List<GameObject>();
		foreach (Transform child in scrollArea.content)
		{
			list.Add(child.gameObject);
		}
		for (int i = 0; i < list.Count; i++)
		{
			list[i].Recycle();
		}
		_tiles.Clear();
	}

	/// <summary>
	/// The first call only takes the snapshot; later calls compare against it. To rebuild, it
	/// recycles all tiles, pools the template, then retrieves one tile per active quest in list
	/// order, named QuestTile 1, QuestTile 2 and so on.
	/// </summary>
	private void Refresh()
	{
		if (_activeQuestsCached == null)
		{
			_activeQuestsCached = new List<Quest>(_activeQuests);
		}
		else
		{
			// Example: cached {A,B,C} and now {A,C,D} gives removed {B} and added {D}. Both are
			// non-empty, so tiles are rebuilt. If both sets are empty, existing tiles are only
			// refreshed.
			List<Quest> removedQuests = _activeQuestsCached.Except(_activeQuests).ToList();
			List<Quest> addedQuests = _activeQuests.Except(_activeQuestsCached).ToList();
			if (!removedQuests.Any() && !addedQuests.Any())
			{
				foreach (QuestTile tile in _tiles)
				{
					tile.Refresh();
				}
				return;
			}
			_activeQuestsCached = new List<Quest>(_activeQuests);
		}
		RecycleAllTiles();
		if (!ADD_NEW_QUESTS)
		{
			return;
		}
		MonoService<ObjectPoolManager>.Instance.InitializePoolWithPrefab(QuestTileTemplate);
		int tileNumber = 0;
		foreach (Quest activeQuest in _activeQuests)
		{
			GameObject tileObject = ObjectPoolManagerExtension.Retrieve(QuestTileTemplate.name);
			tileObject.transform.SetParent(scrollArea.content, false);
			QuestTile component = tileObject.GetComponent<QuestTile>();
			component.quest = activeQuest;
			tileNumber++;
			tileObject.name = "QuestTile " + tileNumber;
			component.Refresh();
			_tiles.Add(component);
		}
		// Example: with a threshold of 5, five tiles move the scroll to normalized (0, 1), while
		// four leave it where it is.
		if (scrollArea.content && scrollArea.content.childCount >= ScrollListToBottomIfChildsMoreThat)
		{
			scrollArea.normalizedPosition = new Vector2(0f, 1f);
		}
	}

	/// <summary>
	/// Locks UI input, then waits one frame and until no UI animation is counted. It plays the
	/// Completed intro on each claimed, unseen tile and marks that quest seen. If any intro played,
	/// music is lowered for 3 s and CheckSuccessorAppearanceAnim releases the lock later; otherwise
	/// the lock is released here. In both cases quest states are saved after the isSeen changes.
	/// </summary>
	private IEnumerator PlayAnimations()
	{
		AnimationsStarted();
		yield return new WaitForEndOfFrame();
		yield return new WaitWhile(() => UIAssistant.animationCount > 0);
		bool animsPlaying = false;
		foreach (Transform item in scrollArea.content)
		{
			QuestTile tile = item.GetComponent<QuestTile>();
			Quest quest = tile.quest;
			if (quest.GetState() == Quest.State.CLAIMED && !quest.isSeen)
			{
				MonoSingleton<CharmKing>.Instance.StartCoroutine(tile.PlayTimeline("Completed intro", refreshAfterAnim: true));
				quest.isSeen = true;
				animsPlaying = true;
			}
		}
		if (animsPlaying)
		{
			AudioAssistant.main.TurnMusicDownFor(3f);
			AudioAssistant.Shot("QuestCompleted");
			MonoSingleton<CharmKing>.Instance.StartCoroutine(CheckSuccessorAppearanceAnim());
		}
		else
		{
			AnimationsEnded();
		}
		MonoSingleton<global::QM>.Instance.SaveCurrentQuestStates();
	}

	/// <summary>
	/// After 1 s, if a successor was held back, each row slides down by its own height over 0.5 s
	/// to open a gap at the top, and the successor tile is added there. AnimationsEnded runs
	/// whether or not there was a successor.
	/// </summary>
	private IEnumerator CheckSuccessorAppearanceAnim()
	{
		yield return new WaitForSeconds(1f);
		if (_successorQuest)
		{
			foreach (Transform item in scrollArea.content.transform)
			{
				float y = item.GetComponent<RectTransform>().sizeDelta.y;
				Vector3 localPosition = item.localPosition;
				Vector3 endpos = item.localPosition + Vector3.up * (0f - y);
				MonoSingleton<CharmKing>.Instance.StartCoroutine(SmoothMove(item, localPosition, endpos, 0.5f));
			}
			yield return MonoSingleton<CharmKing>.Instance.StartCoroutine(ShowSuccessorAppearanceAnim());
		}
		AnimationsEnded();
	}

	private IEnumerator ShowSuccessorAppearanceAnim()
	{
		// The 0.55 s wait lets the 0.5 s slide finish before the new tile appears.
		yield return new WaitForSeconds(0.55f);
		if (_activeQuests != null)
		{
			// Index 0 keeps _activeQuests in the same order as the tiles, where this tile becomes
			// the first sibling.
			_activeQuests.Insert(0, _successorQuest);
		}
		GameObject goTile = ObjectPoolManagerExtension.Retrieve("QuestTile");
		goTile.transform.SetParent(scrollArea.content, false);
		goTile.transform.transform.SetAsFirstSibling();
		QuestTile successorTile = goTile.GetComponent<QuestTile>();
		successorTile.quest = _successorQuest;
		successorTile.Refresh("New tile added");
		_tiles.Add(successorTile);
		_successorQuest = null;
		yield return new WaitForSeconds(1f);
	}

	private void AnimationsStarted()
	{
		ControlAssistant.main.EnableUIInput(inputEnabled: false);
		_isAnimationStarted = true;
	}

	private void AnimationsEnded()
	{
		ControlAssistant.main.EnableUIInput(inputEnabled: true);
		_isAnimationStarted = false;
	}

	/// <summary>
	/// Ignores clicks inside the debounce window. Example: with a timeout of 0.5 and a click at
	/// realtime 10.0, any click before 10.5 is dropped. Go actions that move the map request a
	/// close first, while DailyHarvest and SendLives open other UI and leave this dialog open.
	/// </summary>
	public void OnGo(QuestTile tile)
	{
		if (!IsButtonsClickable() || Time.realtimeSinceStartup < _onGoTimeout)
		{
			return;
		}
		_onGoTimeout = Time.realtimeSinceStartup + OnGoButtonTimeoutClick;
		Quest quest = tile.quest;
		switch (quest.type)
		{
		case QuestType.PassMaxLevel:
			RequestDialogClose();
			Map.main.MoveToLevel(MonoSingleton<ApiManager>.Instance.CurrentLevel);
			break;
		case QuestType.DailyChallenge:
			RequestDialogClose();
			Map.main.MoveToLevel(quest.specialData);
			break;
		case QuestType.DailyHarvest:
			CherryTreeMapButton.TryShowCherryTree();
			break;
		case QuestType.RegionalStarCount:
			RequestDialogClose();
			Map.main.MoveToRegion(quest.specialData);
			break;
		case QuestType.SendLives:
			CharmKingRequestWrapper.RequestSource = FacebookRequestEventMonitor.FacebookRequestSource.SendLivesQuestDialog;
			MainMenuSocialButton.ClickAndOpenSendLives();
			break;
		case QuestType.LoginToFacebook:
			break;
		}
	}

	public void BuyBittyBox()
	{
		if (IsButtonsClickable())
		{
			UIAssistant.Instance.ShowDialog("BuyBittyBoxDialog");
		}
	}

	public void BuyFancyBox()
	{
		if (IsButtonsClickable())
		{
			UIAssistant.Instance.ShowDialog("BuyFancyBoxDialog");
		}
	}

	public void OnClaim(QuestTile tile)
	{
		if (IsButtonsClickable())
		{
			// The routine is stored before it starts, so IsButtonsClickable returns false for the
			// whole claim.
			_onClaimRoutine = OnClaimRoutine(tile);
			MonoSingleton<CharmKing>.Instance.StartCoroutine(_onClaimRoutine);
		}
	}

	/// <summary>
	/// Locks input and disables this tile's claim button, then claims with an effect chosen by
	/// reward type. It clears the tile and slides the rows below it up by the tile's height.
	/// Finally it recycles the tile, removes the quest from both lists and restores layout and
	/// input.
	/// </summary>
	private IEnumerator OnClaimRoutine(QuestTile tile)
	{
		_isInputDisabled = true;
		ControlAssistant.main.EnableUIInput(inputEnabled: false);
		Button btnClaimCurrent = tile.btnClaim.transform.GetChild(0).GetComponent<Button>();
		if (btnClaimCurrent)
		{
			btnClaimCurrent.interactable = false;
		}
		Quest quest = tile.quest;
		// Gold is claimed before its timeline plays. Cherry is claimed only after a copy of the
		// tile's cherry icon has flown to the counter and been destroyed. Any other reward type is
		// claimed with no effect.
		if (quest.GetRewardType() == QuestReward.Gold)
		{
			MonoSingleton<global::QM>.Instance.ClaimQuest(quest);
			MonoService<AudioAssistant>.Instance.ShotDelay("RewardCollected", 0.1f);
			yield return MonoSingleton<CharmKing>.Instance.StartCoroutine(tile.PlayTimeline("Gold claimed"));
		}
		else if (quest.GetRewardType() == QuestReward.Cherry)
		{
			MonoService<AudioAssistant>.Instance.ShotDelay("RewardCollected", 0.1f);
			MonoSingleton<CharmKing>.Instance.StartCoroutine(tile.PlayTimeline("Cherry claimed"));
			yield return new WaitForSeconds(0.35f);
			GameObject cherryIcon = UnityEngine.Object.Instantiate(tile.cherryClaimIcon, cherryCounterIcon.transform.parent, true);
			cherryIcon.SetActive(value: true);
			yield return MonoSingleton<CharmKing>.Instance.StartCoroutine(SmoothMove(cherryIcon.transform, cherryIcon.transform.localPosition, cherryCounterIcon.transform.localPosition, 0.5f));
			UnityEngine.Object.Destroy(cherryIcon.gameObject);
			MonoSingleton<global::QM>.Instance.ClaimQuest(quest);
		}
		else
		{
			MonoSingleton<global::QM>.Instance.ClaimQuest(quest);
		}
		yield return null;
		yield return MonoSingleton<CharmKing>.Instance.StartCoroutine(tile.PlayTimeline("Completed tile cleared"));
		// Layout components are turned off so they do not reposition the rows during the manual
		// slide below, and they are turned back on once the tile is recycled.
		scrollArea.content.GetComponent<VerticalLayoutGroup>().enabled = false;
		scrollArea.content.GetComponent<ContentSizeFitter>().enabled = false;
		tile.gameObject.SetActive(value: false);
		float animDuration = 0.5f;
		float tileHeight = tile.GetComponent<RectTransform>().sizeDelta.y;
		for (int i = tile.transform.GetSiblingIndex() + 1; i < scrollArea.content.transform.childCount; i++)
		{
			Transform child = scrollArea.content.transform.GetChild(i);
			Vector3 localPosition = child.localPosition;
			Vector3 endpos = child.localPosition + Vector3.up * tileHeight;
			MonoSingleton<CharmKing>.Instance.StartCoroutine(SmoothMove(child, localPosition, endpos, animDuration));
		}
		yield return new WaitForSeconds(animDuration);
		tile.gameObject.Recycle();
		_tiles.Remove(tile);
		_activeQuests.Remove(quest);
		scrollArea.content.GetComponent<VerticalLayoutGroup>().enabled = true;
		scrollArea.content.GetComponent<ContentSizeFitter>().enabled = true;
		if (btnClaimCurrent)
		{
			btnClaimCurrent.interactable = true;
		}
		// While a tutorial is playing, input stays locked after the claim.
		if (!global::QM.main.IsTutorialPlaying)
		{
			ControlAssistant.main.EnableUIInput(inputEnabled: true);
			_isInputDisabled = false;
		}
		_onClaimRoutine = null;
	}

	/// <summary>
	/// Eases localPosition with SmoothStep. t grows by deltaTime/seconds each frame and the loop
	/// runs while t &lt;= 1, so SmoothStep's clamping makes the last frame land on endpos. Example:
	/// 0.5 s at 60 fps takes about 30 frames.
	/// </summary>
	private IEnumerator SmoothMove(Transform transform, Vector3 startpos, Vector3 endpos, float seconds)
	{
		float t = 0f;
		while (t <= 1f)
		{
			t += Time.deltaTime / seconds;
			transform.localPosition = Vector3.Lerp(startpos, endpos, Mathf.SmoothStep(0f, 1f, t));
			yield return null;
		}
	}
}
