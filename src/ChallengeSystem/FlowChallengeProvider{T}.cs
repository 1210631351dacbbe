/*
 * A base Unity component that turns a config node of challenges into live FlowChallenge instances
 * of one type and keeps them in step with config updates. Awake builds the inner ChallengeProvider
 * and subscribes to config-update messages. Start waits for the API to initialise, parses the
 * config once, then lets the subclass add its listeners. Each parse walks the children of
 * CurrentChallengePath and reads their common data plus a flow; it then updates, replaces or
 * creates a challenge depending on whether one exists, whether its flow changed, and whether a
 * closed record exists. While enabled, it can also add entries to the level-rewards box for active
 * challenges with pending progress.
 */
using System;

using ChallengeSystem;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SyleRex.TG;
using SharedCore;
using UnityEngine;
using UnityEngine.UI;

using Messenger = SyleRex.TG.Messenger;
using Object = UnityEngine.Object;

namespace ChallengeSystem
{
public abstract class FlowChallengeProvider<T> : MonoBehaviour, IChallengeProvider where T : FlowChallenge
{
    /// <summary>
    /// Created in Awake, so every member that uses it needs Awake to have run first.
    /// </summary>
    protected ChallengeProvider<T> ChallengeProvider;

    protected const string challengeNodeName = "challenges";

	protected abstract void AddListeners();
	public abstract IEnumerable<Challenge> GetClaimableInactiveChallenges();

	/// <summary>
	/// Fallbacks used when a challenge's data asset supplies no tile prefab or are-you-sure sprite.
	/// </summary>
	public GameObject ChallengeTilePrefab;
	/// <summary>
	/// Read on each enable and disable to decide whether to subscribe to or unsubscribe from the
	/// level-rewards-box request.
	/// </summary>
	public bool RespondsToAreYouSure = false;
	public int DefaultAreYouSurePriority = -10;
	public Sprite DefaultAreYouSureIcon;

	// The logPrefix is the FlowChallengeProvider, since that's the lowest
	// level in the class hierarchy that remains common to subclasses.
	private const string logPrefix = "[FlowChallengeProvider] ";
	protected static void LogMessage(string msg) { Log.Message(string.Format("{0}{1}", logPrefix, msg)); }
	protected static void LogError(string msg) { Log.Error(string.Format("{0}{1}", logPrefix, msg)); }
	protected static void LogDebug(string msg) { Log.Debug(string.Format("{0}{1}", logPrefix, msg)); }

	/// <summary>
	/// Config path of the challenge node; the base value is empty, and when no node exists at the
	/// path the parse logs and does nothing.
	/// </summary>
	protected virtual string CurrentChallengePath
	{
		get { return string.Empty; }
	}
	
	protected virtual string ProviderName { get { return "FlowChallengeProvider"; } }

	/// <summary>
	/// Parsing runs in a coroutine because config is read only after the API reports it is
	/// initialised.
	/// </summary>
	void Start()
	{
		StartCoroutine(ParseConfigAndAddListener());
	}
	
	IEnumerator ParseConfigAndAddListener(){
		// Checks the condition each frame; listeners are added only after the first parse has run.
		yield return new WaitUntil(() => TGApi.IsInit);
		ParseConfigForChallenges();
		AddListeners();
	}
    
	protected virtual void Awake()
	{
        ChallengeProvider = new ChallengeProvider<T>(ProviderName);
		// Both config updates and mutation updates re-run the full parse.
		SharedCore.Messenger.AddListener("ApiManager.OnConfigUpdated", UpdateChallenges);
		SharedCore.Messenger.AddListener("ApiManager.OnConfigMutationsUpdated", UpdateChallenges);
    }

	void OnEnable()
	{
		if(RespondsToAreYouSure)
		{
			SharedCore.Messenger.AddListener("LevelRewardsBox.LevelRewardsBoxRequestEvent", ReactToLevelRewardsBox);
		}
	}
	void OnDisable()
	{
		if (RespondsToAreYouSure)
		{
			SharedCore.Messenger.RemoveListener("LevelRewardsBox.LevelRewardsBoxRequestEvent", ReactToLevelRewardsBox);
		}
	}

	public bool HasChallenge(T challenge) {
		return ChallengeProvider.HasChallenge(challenge);
	}

	public bool HasChallenge(string challengeId) {
		return ChallengeProvider.HasChallenge(challengeId);
	}

	public Challenge GetChallengeById(string id)
	{
		return ChallengeProvider.GetChallengeById(id);
	}

    /// <summary>
    /// Casts to the base Challenge type for IChallengeProvider callers; the result is still empty
    /// during the tutorial lockout.
    /// </summary>
    virtual public IEnumerable<Challenge> GetActiveChallenges()
    {
        return ChallengeProvider.GetActiveChallenges().Cast<Challenge>();
    }

	public void UpdateChallenges()
	{
		ParseConfigForChallenges();
	}

