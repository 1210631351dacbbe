/*
 * Picks the sound for an animator state from Animator parameters. SoundToPlay goes through
 * SelectionAttributes in order. For each entry it finds the parameter's type by name, reads the
 * value and tests it with the entry's operator against ComparisonValue. The first entry that
 * passes supplies the sound name; if none passes, the base SoundClip is used.
 */
using JetBrains.Annotations;
using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class SelectAndPlaySound : PlaySound
{
	[System.Serializable]
	public class SelectionAttribute
	{
		public enum EqualityOperators
		{
			Equal,
			NotEqual,
			GreaterThan,
			GreaterThanOrEqualTo,
			LessThan,
			LessThanOrEqualTo
		}

		public string SoundName;
		public string ParameterName;
		public EqualityOperators Operator;
		public float ComparisonValue;

		/// <summary>
		/// Equal and NotEqual use exact float equality, so 0.1f + 0.2f may not equal a
		/// ComparisonValue of 0.3.
		/// </summary>
		public bool Compare(float value)
		{
			switch (Operator) {
				case EqualityOperators.Equal:
					return value == ComparisonValue;
				case EqualityOperators.NotEqual:
					return value != ComparisonValue;
				case EqualityOperators.GreaterThan:
					return value > ComparisonValue;
				case EqualityOperators.GreaterThanOrEqualTo:
					return value >= ComparisonValue;
				case EqualityOperators.LessThan:
					return value < ComparisonValue;
				case EqualityOperators.LessThanOrEqualTo:
					return value <= ComparisonValue;
			}

			// Any operator value outside the enum yields false.
			return false;
		}

		/// <summary>
		/// The int is compared after conversion to float, so ComparisonValue 2.5 with GreaterThan
		/// passes for 3 and fails for 2.
		/// </summary>
		public bool Compare(int value)
		{
			switch (Operator) {
				case EqualityOperators.Equal:
					return value == ComparisonValue;
				case EqualityOperators.NotEqual:
					return value != ComparisonValue;
				case EqualityOperators.GreaterThan:
					return value > ComparisonValue;
				case EqualityOperators.GreaterThanOrEqualTo:
					return value >= ComparisonValue;
				case EqualityOperators.LessThan:
					return value < ComparisonValue;
				case EqualityOperators.LessThanOrEqualTo:
					return value <= ComparisonValue;
			}

			return false;
		}

		public bool Compare(bool value)
		{
			// The bool becomes 1 or 0, and ComparisonValue counts as true only above 0.5. Example:
			// true with Equal and ComparisonValue 0.7 gives 1 == 1, which passes.
			float valueTest = value ? 1 : 0;
			float testValue = ComparisonValue > 0.5 ? 1 : 0;

			switch (Operator) {
				case EqualityOperators.Equal:
					return valueTest == testValue;
				case EqualityOperators.NotEqual:
					return valueTest != testValue;
				case EqualityOperators.GreaterThan:
					return valueTest > testValue;
				case EqualityOperators.GreaterThanOrEqualTo:
					return valueTest >= testValue;
				case EqualityOperators.LessThan:
					return valueTest < testValue;
				case EqualityOperators.LessThanOrEqualTo:
					return valueTest <= testValue;
			}

			return false;
		}
	}

	public SelectionAttribute[] SelectionAttributes;

	public SelectAndPlaySound() : base()
	{
	}

	/// <summary>
	/// Sets the inherited looping options: looping on, with duplicates not allowed.
	/// </summary>
	public void Reset()
	{
		loop = true;
		loopAllowDuplicates = false;
	}

	protected override string SoundToPlay(Animator animator)
	{
		for (int a = 0; a < SelectionAttributes.Length; a++) {
			// Types are tried as float, then int, then bool or trigger; an entry whose parameter
			// is missing is skipped.
			if (animator.HasFloat(SelectionAttributes[a].ParameterName)) {
				if (SelectionAttributes[a].Compare(animator.GetFloat(SelectionAttributes[a].ParameterName))) {
					return SelectionAttributes[a].SoundName;
				}
			} else if (animator.HasInteger(SelectionAttributes[a].ParameterName)) {
				if (SelectionAttributes[a].Compare(animator.GetInteger(SelectionAttributes[a].ParameterName))) {
					return SelectionAttributes[a].SoundName;
				}
			} else if (animator.HasBool(SelectionAttributes[a].ParameterName) || animator.HasTrigger(SelectionAttributes[a].ParameterName)) {
				if (SelectionAttributes[a].Compare(animator.GetBool(SelectionAttributes[a].ParameterName))) {
					return SelectionAttributes[a].SoundName;
				}
			}
		}

		// No entry matched, so the base clip is the default.
		return SoundClip;
	}
}
