/*
 * One row of the quest dialog. Refresh picks an animator state from the quest's claim, new and
 * harvest status, then fills in the description, type icon, reward icon, progress counter and
 * reward amount. PlayTimeline plays a named animator state and waits for it to end, and
 * QuestDialog uses it for claim and completion effects. The Go and Claim buttons reach the
 * QuestDialog among the parents through OnGo and OnClaim. A language change refreshes the tile
 * while it is enabled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class QuestTile : MonoBehaviour
{
	public Quest quest;

	public GameObject questIcons;

	public GameObject rewardIcons;

	public TMP_Text counterText;

	public TMP_Text descriptionText;

	public TMP_Text rewardAmountText;

	public TMP_Text timerText;

	public GameObject cherryClaimIcon;

	public List<Sprite> pieceTypeSprites;

	public List<string> pieceTypeNames;

	private Animator _animator;

	[Header("Buttons")]
	public GameObject btnGo;

	public GameObject btnClaim;

	[Space]
	[Header("Target Icons")]
	public Image QuestTypeIcon;

	public Image QuestCollectionTargetIcon;

	[Space]
	public Sprite QuestIconCollection;

	public Sprite QuestIconChallenges;

	public Sprite QuestIconHarvest;

	public Sprite QuestIconMaxLevel;

	public Sprite QuestIconSendLives;

	public Sprite QuestIconRegionalStars;

	private void Awake()
	{
		_animator = GetComponent<Animator>();
	}

	private void OnEnable()
	{
		CkLocalizationManager.OnLanguageChanged += RefreshTile;
	}

	private void OnDisable()
	{
		CkLocalizationManager.OnLanguageChanged -= RefreshTile;
	}

	public void RefreshTile()
	{
		Refresh();
	}

	/// <summary>
	/// When initialState is given, it replaces the chosen animator state. New tile added also
	/// delays the type icon until the icons object is active in the hierarchy.
	/// </summary>
	public void Refresh(string initialState = null)
	{
		string text;
		// Example: a claimed quest that has been seen plays Completed Tile, while a claimed but
		// unseen one plays Default Tile so PlayAnimations can run its Completed intro.
		if (quest.GetState() == Quest.State.CLAIMED)
		{
			text = (quest.isSeen ? "Completed Tile" : "Default Tile");
		}
		else if (quest.type == QuestType.DailyHarvest)
		{
			if (MonoSingleton<CherryTree>.Instance.ViewState == CherryTree.State.Harvestable)
			{
				text = (quest.isNew ? "Default Tile New" : "Default Tile");
			}
			else
			{
				text = (quest.isNew ? "Timer Tile New" : "Timer Tile");
				// While the tree is not harvestable, a timer refreshes the tile just after the
				// next harvest time.
				StartCoroutine(CherryTimer());
			}
		}
		else
		{
			text = (quest.isNew ? "Default Tile New" : "Default Tile");
		}
		if (!string.IsNullOrEmpty(initialState))
		{
			text = initialState;
		}
		_animator.Play(text);
		string description = string.Empty;
		QuestCollectionTargetIcon.gameObject.SetActive(value: false);
		Sprite iconSprite;
		switch (quest.type)
		{
		case QuestType.Dummy:
		{
			// Dummy quests describe passing the level before the current one.
			int previousLevel = MonoSingleton<ApiManager>.Instance.CurrentLevel - 1;
			description = CkLocalizationManager.GetQuestDescriptionPassMaxLevel(previousLevel);
			iconSprite = QuestIconMaxLevel;
			break;
		}
		case QuestType.PassMaxLevel:
			description = CkLocalizationManager.GetQuestDescriptionPassMaxLevel(quest.specialData);
			iconSprite = QuestIconMaxLevel;
			break;
		case QuestType.DailyHarvest:
			description = CkLocalizationManager.GetQuestDescriptionDailyHarvest(quest.requiredCount);
			iconSprite = QuestIconHarvest;
			break;
		case QuestType.DailyChallenge:
			description = CkLocalizationManager.GetQuestDescriptionDailyChallenge(quest.specialData);
			iconSprite = QuestIconChallenges;
			break;
		case QuestType.DailyCollection:
		{
			int specialData = quest.specialData;
			description = CkLocalizationManager.GetQuestDescriptionDailyCollection(specialData, quest.requiredCount);
			iconSprite = QuestIconCollection;
			// specialData indexes pieceTypeSprites, so it must lie within that list's range.
			// Collection quests also hide the Go button.
			QuestCollectionTargetIcon.sprite = pieceTypeSprites[specialData];
			QuestCollectionTargetIcon.gameObject.SetActive(value: true);
			btnGo.SetActive(value: false);
			break;
		}
		case QuestType.LoginToFacebook:
			description = "Connect to Facebook!";
			iconSprite = QuestIconChallenges;
			break;
		case QuestType.SendLives:
			description = CkLocalizationManager.GetQuestDescriptionSendLives(quest.requiredCount);
			iconSprite = QuestIconSendLives;
			break;
		case QuestType.RegionalStarCount:
		{
			int first = MonoService<MapConfig>.Instance.FirstRegionLevel(quest.specialData);
			int last = MonoService<MapConfig>.Instance.LastRegionLevel(quest.specialData);
			description = CkLocalizationManager.GetQuestDescriptionRegionalStarCount(quest.requiredCount, first, last);
			iconSprite = QuestIconRegionalStars;
			break;
		}
		default:
			// Any quest type not listed here throws before the icons and texts are set.
			throw new ArgumentOutOfRangeException();
		}
		SpawnQuestTypeIcon(questIcons, text, iconSprite);
		SpawnRewardIcon();
		// Example: requiredCount 3 and currentCount 1 show 1/3; a requiredCount of 1 or less hides
		// the counter.
		counterText.enabled = quest.requiredCount > 1;
		string counter = $"{quest.currentCount}/{quest.requiredCount}";
		if (counterText.text != counter)
		{
			counterText.text = counter;
		}
		if (descriptionText.text != description)
		{
			descriptionText.text = description;
		}
		// Only the first reward is shown, so rewards must hold at least one entry; any extra
		// entries only log an error.
		string rewardAmount = $"x{quest.rewards[0].Amount}";
		if (rewardAmount != rewardAmountText.text)
		{
			rewardAmountText.text = rewardAmount;
		}
		if (quest.rewards.Count > 1)
		{
			Debug.LogError("Quest " + quest.id + " has more rewards then this QuestTile.cs can show");
		}
	}

	private void SpawnQuestTypeIcon(GameObject icon, string timeline, Sprite iconSprite)
	{
		if (timeline == "New tile added")
		{
			StartCoroutine(SetAnimatorBoolSafe(questIcons, iconSprite, val: true));
		}
		else
		{
			SetTargetIcon(QuestTypeIcon, iconSprite);
		}
	}

	private void SetTargetIcon(Image icon, Sprite iconSprite)
	{
		_animator.SetBool(iconSprite.name, value: true);
		if (iconSprite != null)
		{
			icon.sprite = iconSprite;
			icon.gameObject.SetActive(value: true);
		}
		else
		{
			Debug.LogError("iconSprite is null " + iconSprite);
		}
	}

	private void SpawnRewardIcon()
	{
		string parameter = string.Empty;
		switch (quest.GetRewardType())
		{
		case QuestReward.Cherry:
			parameter = "RewardIconCherry";
			break;
		case QuestReward.Gold:
			parameter = "RewardIconGold";
			break;
		}
		StartCoroutine(SetAnimatorTriggerSafe(rewardIcons, parameter));
	}

	private IEnumerator SetAnimatorBoolSafe(GameObject target, Sprite iconSprite, bool val)
	{
		yield return null;
		yield return new WaitUntil(() => target.activeInHierarchy);
		SetTargetIcon(QuestTypeIcon, iconSprite);
	}

	/// <summary>
	/// Waits one frame, then until the target is active in the hierarchy, before setting the
	/// trigger on the tile's animator.
	/// </summary>
	private IEnumerator SetAnimatorTriggerSafe(GameObject target, string parameter)
	{
		yield return null;
		yield return new WaitUntil(() => target.activeInHierarchy);
		_animator.SetTrigger(parameter);
	}

	/// <summary>
	/// Waits one frame after Play before it polls isPlaying. With refreshAfterAnim, Refresh runs
	/// again once the animation ends, for example turning a newly seen claimed tile into Completed
	/// Tile.
	/// </summary>
	public IEnumerator PlayTimeline(string timeline, bool refreshAfterAnim = false)
	{
		_animator.Play(timeline);
		yield return null;
		while (_animator.isPlaying())
		{
			yield return null;
		}
		if (refreshAfterAnim)
		{
			Refresh();
		}
	}

	public void OnGo()
	{
		ControlAssistant.BackTimeOut = 1f;
		// Needs a QuestDialog among the parents to handle the click.
		GetComponentInParent<QuestDialog>().OnGo(this);
	}

	public void OnClaim()
	{
		ControlAssistant.BackTimeOut = 1f;
		GetComponentInParent<QuestDialog>().OnClaim(this);
	}

	private IEnumerator CherryTimer()
	{
		// The extra 0.1 s makes the refresh land after the harvest time has passed.
		yield return new WaitForSeconds(MonoSingleton<CherryTree>.Instance.GetNextHarvestTime() + 0.1f);
		Refresh();
	}
}
