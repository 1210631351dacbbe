/*
 * Reports a fixed one-goal tutorial challenge that is always complete and closed: goal 1, progress
 * 1, one reward unlocked but not yet claimed. IsActive stays false since nothing in this class
 * sets _isActive, and Deactivate does nothing.
 */
using ChallengeSystem;
using System;
using System.Collections;
using System.Collections.Generic;

namespace ChallengeSystem {
	public class TutorialChallenge : Challenge {
		#region Fields

		private bool _isActive;

		/// <summary>
		/// GetGoals and GetGoalTypes return these same instances on every call, so edits made by a
		/// caller persist.
		/// </summary>
		System.Collections.Generic.List<int> _cachedGoals = new System.Collections.Generic.List<int> {
			1
		};
		System.Collections.Generic.List<ChallengeProgressType> _cachedGoalTypes = new System.Collections.Generic.List<ChallengeProgressType> {
			ChallengeProgressType.Tutorial
		};
		#endregion

		#region Constructors

		/// <summary>
		/// Creates an instance.
		/// </summary>
		/// <param name="challengeData"></param>
		/// <param name="claimChallengeRewardDelegate"></param>
		public TutorialChallenge(
			ChallengeParsedData challengeData,
			Func<Challenge, int, System.Collections.Generic.IEnumerable<RewardData>> claimChallengeRewardDelegate)
			: base(challengeData, claimChallengeRewardDelegate, string.Empty) {
		}

		#endregion
		#region Public methods

		public override bool IsActive {
			get { return _isActive; }

		}

		public override bool GetCompleteStatus() {
			// Complete regardless of state, matching progress 1 against goal 1.
			return true;
		}

		public override System.Collections.Generic.List<int> GetGoals() {
			return _cachedGoals;
		}

		public override System.Collections.Generic.List<ChallengeProgressType> GetGoalTypes() {
			return _cachedGoalTypes;
		}

		public override int GetProgress() {
			return 1;
		}

		public override void Deactivate() {
		}

		public override bool IsClosed {
			get { return true; }
		}

		#endregion

		/// <summary>
		/// A fresh list on each call, with one entry matching the single goal.
		/// </summary>
		public override System.Collections.Generic.List<bool> GetRewardClaimedStatuses() {
			return new System.Collections.Generic.List<bool> {
				false
			};
		}

		public override System.Collections.Generic.List<bool> GetRewardUnlockedStatuses() {
			return new System.Collections.Generic.List<bool> {
				true
			};
		}
	}
}