	protected virtual void ParseConfigForChallenges()
    {

        string challengeNodePath = CurrentChallengePath;

        TGConfigNode challengeNode;
        if (!TGConfig.TryGetNode(challengeNodePath, out challengeNode))
        {
            LogMessage("Could not find challenge node for path: " + CurrentChallengePath);
            return;
        }

        // Each child name completes the challenge id, e.g. node path "a" with child "b" gives id
        // "a.b".
        foreach (TGConfigVariable challengeVariable in challengeNode)
        {
            string fullChallengePath = challengeNodePath + "." + challengeVariable.Name;

            ChallengeParsedData challengeParsedData = ParseChallengeConfig(fullChallengePath);
            // An empty id marks a failed parse, either of the common fields or of the flow.
            if (string.IsNullOrEmpty(challengeParsedData.Id))
            {
				Log.Warning("[FlowChallengeProvider] Could not parse challenge at " + fullChallengePath);
                continue;
            }

			T tempChallenge = ChallengeProvider.challenges.FirstOrDefault(x=> x.Id == challengeParsedData.Id);
            if(tempChallenge != null)
            {
				// A changed flow discards the old instance and builds a fresh one from the start;
				// otherwise the existing instance takes the new data in place.
				if(tempChallenge != null && tempChallenge.Flow != challengeParsedData.Flow)//IF FLOWS CHANGE, Reactivate challenge from the start
				{
					tempChallenge.Deactivate();
					ChallengeProvider.challenges.Remove(tempChallenge);
					CreateAvaialableChallenge(challengeParsedData);
				}
				else
                tempChallenge.SetConfigParsedData(challengeParsedData);
            }
            else//If there's no challenge, check if it's closed.
            {
                // With no live instance, a closed cached record for this id blocks recreation, so
                // a finished challenge is not created again by later parses.
                ChallengeUserDataController.CachedChallengeData cachedChallengeData =
                    ChallengeProvider.dataController.GetCachedChallengeDatas().FirstOrDefault(cachedData =>
                    {
                        return cachedData.Closed && cachedData.ChallengeId == challengeParsedData.Id;
                    });
                if (cachedChallengeData == null)
				{
					CreateAvaialableChallenge(challengeParsedData);
				}
            }
        }
    }

    protected abstract void CreateAvaialableChallenge(ChallengeParsedData challengeParsedData);

    /// <summary>
    /// Adds the flow on top of the common parse; a missing flow throws the common data away and
    /// returns empty data.
    /// </summary>
    protected ChallengeParsedData ParseChallengeConfig(string challengeNodePath)
	{   
        ChallengeParsedData parsedChallengeData = ChallengeProvider.ParseChallengeConfig(challengeNodePath);
        
        TGFlow flow = null;
        if (!TGConfig.TryGetFlow(challengeNodePath + ".flow", out flow))
        {
            LogError("Unable to get flow from \".flow\" at " + challengeNodePath);
            return new ChallengeParsedData();
        }
        parsedChallengeData.Flow = flow;
		// The prefab and sprite fall back to this provider's defaults only when the data asset did
		// not already set them.
		if(!parsedChallengeData.ChallengeTilePrefab)
			AssignChallengeTilePrefab(ref parsedChallengeData);

		//pulling sprite from parsed data, in the event that there's an override from the challenge provider
		if (!parsedChallengeData.AreYouSureSprite)
			parsedChallengeData.AreYouSureSprite = GetAreYouSureIconForChallenge(parsedChallengeData);
        return parsedChallengeData;
    }

	/// <summary>
	/// Subclasses can override this to pick a prefab per challenge; the data is passed by ref so
	/// the assignment reaches the caller.
	/// </summary>
	protected virtual void AssignChallengeTilePrefab(ref ChallengeParsedData baseChallenge) { 
		baseChallenge.ChallengeTilePrefab = ChallengeTilePrefab;
	}

	protected virtual Sprite GetAreYouSureIconForChallenge(ChallengeParsedData data) {
		return DefaultAreYouSureIcon;
	}

	protected virtual int GetAreYouSurePriorityForChallenge(ChallengeParsedData data) {
		return DefaultAreYouSurePriority;
	}

    public void ActivateChallenge(T challenge)
    {
        ChallengeProvider.ActivateNewChallenge(challenge);
    }
    public void DeactivateChallenge(T challenge)
    {
		ChallengeProvider.DeactivateChallenge(challenge);
    }

	public IEnumerable<RewardData> ClaimChallengeReward(Challenge challenge, int claimIndex = -1)
	{
		return ChallengeProvider.ClaimChallengeReward(challenge, claimIndex);
	}

	/// <summary>
	/// Registers one icon for each active challenge whose CurrentPotentialProgress is above zero,
	/// at DefaultAreYouSurePriority.
	/// </summary>
	protected void ReactToAreYouSureBroadcast()
	{
		foreach (Challenge activeChallenge in GetActiveChallenges())
		{
			if (activeChallenge.CurrentPotentialProgress > 0)
			{
				ChallengeAreYouSureDialog.RegisterAreYouSureIcon(activeChallenge.AreYouSureSprite, DefaultAreYouSurePriority, activeChallenge.GetChallengeLocKey(Challenge.ChallengeLocKeyType.title));
			}
		}
	}

	/// <summary>
	/// Picks challenges the same way but adds a zero-amount, non-buffable EVENTS entry; it runs
	/// only while OnEnable has subscribed it.
	/// </summary>
	protected void ReactToLevelRewardsBox()
	{
		foreach (Challenge activeChallenge in GetActiveChallenges())
		{
			if(activeChallenge.CurrentPotentialProgress > 0)
			{
				LevelRewardsBox.RegisterReward(new LevelRewardsBox.LevelRewardData()
				{
					Icon = activeChallenge.AreYouSureSprite,
					Amount = 0,
					Priority = DefaultAreYouSurePriority,
					IsBuffable = false,
					Type = LevelRewardsBox.LevelRewardsBoxTypes.EVENTS
				});
			}
		}
	}
}
}
