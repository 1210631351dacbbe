/*
 * Gathers challenges from registered IChallengeProvider instances and gates every query on the
 * config enabled flag and the unlock level. It measures progress between two snapshots taken on
 * FSM messages: entering a state listed in _referenceSnapshotStates records the baseline, exiting
 * a state listed in _updateChallengesStates records current values, and
 * GetCurrentChallengeProgressDeltas compares the two. It also runs a one-time map tutorial. A map
 * scheduling message queues a flow operation, which disables input and steps through tutorial
 * prefabs. Each step places a darkener hole over a named scene object and then waits on static
 * flags set by button-click and PEF-completion messages.
 */
using System.Linq;
using System.Collections.Generic;
using SharedCore;
using UnityEngine;
using System.Collections;
using Sirenix.OdinInspector;
using System;

namespace ChallengeSystem
{
    public class ChallengeAssistant: MonoSingleton<ChallengeAssistant>
    {
        #region API
        /// <summary>
        /// Message name broadcast from OnEnable, with this instance as the payload.
        /// </summary>
        public const string ChallengeProviderRegistrationRequest = "ChallengeAssistant.ChallengeProviderRegistrationRequest";
        
        /// <summary>
        /// Icon source for GetChallengeTargetIcon; it may be left unassigned, in which case no icon
        /// is returned.
        /// </summary>
        public ChallengeDataMap chalDataMap;

        /// <summary>
        /// Static, so it is shared by all instances. It is true while the tutorial runs, and
        /// DoTryToShowMapTutorial checks it to refuse a second run that would overlap the first.
        /// </summary>
        public static bool isChallengeTutorialActive;
        
        /// <summary>
        /// Set by the tutorial button message and reset to false by the sequence before each wait,
        /// so a click from an earlier step cannot satisfy a later one.
        /// </summary>
        public static bool onChallengeTutorialButtonClicked;
        
        /// <summary>
        /// Set by the PEF completion message and reset just before step index 1 waits on it.
        /// </summary>
        public static bool onChallengePefCompleted;

        /// <summary>
        /// Editor-time validation: the list is flagged as an error when any entry is not an
        /// IChallengeProvider.
        /// </summary>
        [ValidateInput("ValidateChallengeProviderCollection", null, InfoMessageType.Error)]
        [SerializeField]
        private List<UnityEngine.Object> _challengeProviders = new List<UnityEngine.Object>();
        
        /// <summary>
        /// Runtime provider list, filled in Start and by RegisterIChallengeProvider. Every query
        /// walks it in order, so in GetChallengeById the first provider that knows an id wins.
        /// </summary>
        private List<IChallengeProvider> _iChallengeProviders = new List<IChallengeProvider>();
        
        /// <summary>
        /// FSM state ids whose entry records the baseline snapshot.
        /// </summary>
        [SerializeField]
        private List<GuidReference> _referenceSnapshotStates        = new List<GuidReference>();
        /// <summary>
        /// FSM state ids whose exit records the comparison snapshot.
        /// </summary>
        [SerializeField]
        private List<GuidReference> _updateChallengesStates         = new List<GuidReference>();
        
        /// <summary>
        /// Both snapshots start empty, so GetCurrentChallengeProgressDeltas returns nothing until a
        /// comparison snapshot has been taken.
        /// </summary>
        private IEnumerable<ChallengeProgress>  _progressReferenceSnapshot = new List<ChallengeProgress>();
        private IEnumerable<ChallengeProgress>  _challengeProgressSnapshot = new List<ChallengeProgress>();
        

        #endregion API

        #region Non-API

        /// <summary>
        /// Broadcasts the registration request before subscribing to the FSM, tutorial scheduling,
        /// tutorial button and PEF completion messages. Unity calls OnEnable before Start for this
        /// component.
        /// </summary>
        private void OnEnable()
        {
            Messenger.Broadcast(ChallengeProviderRegistrationRequest, this);
            
            // Listen in, for which state is about to get entered
            Messenger.AddListener<Guid>("Fsm.OnStateEnteredEvent", ReactToStateEntered);
            
            // Listen in, for which state is about to get exited
            Messenger.AddListener<Guid>("Fsm.OnStateExitedEvent", ReactToStateExited);
            
            // Listen to schedule the FTUE operation
            Messenger.AddListener("MessengerEvents.MainMapStateSceduleMapOperations", ScheduleChallengeTutorialOperation); 
            
            // Listen to the FTUE button click
            Messenger.AddListener("OnChallengeTutorialClickButton", OnChallengeTutorialClickButton); 
            
            // Listen to the PEF Completed
            Messenger.AddListener("ChallengePefCompleted", OnChallengePefCompletedMessage);
        }

