/*
 * Extends PlayMusicTrack so that the track is chosen from Animator parameters rather than fixed.
 * TrackToPlay walks SelectionAttributes in order and returns the track of the first entry whose
 * named parameter passes its comparison; otherwise it falls back to the base MusicTrack. Each
 * attribute holds one float threshold, which it compares against a float, int or bool parameter
 * value. The base class calls TrackToPlay at enter, delayed update and exit, so the choice
 * reflects the parameter values at that moment.
 */
using System;

using UnityEngine;

public class SelectAndPlayMusicTrack : PlayMusicTrack {
	[Serializable]
	public class SelectionAttribute {
		public enum EqualityOperators {
			Equal,
			NotEqual,
			GreaterThan,
			GreaterThanOrEqualTo,
			LessThan,
			LessThanOrEqualTo,
		};

		public string MusicTrack;
		public string ParameterName;
		public EqualityOperators Operator;
		public float ComparisonValue;


		/// <summary>
		/// Equal and NotEqual use exact float equality, so values that differ only by rounding do
		/// not count as equal.
		/// </summary>
		public bool Compare(float value) {
			switch(Operator) {
				case EqualityOperators.Equal: return value == ComparisonValue;
				case EqualityOperators.NotEqual: return value != ComparisonValue;
				case EqualityOperators.GreaterThan: return value > ComparisonValue;
				case EqualityOperators.GreaterThanOrEqualTo: return value >= ComparisonValue;
				case EqualityOperators.LessThan: return value < ComparisonValue;
				case EqualityOperators.LessThanOrEqualTo: return value <= ComparisonValue;
			}
			// Only reached if Operator holds a value outside the declared operators.
			return false;
		}

		/// <summary>
		/// The int is promoted to float before comparing. For example, 3 with GreaterThan and 2.5
		/// gives true.
		/// </summary>
		public bool Compare(int value) {
			switch(Operator) {
				case EqualityOperators.Equal: return value == ComparisonValue;
				case EqualityOperators.NotEqual: return value != ComparisonValue;
				case EqualityOperators.GreaterThan: return value > ComparisonValue;
				case EqualityOperators.GreaterThanOrEqualTo: return value >= ComparisonValue;
				case EqualityOperators.LessThan: return value < ComparisonValue;
				case EqualityOperators.LessThanOrEqualTo: return value <= ComparisonValue;
			}
			return false;
		}

		public bool Compare(bool value) {
			int _value = value ? (1) : (0);
			// A threshold above 0.5 counts as true, so 1 means true while 0 or 0.5 mean false.
			// Both sides are then compared as 0 or 1, so GreaterThan holds only for true against
			// false.
			int _comparisonValue = ComparisonValue > 0.5f ? (1) : (0);
			switch(Operator) {
				case EqualityOperators.Equal: return _value == _comparisonValue;
				case EqualityOperators.NotEqual: return _value != _comparisonValue;
				case EqualityOperators.GreaterThan: return _value >  _comparisonValue;
				case EqualityOperators.GreaterThanOrEqualTo: return _value >= _comparisonValue;
				case EqualityOperators.LessThan: return _value < _comparisonValue;
				case EqualityOperators.LessThanOrEqualTo: return _value <= _comparisonValue;
			}
			return false;
		}
	}

	public SelectionAttribute[] SelectionAttributes;

	protected override string TrackToPlay(Animator animator) {
		// Array order sets priority: the first passing entry wins, and later entries are never
		// checked.
		for(int i = 0; i < SelectionAttributes.Length; i ++) {
			// Parameters are tried as float, then int, then bool or trigger. A name the animator
			// lacks matches no branch and is skipped.
			if(animator.HasFloat(SelectionAttributes[i].ParameterName)) {
				if(SelectionAttributes[i].Compare(animator.GetFloat(SelectionAttributes[i].ParameterName))) {
					return SelectionAttributes[i].MusicTrack;
				}
			} else if(animator.HasInteger(SelectionAttributes[i].ParameterName)) {
				if(SelectionAttributes[i].Compare(animator.GetInteger(SelectionAttributes[i].ParameterName))) {
					return SelectionAttributes[i].MusicTrack;
				}
			} else if(animator.HasBool(SelectionAttributes[i].ParameterName) || animator.HasTrigger(SelectionAttributes[i].ParameterName)) {
				// Triggers are read through GetBool, so a set trigger compares as true.
				if(SelectionAttributes[i].Compare(animator.GetBool(SelectionAttributes[i].ParameterName))) {
					return SelectionAttributes[i].MusicTrack;
				}
			}
		}
		// Used when the array is empty or no entry matches.
		return MusicTrack;
	}
}
