/*
 * Counts level starts as progress toward a single goal of one, with a reward of five gold.
 * Activate subscribes ReactToPlayLevel to the level-started message and Deactivate unsubscribes
 * it. The handler raises progress and, once progress reaches the largest goal, unsubscribes,
 * clears the active flag and raises the completed event. _isActive mirrors whether the listener is
 * registered, so every add and remove checks it first.
 */
using System;
using System.Linq;
using ChallengeSystem;
using SharedCore;
using UnityEngine;

namespace ChallengeSystem {
	public class PlayALevelMockChallenge : Challenge {
		#region Fields

		/// <summary>
		/// True exactly while ReactToPlayLevel is subscribed to the level-started message.
		/// </summary>
		private bool _isActive;
		/// <summary>
		/// Number of level starts seen while subscribed; it is not clamped here, and GetProgress
		/// clamps it instead.
		/// </summary>
		private int progress;
		/// <summary>
		/// Must stay non-empty, because several methods call Max on it, which throws on an empty
		/// list.
		/// </summary>
		private System.Collections.Generic.List<int> _goals = new System.Collections.Generic.List<int> {
			1
		};

		#endregion


		#region Constructors

		/// <summary>
		/// Creates an instance.
		/// </summary>
		/// <param name="challengeData"></param>
		/// <param name="claimChallengeRewardDelegate"></param>
		public PlayALevelMockChallenge(
			ChallengeParsedData challengeData,
			Func<Challenge, int, System.Collections.Generic.IEnumerable<RewardData>> claimChallengeRewardDelegate)
			: base(challengeData, claimChallengeRewardDelegate, "foo") {
			// Progress counts level starts only while the challenge is active; the listener is
			// registered on activation.
		}

		~PlayALevelMockChallenge() {
			if (_isActive) {
				Messenger.RemoveListener(SessionAssistantEvents.OnLevelStarted, ReactToPlayLevel);
			}
		}

		#endregion

		#region Constructors

		public static PlayALevelMockChallenge CreateActive(
			GameObject challengeTilePrefab,
			string levelId,
			Func<Challenge, System.Collections.Generic.IEnumerable<bool>> rewardClaimedStatusesGetter,
			Func<Challenge, int, System.Collections.Generic.IEnumerable<RewardData>> claimChallengeRewardDelegate) {
			// Enabled is true here, which is the only difference from CreateClosed; the Id is the
			// fixed prefix plus levelId, so "L12" gives "PlayALevelMockChallenge_L12".
			var challengeData = new ChallengeParsedData {
				ChallengeTilePrefab = challengeTilePrefab,
				Enabled = true,
				Flow = null,
				Id = "PlayALevelMockChallenge_" + levelId,
				RewardData = new System.Collections.Generic.List<System.Collections.Generic.List<RewardData>> {
					new System.Collections.Generic.List<RewardData> {
						new RewardData {
						Amount = 5,
						Type = RewardType.gold
						}
					}
				}
			};
			return new PlayALevelMockChallenge(
				challengeData,
				claimChallengeRewardDelegate);
		}


		/// <summary>
		/// Creates closed level challenge ( disabled and not tutorial ) so that it won't affect game state.
		/// </summary>
		/// <returns>The closed.</returns>
		/// <param name="challengeTilePrefab">Challenge tile prefab.</param>
		/// <param name="levelId">Level identifier.</param>
		/// <param name="rewardClaimedStatusesGetter">Reward claimed statuses getter.</param>
		/// <param name="claimChallengeRewardDelegate">Claim challenge reward delegate.</param>
		public static PlayALevelMockChallenge CreateClosed(
			GameObject challengeTilePrefab,
			string levelId,
			Func<Challenge, System.Collections.Generic.IEnumerable<bool>> rewardClaimedStatusesGetter,
			Func<Challenge, int, System.Collections.Generic.IEnumerable<RewardData>> claimChallengeRewardDelegate) {
			var challengeData = new ChallengeParsedData {
				ChallengeTilePrefab = challengeTilePrefab,
				Enabled = false,
				Flow = null,
				Id = "PlayALevelMockChallenge_" + levelId,
				RewardData = new System.Collections.Generic.List<System.Collections.Generic.List<RewardData>> {
					new System.Collections.Generic.List<RewardData> {
						new RewardData {
						Amount = 5,
						Type = RewardType.gold
						}
					}
				}
			};
			return new PlayALevelMockChallenge(
				challengeData,
				claimChallengeRewardDelegate);
		}

		#endregion

		#region Public methods

		public override bool IsActive {
			get { return _isActive; }

		}

		public override bool GetCompleteStatus() {
			// With goals {1}, a progress of 0 gives false and a progress of 1 or more gives true.
			return progress >= _goals.Max();
		}

		public override System.Collections.Generic.List<int> GetGoals() {
			// Returns the field itself, so a caller that edits the list changes the goals this
			// object checks against.
			return _goals;
		}

		public override System.Collections.Generic.List<bool> GetRewardUnlockedStatuses() {
			// One entry per goal, true once progress reaches that goal; progress 1 with goals {1}
			// gives [true].
			System.Collections.Generic.List<bool> statuses = new System.Collections.Generic.List<bool> (_goals.Count);
			for (int i = 0; i < _goals.Count; i++) {
				statuses.Add(progress >= _goals[i]);
			}
			return statuses;
		}

		public override int GetProgress() {
			// Clamped to the largest goal, so a progress of 3 against goals {1} reports 1.
			return Mathf.Min(progress, _goals.Max());
		}

		public override bool Activate(ChallengeUserDataController.CachedChallengeData cachedChallengeData) {
			// The guard keeps a second Activate from adding the handler twice; the call always
			// returns true.
			if (!_isActive) {
				Messenger.AddListener(SessionAssistantEvents.OnLevelStarted, ReactToPlayLevel);
			}
			_isActive = true;
			return _isActive;
		}

		public override void Deactivate() {
			// Removing only when active avoids removing a listener that was never added.
			if (_isActive) {
				Messenger.RemoveListener(SessionAssistantEvents.OnLevelStarted, ReactToPlayLevel);
			}
			_isActive = false;
		}

		public override System.Collections.Generic.List<ChallengeProgressType> GetGoalTypes() {
			var challengeProgressTypes= new System.Collections.Generic.List<ChallengeProgressType>();

			foreach (var g in _goals) {
				challengeProgressTypes.Add(ChallengeProgressType.PassLevelFirstTry);
			}

			return challengeProgressTypes;
		}

		#endregion
		#region Private methods

		private void ReactToPlayLevel() {
			// With goals {1}, the first level start raises progress from 0 to 1, which meets the
			// maximum, so the listener is removed, the challenge goes inactive and completion is
			// raised once.
			progress++;
			if (progress >= _goals.Max()) {
				if (_isActive) {
					Messenger.RemoveListener(SessionAssistantEvents.OnLevelStarted, ReactToPlayLevel);
				}
				_isActive = false;
				InvokeOnChallengeCompleted();
			}
		}

		#endregion
	}
}