        private void Start()
        {
            // Entries that don't implement IChallengeProvider, null ones included, are skipped
            // without error.
            foreach (var provider in _challengeProviders)
            {
                var validProvider = provider as IChallengeProvider;
                if (validProvider != null)
                    _iChallengeProviders.Add(validProvider);
            }
        }
        
        /// <summary>
        /// Returns false at the first entry that isn't an IChallengeProvider; a null entry also
        /// fails, because 'is' is false for null. An empty list passes.
        /// </summary>
        private bool ValidateChallengeProviderCollection(List<UnityEngine.Object> providers)
        {
            foreach (var provider in providers)
            {
                if (!(provider is IChallengeProvider))
                    return false;   
            }
            return true;
        }

        public void RegisterIChallengeProvider(IChallengeProvider provider)
        {
            // The Contains check keeps repeated registration calls from adding the same provider
            // twice.
            if (!_iChallengeProviders.Contains(provider))
                _iChallengeProviders.Add(provider);
        }
        
        public void UnregisterIChallengeProvider(IChallengeProvider provider)
        {
            if (_iChallengeProviders.Contains(provider))
                _iChallengeProviders.Remove(provider);
        }
        
        /// <summary>
        /// Pairs each entry of the comparison snapshot with the baseline entry that has the same
        /// ChallengeId, and returns only positive gains. FirstOrDefault on this struct yields a
        /// default value whose ChallengeId is null, and the IsNullOrEmpty check treats that as a
        /// challenge absent from the baseline. Example: baseline {A:3, C:4} and current {A:5, B:2,
        /// C:1} give A:2 and B:2. C's -3 is dropped, and challenges found only in the baseline
        /// never appear.
        /// </summary>
        public IList<ChallengeProgress> GetCurrentChallengeProgressDeltas()
        {
            IList<ChallengeProgress> result = new List<ChallengeProgress>();
            
            if (IsEnabledAndUnlocked)
            {
                // There is nothing to compare while the comparison snapshot is empty, for example
                // before any listed update state has been exited.
                if (_progressReferenceSnapshot != null && _challengeProgressSnapshot != null && _challengeProgressSnapshot.Any())
                {
                    foreach (ChallengeProgress challengeProgress in _challengeProgressSnapshot)
                    {
                        int progressDelta = 0;

                        ChallengeProgress challengeProgressReferenceSnapshot = _progressReferenceSnapshot.FirstOrDefault(ch => ch.ChallengeId == challengeProgress.ChallengeId);
                        
                        if (!string.IsNullOrEmpty(challengeProgressReferenceSnapshot.ChallengeId))
                        {
                            // Same challenge, compare progresses
                            progressDelta = challengeProgress.Progress - challengeProgressReferenceSnapshot.Progress;
                        }
                        else
                        {
                            // New challenge, add all points
                            progressDelta = challengeProgress.Progress;
                        }
                        
                        // Add positive deltas
                        if (progressDelta > 0)
                        {
                            result.Add(new ChallengeProgress
                                       {
                                           ChallengeId  = challengeProgress.ChallengeId,
                                           Progress = progressDelta
                                       }
                                );                            
                        }
                    }
                }
            }
            return result;
        }
        
