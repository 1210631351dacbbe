/*
 * Keeps TextMeshPro labels showing currency, lives, timers, boosts, score and level targets
 * current. Each enabled counter adds its Refresh to a shared static delegate keyed by its
 * ItemType, and the static RefreshX methods invoke those delegates so every matching label rereads
 * its value at once. Enabling subscribes and refreshes immediately; disabling unsubscribes.
 * Life-timer counters also follow language changes, and a static count of the enabled ones lets
 * RefreshLifeTimer do nothing while none is shown.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

[RequireComponent(typeof(TMP_Text))]
public class ItemCounter : MonoBehaviour
{
	public enum ItemType { Gold, Life, LifeTimer, LifeTimerWithText, Cherry, CherryTimer, Boost, Score, CollectedTarget, RequiredTarget, CollectedSlashRequired, LifeTimerBuyScreen }

	public static Dictionary<ItemType, Action> refreshDict;

	public ItemType itemType;

	public Boost.Type boostType;

	public bool showPlusWhenZero;

	public int targetIndex;

	TMP_Text label;

	int _count = 0;

	/// <summary>
	/// Number of enabled counters of the three life-timer types, raised and lowered in step with
	/// their subscriptions.
	/// </summary>
	static int _lifeTimersEnabled = 0;

	/// <summary>
	/// Each key starts with an empty lambda, so invoking a key with no subscribers runs harmlessly
	/// instead of calling a null delegate, and += always has an entry to combine with.
	/// </summary>
	static ItemCounter()
	{
		refreshDict = new Dictionary<ItemType, Action>();

		refreshDict.Add(ItemType.Gold, () => { });
		refreshDict.Add(ItemType.Life, () => { });
		refreshDict.Add(ItemType.LifeTimer, () => { });
		refreshDict.Add(ItemType.LifeTimerWithText, () => { });
		refreshDict.Add(ItemType.LifeTimerBuyScreen, () => { });
		refreshDict.Add(ItemType.Cherry, () => { });
		refreshDict.Add(ItemType.CherryTimer, () => { });
		refreshDict.Add(ItemType.Boost, () => { });
		refreshDict.Add(ItemType.Score, () => { });
		refreshDict.Add(ItemType.CollectedTarget, () => { });
		refreshDict.Add(ItemType.RequiredTarget, () => { });
        refreshDict.Add(ItemType.CollectedSlashRequired, () => { });
	}

	void Awake()
	{
		label = GetComponent<TMP_Text>();
	}

	protected void OnEnable()
	{
		SubsribeItemCountersToChanges();
		Refresh();
	}

	protected void OnDisable()
	{
		UnsubscribeItemCountersFromChanges();
	}

	void SubsribeItemCountersToChanges()
	{
		refreshDict[itemType] += Refresh;

		if (itemType == ItemType.LifeTimer || itemType == ItemType.LifeTimerWithText || itemType == ItemType.LifeTimerBuyScreen)
		{
			_lifeTimersEnabled++;
			// Life-timer text comes from CkLocalizationManager, so these counters also redraw when
			// the language changes.
			CkLocalizationManager.OnLanguageChanged += Refresh;
		}
	}

	void UnsubscribeItemCountersFromChanges()
	{
		// Removal uses the itemType current at disable time, so it matches the earlier += only
		// while itemType stays unchanged during the enabled period.
		refreshDict[itemType] -= Refresh;

		if (itemType == ItemType.LifeTimer || itemType == ItemType.LifeTimerWithText || itemType == ItemType.LifeTimerBuyScreen)
		{
			_lifeTimersEnabled--;
			CkLocalizationManager.OnLanguageChanged -= Refresh;
		}
	}

	public void Refresh()
	{
		// Inactive counters skip the update; OnEnable refreshes them when they show again.
		if (ApiManager.Instance == null || label == null || !gameObject.activeInHierarchy)
		{
			return;
		}

		_count = 0;

		switch (itemType)
		{
			case ItemType.Gold:
				_count = ApiManager.Instance.CurrencyBalance;
				break;
			case ItemType.Life:
				_count = ApiManager.Instance.Lives;
				break;
			// Text-valued types write the label and return, bypassing the numeric formatting at
			// the end.
			case ItemType.LifeTimer:
				label.text = CkLocalizationManager.GetNextLifeTimerText(false, false);
				return;
			case ItemType.LifeTimerWithText:
				label.text = CkLocalizationManager.GetNextLifeTimerText(true, false);
				return;
			case ItemType.LifeTimerBuyScreen:
				label.text = CkLocalizationManager.GetNextLifeTimerText(true, true);
				return;
			case ItemType.Cherry:
				_count = ApiManager.Instance.CherryBalance;
				break;
			case ItemType.CherryTimer:
				label.text = Utility.SecondsToTimeCode(CherryTree.Instance.CurrentTimerToNextHarvest);
				return;
			case ItemType.Boost:
				// A null quantity counts as zero.
				_count = (int)(Boost.GetQuantity(boostType) ?? 0);
				break;
			case ItemType.Score:
				label.text = SessionAssistant.main.score.ToString("N0");
				return;
			case ItemType.RequiredTarget:
				label.text = GetRequiredTarget(targetIndex);
				return;
			case ItemType.CollectedTarget:
				label.text = GetCollectedTarget(targetIndex);
				return;
			case ItemType.CollectedSlashRequired:
				// Gives text such as "3/10", or "/" when targetIndex is past the end of the target
				// list.
				label.text = $"{ GetCollectedTarget(targetIndex) }/{ GetRequiredTarget(targetIndex) }";
				return;
		}

		// Numeric types end here: with showPlusWhenZero a zero shows "+", so 0 shows "+" and 250
		// shows "250".
		label.text = (_count == 0 && showPlusWhenZero) ? "+" : _count.ToString();
	}

	string GetCollectedTarget(int index)
	{
		var targetsList = LevelProfile.Main.GetCollectionTargets();
		// An index past the end of the list gives an empty string instead of an exception, e.g.
		// index 2 with two targets.
		return targetsList.Count > index ? SessionAssistant.main.GetCollectionCount(targetsList[index].type).ToString() : string.Empty;
	}

	string GetRequiredTarget(int index)
	{
		var targetsList = LevelProfile.Main.GetCollectionTargets();
		return targetsList.Count > index ? targetsList[index].count.ToString() : string.Empty;
	}

	public static void RefreshGold()
	{
		refreshDict[ItemType.Gold]();
	}

	public static void RefreshCherry()
	{
		refreshDict[ItemType.Cherry]();
	}

	public static void RefreshCherryTimer()
	{
		refreshDict[ItemType.CherryTimer]();
	}

	public static void RefreshLife()
	{
		refreshDict[ItemType.Life]();
		// The buy-screen timer text is redrawn whenever lives change as well.
		refreshDict[ItemType.LifeTimerBuyScreen]();
	}

	public static void RefreshLifeTimer()
	{
		if (_lifeTimersEnabled > 0)
		{
			refreshDict[ItemType.LifeTimer]();
			refreshDict[ItemType.LifeTimerWithText]();
			refreshDict[ItemType.LifeTimerBuyScreen]();
		}
	}

	public static void RefreshBoosts()
	{
		refreshDict[ItemType.Boost]();
	}

	public static void RefreshTargets()
	{
		refreshDict[ItemType.CollectedTarget]();
		refreshDict[ItemType.RequiredTarget]();
		refreshDict[ItemType.CollectedSlashRequired]();
	}

	public static void RefreshAll()
	{
		foreach (KeyValuePair<ItemType, Action> pair in refreshDict)
		{
			pair.Value();
		}
	}
}
