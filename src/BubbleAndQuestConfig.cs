/*
 * Serializable settings for bubbles on a board and for quests, each with one derived check.
 */
using System;
using JALDATIX;
using SyleRex;
using Sirenix.OdinInspector;
using SharedCore;
using UnityEngine;

[Serializable]
public class BubbleConfig
{
	public int minimumOnBoard;
	public int maximumOnBoard;
	public int maxTurns;
	public int total;

	public bool isActive()
	{
		return total > 0;
	}
}

[Serializable]
public class QuestConfig
{
	public bool isValidForDailyChallenge = true;
	public string difficulty = "easy";

	public int dailyChallengeWeight = 1;
	public int dailyChallengeReward = 1;
	public int maxProgressionReward = 1;

	public bool IsHard()
	{
		// The comparison is exact, so any other value, including "Easy" or null, counts as hard.
		return difficulty != "easy";
	}
}