        /// <summary>
        /// Records the Id and GetProgress() of each enabled challenge from every provider, active
        /// and claimable-inactive alike. Union removes a challenge that both provider calls return,
        /// by the type's equality. Disabled challenges are left out, so a challenge disabled at the
        /// baseline but enabled later counts its full progress as new.
        /// </summary>
        private IList<ChallengeProgress> GetChallengesSnapshot()
        {
            IList<ChallengeProgress> result = new List<ChallengeProgress>();
            
            if (IsEnabledAndUnlocked)
            {
                foreach (IChallengeProvider provider in _iChallengeProviders)
                {
                    IEnumerable<Challenge> challenges = provider.GetActiveChallenges().Union(provider.GetClaimableInactiveChallenges());
                    foreach (var challenge in challenges)
                    {
                        if (challenge.Enabled) 
                        {
                            result.Add(new ChallengeProgress
                                       {
                                           ChallengeId = challenge.Id,
                                           Progress = challenge.GetProgress()
                                       });           
                        }   
                    }  
                }
            }
            return result;
        }
        
        /// <summary>
        /// Asks providers in list order and returns the first non-null match. Returns null when the
        /// feature is off or locked, or when no provider knows the id.
        /// </summary>
        private Challenge GetChallengeById(string id)
        {
            if (!IsEnabledAndUnlocked)
                return null;
            
            foreach (IChallengeProvider provider in _iChallengeProviders)
            {
                Challenge challengeResult = provider.GetChallengeById(id);
                if (challengeResult != null)
                    return challengeResult;        
            }
            
            return null;
        }
        
        public IEnumerable<Challenge> GetActiveChallenges()
        {
            if (!IsEnabledAndUnlocked)
                return new List<Challenge>();
            
            // SelectMany is deferred: the enabled check runs now, but providers are queried only
            // when the result is enumerated, so the result reflects the provider list at that
            // time.
            return _iChallengeProviders.SelectMany(ich => ich.GetActiveChallenges());
        }
        
        public IEnumerable<Challenge> GetInactiveButClaimableChallenges()
        {
            if (!IsEnabledAndUnlocked)
                return new List<Challenge>();
            
            return _iChallengeProviders.SelectMany(ich => ich.GetClaimableInactiveChallenges());
        }
        
        public IEnumerable<Challenge> GetAllChallenges()
        {
            if (!IsEnabledAndUnlocked)
                return new List<Challenge>();
            
            // Union drops challenges present in both sets, and ToList materializes the result,
            // unlike the two deferred queries it combines.
            return GetActiveChallenges().Union(GetInactiveButClaimableChallenges()).ToList();
        }
        
        private void ReactToStateEntered(Guid stateId)
        {
            // Only the first matching reference matters; break stops after one snapshot even if
            // the id is listed twice.
            foreach (GuidReference challengesUpdateReference in _referenceSnapshotStates)
            {
                if (challengesUpdateReference.Id == stateId)
                {
                    _progressReferenceSnapshot = GetChallengesSnapshot();
                    break;
                }    
            }
        }
        
        private void ReactToStateExited(Guid stateId)
        {
            foreach (GuidReference challengesUpdateReference in _updateChallengesStates)
            {
                if (challengesUpdateReference.Id == stateId)
                {
                    _challengeProgressSnapshot = GetChallengesSnapshot();
                    break;
                }    
            }
        }
        
        /// <summary>
        /// Used for both snapshots and the returned deltas: Progress is an absolute value in a
        /// snapshot and a gain in a delta.
        /// </summary>
        public struct ChallengeProgress
        {
            public string ChallengeId;
            public int Progress;
        }

