/*
 * A flow challenge tied to wall-clock time: the activation time stored in its cached user data,
 * together with durations from config, decides whether it is still counting down and when it can
 * be activated again. Duration and cooldown are read in minutes from the timed-challenge config on
 * every access and converted to seconds. The factory methods build either a fresh challenge from
 * config or a closed one rebuilt from cached data. Activation stamps the time and derives an
 * analytics id from the flow id and the activation date.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ChallengeSystem;
using SyleRex.TG;
using UnityEngine;
using Event = SyleRex.TG.Event;

public class TimedChallenge : FlowChallenge
{
    /// <summary>
    /// Starts with an empty delegate so it can be raised without a null check.
    /// </summary>
    public event Action<TimedChallenge> OnTimedChallengeCompleted = delegate { };

	protected TimedChallenge(ChallengeParsedData challengeData, Func<Challenge, int, IEnumerable<RewardData>> claimChallengeRewardDelegate, string customAnalyticsId)
	: base(challengeData, claimChallengeRewardDelegate, customAnalyticsId) { }

	/// <summary>
	/// Re-read from config on each get, with a missing value giving 0; e.g. a duration of 30
	/// returns 1800.
	/// </summary>
	public static int ParsedDurationInSeconds
	{
		get
		{
			int durationMinutes;
			TGConfig.TryGetInt(TimedChallengeProvider.TimedChallengesVaraiblesConfigPath + ".duration", out durationMinutes, 0);
			return durationMinutes * 60;
		}
	}
	public static int ParsedCooldownInSeconds
	{
		get
		{
			int cooldownMinutes;
			TGConfig.TryGetInt(TimedChallengeProvider.TimedChallengesVaraiblesConfigPath + ".cooldown", out cooldownMinutes, 0);
			return cooldownMinutes * 60;
		}
	}

    /// <summary>
    /// With no cached data the challenge can always activate; otherwise only once the cooldown from
    /// the last activation has passed, e.g. a cooldown of 60 needs an hour after ActivationTimeUtc.
    /// </summary>
    public override bool CanBeActivated
    {
        get
        {
			if (cachedData == null)
			{
				return true;
			}
            DateTime challengeCooldownEnd = cachedData.ActivationTimeUtc.AddSeconds(ParsedCooldownInSeconds);
			return DateTime.UtcNow > challengeCooldownEnd;
        }
    }

	/// <summary>
	/// True from activation up to and including the instant at activation plus duration.
	/// </summary>
	public virtual bool IsCountingDown
	{
		get
		{
			if (cachedData == null)
			{
				return false;
			}
			DateTime challengeEndTime = cachedData.ActivationTimeUtc.AddSeconds(ParsedDurationInSeconds);
			return DateTime.UtcNow <= challengeEndTime;
		}
	}
	
	/// <summary>
	/// Turns negative once the duration has passed.
	/// </summary>
	public virtual TimeSpan DurationRemaining
	{
		get
		{
			DateTime challengeEndTime = cachedData.ActivationTimeUtc.AddSeconds(ParsedDurationInSeconds);
			return challengeEndTime - DateTime.UtcNow;
		}
	}

	/// <summary>
	/// Returns DateTime's default value when there is no cached data.
	/// </summary>
	public DateTime ActivationTimeUtc
	{
		get
		{
			if (cachedData == null)
			{
				return new DateTime();
			}
			return cachedData.ActivationTimeUtc;
		}
	}

    protected override void InvokeOnChallengeCompleted()
    {
		OnTimedChallengeCompleted(this);
    }

	/// <summary>
	/// A fresh challenge starts with an empty analytics id, which Activate then fills in.
	/// </summary>
	public static TimedChallenge CreateAvailable(ChallengeParsedData challengeParsedData, Func<Challenge, int, IEnumerable<RewardData>> claimChallengeRewardDelegate)
	{
			return new TimedChallenge(challengeParsedData, claimChallengeRewardDelegate, string.Empty);
	}

	/// <summary>
	/// Rebuilds a closed challenge, preferring rewards and visuals from config and falling back to
	/// those stored in the claim data when config has none; the analytics id uses the stored
	/// activation date in MMddyy form.
	/// </summary>
	public static TimedChallenge CreateClosed(GameObject challengeTilePrefab, ChallengeParsedData challengeParsedData, ChallengeUserDataController.CachedChallengeData cachedChallengeData,
											  Func<Challenge, int, IEnumerable<RewardData>> claimChallengeRewardDelegate)
	{

		string analyticsId = string.Empty;
		if (challengeParsedData.Flow != null)
		{
			analyticsId = "ti_" + challengeParsedData.Flow.Id.ToString() + "_" + cachedChallengeData.ActivationTimeUtc.Date.ToString("MMddyy");
		}

		return new TimedChallenge(new ChallengeParsedData
		{
			Id = cachedChallengeData.ChallengeId,
			SortOrder = challengeParsedData.SortOrder,
			ChallengeTilePrefab = challengeTilePrefab,
			Enabled = true,
			Flow = challengeParsedData.Flow,
			RewardData = challengeParsedData.RewardData != null && challengeParsedData.RewardData.Any()
							? challengeParsedData.RewardData
							: cachedChallengeData.ClaimData.Select(x => x.Reward).ToList(),
			RewardVisuals = challengeParsedData.RewardVisuals != null && challengeParsedData.RewardVisuals.Any()
							? challengeParsedData.RewardVisuals
							: cachedChallengeData.ClaimData.Select(x => x.RewardVisual).ToList(),
			LocKeys = challengeParsedData.LocKeys,
			Type = challengeParsedData.Type
		}, claimChallengeRewardDelegate, analyticsId)

		{ cachedData = cachedChallengeData };
	}
	/// <summary>
	/// Base activation can decline, and only a real activation resets the timestamp that restarts
	/// both countdown and cooldown. The analytics id is rebuilt either way from the timestamp
	/// cachedData holds, as "ti_" plus the flow id plus "_" plus that date in MMddyy form.
	/// </summary>
	public override bool Activate(ChallengeUserDataController.CachedChallengeData cachedChallengeData)
	{
		bool isActivated = base.Activate(cachedChallengeData);

		//The challenge conditionally activates here, and needs to know if it did actually activate.
		if (isActivated)
		{
			//Once it's determined as activated, store the time it was activated, to determine its cooldown.
			cachedData.ActivationTimeUtc = DateTime.UtcNow;
		}
		
		if (Flow != null && cachedData != null)
		{
			CustomAnalyticsId = "ti_" + Flow.Id.ToString() + "_" + cachedData.ActivationTimeUtc.Date.ToString("MMddyy");
		}

		return isActivated;
	}

	protected override string LogPrefix
	{
		get { return "[TimedChallenge] "; }
	}
}