        /// <summary>
        /// Read from config on every access, so a changed config value takes effect at the next
        /// query.
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                bool result = false;
                SyleRex.TG.TGConfig.TryGetBool(_featureEnabledPath, out result, false);
                return result;
            }
        }
        
        public bool IsEnabledAndUnlocked
        {
            get
            {
                return IsEnabled && IsUnlockLevelReached;
            }
        
        }

        /// <summary>
        /// True only at the unlock level itself: with an unlock level of 10 it holds at level 10
        /// but not at 11.
        /// </summary>
        public bool IsEnabledAndUnlockLevelExact
        {
            get
            {
                return IsEnabled && IsUnlockLevelExactly;
            }
        
        }

        /// <summary>
        /// With an unlock level of 0, IsUnlockLevelReached holds for any non-negative current
        /// level.
        /// </summary>
        public int UnlockLevel
        {
            get
            {
                int result = 0;
                SyleRex.TG.TGConfig.TryGetInt(_featureLevelUnlockPath, out result, 0);
                return result;
            }
        }
        
        public bool IsUnlockLevelReached
        {
            get
            {
                return ApiManager.Instance.CurrentLevel >= UnlockLevel;
            }
        }

        public bool IsUnlockLevelExactly
        {
            get
            {
                return ApiManager.Instance.CurrentLevel == UnlockLevel;
            }
        }
        
        private const string _featureRootPath       = "features.challenges";
        private const string _featureEnabledPath    = "features.challenges.enabled";
        private const string _featureLevelUnlockPath = "features.challenges.unlock_level";

        const string challengesPath    = "features.challenges.challenges";
        public const string tutorialChallengesPath    = "features.challenges.challenges.tutorial_challenges";

        #region NON - API  (MISC)
        
        public Sprite GetChallengeTargetIcon(Challenge ch)
        {
            // A null Type falls back to the "RegionalFirstTry" key. Returns null when no map is
            // assigned or the key has no entry.
            string id = ch.Type ?? "RegionalFirstTry";
            if (chalDataMap != null)
            {
                var map = chalDataMap.Map;
                Sprite result;
                if (map.TryGetValue(id, out result))
                {
                    return result;
                }
            }
            return null;
        }
        #endregion NON - API  (MISC)
        /// <summary>
        /// True only when the feature is enabled, the player is exactly at the unlock level, and
        /// the seen flag in user data is still false.
        /// </summary>
        private bool IsNeedToShowChallengeMapTutorial()
        {
            if(IsEnabledAndUnlockLevelExact && !ApiManager.Instance.UserData.isChallengeTutorialSeen)
            {
                return true;    
            }
            return false;
        }
        
        /// <summary>
        /// Runs on the map's schedule message. Instead of starting the tutorial directly, it wraps
        /// DoTryToShowMapTutorial in a flow operation with the ChallengeTutorial priority and
        /// broadcasts it to the map state.
        /// </summary>
        private void ScheduleChallengeTutorialOperation()
        {
            Debug.LogFormat("<color=green> Challenge Tutorial ScheduleChallengeTutorialOperation() </color>");
            if (IsNeedToShowChallengeMapTutorial())
            {
                CoroutineFlowOperation operation = new CoroutineFlowOperation(
                    DoTryToShowMapTutorial(), RegionManager.GetFlowPriority(MapFlowPriorityType.ChallengeTutorial),
                    "ScheduleChallengeTutorialOperation", MonoService<RegionManager>.Instance
                );
                Messenger.Broadcast<FlowOperationBase>("MessengerEvents.MainMapStateAddOperation", operation);
            }
        }
        
        /// <summary>
        /// The sequence runs as a coroutine on the RegionManager instance. UI input stays off for
        /// the whole run, except where the sequence itself re-enables it, and is turned back on one
        /// frame after the sequence ends.
        /// </summary>
        private IEnumerator DoTryToShowMapTutorial()
        {
            Debug.LogFormat("<color=green> Challenge Tutorial Start </color>");
                
            // Re-entry guard: if a tutorial is already running, this run ends at once without
            // touching input.
            if (isChallengeTutorialActive) { yield break; }
            isChallengeTutorialActive = true;
            
            ControlAssistant.main.DisableUIInput();
            
            yield return MonoService<RegionManager>.Instance.StartCoroutine(DoMapChallengeTutorialSequence());
            
            isChallengeTutorialActive = false;

            Debug.LogFormat("<color=green> Challenge Tutorial ENDED OK </color>");

            yield return null;
            ControlAssistant.main.EnableUIInput();
        }
        
        public void OnChallengeTutorialClickButton()
        {
            Debug.LogFormat("<color=green> Challenge Tutorial Button Pressed. OnChallengeTutorialClickButton() </color>");
            // Only sets the static flag; WaitForChallengeTutorialClick polls it each frame.
            onChallengeTutorialButtonClicked = true;
        }
        /// <summary>
        /// Opens UI input so the tutorial button can be pressed, polls the flag once per frame,
        /// then closes input again. Callers must reset the flag first, because it stays true after
        /// a click.
        /// </summary>
        private IEnumerator WaitForChallengeTutorialClick()
        {
            ControlAssistant.main.EnableUIInput();
            // Wait for Challenge Tutorial  Click
            while (!onChallengeTutorialButtonClicked)
            {
                yield return null;
            }
            ControlAssistant.main.DisableUIInput();
        }

        public void OnChallengePefCompletedMessage()
        {
            Debug.LogFormat("<color=green> Challenge pef completed detected FTUE </color>");
            onChallengePefCompleted = true;
        }
        
        /// <summary>
        /// Polls once per frame with no timeout, so the sequence keeps waiting for as long as the
        /// completion message doesn't arrive.
        /// </summary>
        private IEnumerator WaitForChallengePefCompleted()
        {
            // Wait for Challenge pef completion
            while (!onChallengePefCompleted)
            {
                yield return null;
            }
        }
        
        /// <summary>
        /// -1 outside the sequence; it holds the current step index while a step is shown and is
        /// reset to -1 at the end.
        /// </summary>
        public static int currentTutorialStep = -1;
        
        public static int GetCurrentTutorialStep()
        {
            return currentTutorialStep;
        }
        

        /// <summary>
        /// True while step 0 or step 1 is showing.
        /// </summary>
        public static bool InTutorialLockoutStep
        {
            get { return currentTutorialStep == 0 || currentTutorialStep == 1; }
        }


        /// <summary>
        /// Marks the tutorial as seen and saves before showing anything, so it will not be offered
        /// again even if the run is interrupted. It then waits for any QuitGame dialog or popup to
        /// close and shows each step prefab of the tutorial in turn. Start and end analytics events
        /// bracket the run, each reporting the current level minus one.
        /// </summary>
        IEnumerator DoMapChallengeTutorialSequence()
        {
            currentTutorialStep = -1;   // <0 Should be ignored
            
            MonoService<AnalyticsAssistant>.Instance.RegisterEventMonitor<FtueEventMonitor>(
                FtueEventMonitor.FtueEventArgs.Create("Challenge", CharmKingEventMonitor.EventActionType.Start, null, 1, ApiManager.Instance.CurrentLevel-1));
            
            // Make sure we see the tutorial only one time
            ApiManager.Instance.UserData.isChallengeTutorialSeen = true;
            ApiManager.Instance.SaveLocal();

            yield return null;

            bool popui = false;
            
            Dialog topUI = UIAssistant.main.CurrentDialog;
            Dialog pop = UIAssistant.main.CurrentPopup;

            // A named popup takes precedence over the current dialog, and the wait loop below then
            // polls popups instead of dialogs.
            if (UIAssistant.Instance.isThereAnyPopup() && pop != null && !string.IsNullOrEmpty(pop.Name))
            {
                topUI = pop;
                popui = true;
            }

            if ( topUI != null)
            {
                // Input is enabled so the player can close the QuitGame dialog, and disabled again
                // once that dialog is no longer on top.
                ControlAssistant.main.EnableUIInput();

                // Wait for the quit dialog to close
                while ( topUI != null && topUI.Name.Contains("QuitGame") )
                {
                    if (popui)
                    {
                        topUI = UIAssistant.main.CurrentPopup;
                    }
                    else
                    {
                        topUI = UIAssistant.main.CurrentDialog;
                    }
                    yield return null;
                }
                
                ControlAssistant.main.DisableUIInput();
            }
            
            isChallengeTutorialActive = true;
            
            TM.Desc tutorial =  TM.Instance.ChallengeCloudTutorial;

            float fadeDuration = 0.2f;
            // The step count comes from the tutorial description. The switch below positions only
            // steps 0 to 2, so any further steps keep their prefab layout.
            for (int i=0; i<tutorial.steps.Count; ++i)
            {
                currentTutorialStep = i;
                
                // At step index 2 the refresh message is broadcast before that step's visual is
                // created.
                if (currentTutorialStep == 2)
                {
                    Messenger.Broadcast("RefreshChallengeDialogContents");
                }
                
                var step = tutorial.steps[i];
                string tutorialCanvasTag = "UITutorial";

                Debug.LogFormat("<color=green> Challenge Tutorial show step = </color>" + (i+1) + " out of " + tutorial.steps.Count);
                // The scene must contain an object tagged UITutorial, and each step prefab must
                // carry a CanvasGroup, because both are used without null checks.
                GameObject stepVisual = GameObject.Instantiate(step.prefab);
                stepVisual.transform.SetParent(GameObject.FindGameObjectWithTag(tutorialCanvasTag).transform, false);   // position plus scale stay the same as in prefab, no matter where it is placed.

                CanvasGroup canvasGroup = stepVisual.GetComponent<CanvasGroup>();
                // Starts invisible so it can be positioned before FadeIn reveals it.
                canvasGroup.alpha = 0;

                switch (i)
                {
                    case 0:
                        // Each case tries a primary target name and falls back to a second one
                        // when the first object or the darkener is missing.
                        bool placed = TargetTutorialPosition(stepVisual, "challenge_ftue_step_1_target");
                        if (!placed)
                        {
                            TargetTutorialPosition(stepVisual, "Claude_holder");
                        }
						yield return null;		// advance one frame so that layout changes actually take effect on objects in screen space
                        RefreshDarkenerAfterMove(stepVisual);
                        break;
                    case 1:
                        placed = TargetTutorialPosition(stepVisual, "UnlockTutorialChallengeTile(Clone)");
                        if (!placed)
                        {
                            TargetTutorialPosition(stepVisual, "ClaudeChallenge_Insert(Clone)");
                        }
						yield return null;		// advance one frame so that layout changes actually take effect on objects in screen space
                        RefreshDarkenerAfterMove(stepVisual);
                        break;
                    case 2:
                        // Step 2 waits two extra frames after the refresh broadcast above before
                        // it positions the hole.
                        yield return null;
                        yield return null;
                        
                        
                        TargetTutorialPosition(stepVisual, "ClaudeChallenge_Insert(Clone)");
                        yield return null;
                        RefreshDarkenerAfterMove(stepVisual);
                        break;
                }

                AudioAssistant.Shot("Dialog");
                

                yield return StartCoroutine(FadeIn(canvasGroup, fadeDuration));

                Animator anim = GetComponentInChildren<Animator>();
                if (anim != null)
                {
                    anim.Play("Tip");
                }
                yield return null;
                
                // Wait for Challenge Tutorial button click
                onChallengeTutorialButtonClicked = false;
                Debug.LogFormat("<color=green> Challenge waiting for Tutorial Click </color>");
                yield return StartCoroutine(WaitForChallengeTutorialClick());

                // Step 1 hands control to the player. Its visual is faded out and destroyed early,
                // input is enabled, and the sequence waits for the PEF completion message before
                // continuing with input disabled. Setting stepVisual to null makes the shared
                // cleanup below skip this step.
                if(i == 1)
                {
                    ControlAssistant.main.EnableUIInput();
                    
                    yield return new WaitForSeconds(0.5f);
                    
                    yield return StartCoroutine(FadeOut(canvasGroup, fadeDuration));
                    GameObject.Destroy(stepVisual);
                    stepVisual = null;

                    // Wait for Challenge to complete
                    Debug.LogFormat("<color=green> Challenge waiting for pef completion </color>");
                    // Reset just before waiting, so a completion message from earlier cannot skip
                    // this wait.
                    onChallengePefCompleted = false;
                    yield return StartCoroutine(WaitForChallengePefCompleted());
                    
                    yield return new WaitForSeconds(0.5f);
                    ControlAssistant.main.DisableUIInput();
                }


				// Shared cleanup for the other steps. FadeOut turns input off during the fade and
				// back on when it finishes.
				if (stepVisual != null)
				{
	                yield return StartCoroutine(FadeOut(canvasGroup, fadeDuration));
				}
				if (stepVisual != null)
				{
	                GameObject.Destroy(stepVisual);
				}                
            }
            
            MonoService<AnalyticsAssistant>.Instance.RegisterEventMonitor<FtueEventMonitor>(
                FtueEventMonitor.FtueEventArgs.Create("Challenge", CharmKingEventMonitor.EventActionType.End, null, 1, ApiManager.Instance.CurrentLevel-1));
            
            Debug.LogFormat("<color=green> Challenge FTUE exiting....</color>");
            currentTutorialStep = -1;
            isChallengeTutorialActive = false;
            yield return null;
        }

        /// <summary>
        /// Called one frame after each repositioning, so the darkener updates from the hole's
        /// settled position.
        /// </summary>
        private void RefreshDarkenerAfterMove(GameObject stepVisual)
        {
            BackgroundDarkener darkener = stepVisual.GetComponentInChildren<BackgroundDarkener>();
            if (darkener != null)
            {
				darkener.UpdateDarkener();
            }
        }
        
        /// <summary>
        /// Moves the darkener's hole to the target's x and y while keeping the hole's own z.
        /// Returns false when the target or the darkener is missing, so callers can try another
        /// name. With sameSpace false, the target's world position is projected through the current
        /// level camera to screen space and then through MapUICamera back into world space. If that
        /// camera isn't found, nothing moves but true is still returned.
        /// </summary>
        private bool TargetTutorialPosition(GameObject stepVisual, string targetGameObjectName, bool sameSpace = true)
        {
            GameObject targetGameObject = GameObject.Find(targetGameObjectName);
            if (targetGameObject == null || stepVisual == null)
            {
                return false;
            }
            
            BackgroundDarkener darkener = stepVisual.GetComponentInChildren<BackgroundDarkener>();
            if (darkener == null)
            {
                return false;
            }
            
            Transform holeTransform = darkener.holeRectTransform.transform;
            
            Debug.LogFormat("<color=green> TargetTutorialPosition </color>" + stepVisual.name + "  "  + targetGameObjectName);
            
            if (sameSpace)
            {
                Vector3 pos = holeTransform.position;
                pos.x = targetGameObject.transform.position.x;
                pos.y = targetGameObject.transform.position.y;
                holeTransform.position = pos;
            }
            else
            {
                GameObject uiCameraObj = GameObject.Find("MapUICamera");
                Camera levelCamera = RegionManager.Instance.CurrentCamera;
                if (uiCameraObj != null)
                {
                    Camera uiCamera = uiCameraObj.GetComponent<Camera>();
                    Vector3 worldPos = levelCamera.WorldToScreenPoint(targetGameObject.transform.position);
                    worldPos = uiCamera.ScreenToWorldPoint(worldPos);
            
                    Vector3 pos = holeTransform.position;
                    pos.x = worldPos.x;
                    pos.y = worldPos.y;
                    holeTransform.position = pos;
                } 
            }
            return true;
        }

        /// <summary>
        /// normalizedTime counts elapsed seconds; dividing it by fadeDuration gives 0 to 1, and
        /// Mathf.Lerp clamps any overshoot. Example: a 0.2 s fade at 60 fps (deltaTime about
        /// 0.0167) runs 12 to 13 frames, and the last frame lands at alpha 1. A fadeDuration of 0
        /// skips the loop and leaves alpha unchanged.
        /// </summary>
        public static IEnumerator FadeIn(CanvasGroup canvasGroup, float fadeDuration)
        {
            //Fade in
            float normalizedTime = 0;
            
            while (normalizedTime < fadeDuration)
            {
                normalizedTime += Time.deltaTime;
                canvasGroup.alpha = Mathf.Lerp(0f, 1f, normalizedTime / fadeDuration);
                yield return null;
            }
        }
        
        /// <summary>
        /// Same timing as FadeIn, run from alpha 1 to 0. UI input is disabled for the duration and
        /// enabled when the fade completes, whatever its state was before the call.
        /// </summary>
        public static IEnumerator FadeOut(CanvasGroup canvasGroup, float fadeDuration)
        {
            ControlAssistant.main.DisableUIInput();
            
            //Fade out
            float normalizedTime = 0;
            
            while (normalizedTime < fadeDuration)
            {
                normalizedTime += Time.deltaTime;
                canvasGroup.alpha = Mathf.Lerp(1f, 0f, normalizedTime / fadeDuration);
                yield return null;
            }
            
            ControlAssistant.main.EnableUIInput();
        }   
        #endregion NON - API
    }
}
