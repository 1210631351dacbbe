/*
 * Defines inspector-editable conditions, each an operator and a right-hand value, and groups them
 * into associations that pair a condition list with a UnityEvent. A comparer component reads one
 * value from GetComparisonValue, which subclasses must override. It runs on enable or from the
 * inspector button. Each association's callbacks are invoked when every one of its conditions
 * passes against that value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using Sirenix.OdinInspector;

namespace SharedCore.InspectorComparors
{
	[Serializable]
	public class BaseInspectorCondition<T>
	{
		/// <summary>
		/// Only the string condition handles Contains and IsContainedBy. Numeric conditions return
		/// false for them through their default case. The bool condition supports only the two
		/// equality operators.
		/// </summary>
		public enum Operator
		{
			EqualTo,
			NotEqualTo,

			GreaterThan,
			GreaterThanOrEqualTo,

			LessThan,
			LessThanOrEqualTo,

			Contains,
			IsContainedBy
		}

		[Tooltip("The operator to apply to evaluate the condition.")]
		public Operator conditionOperator;
		[Tooltip("The value on the right side of the comparison. E.g., [value from other source] > 3")]
		public T value;

		/// <summary>
		/// The base always fails, so only the typed subclasses can pass.
		/// </summary>
		public virtual bool Evaluate(T compareAgainst)
		{
			return false;
		}
	}

	[Serializable]
	public class FloatInspectorCondition : BaseInspectorCondition<float>
	{
		public override bool Evaluate (float compareAgainst)
		{
			switch (conditionOperator)
			{
				case FloatInspectorCondition.Operator.EqualTo:
				// Exact comparison with no tolerance, so a computed value can miss a stored one by
				// rounding.
				return (compareAgainst == value);

				case FloatInspectorCondition.Operator.NotEqualTo:
				return !(compareAgainst == value);

				case FloatInspectorCondition.Operator.GreaterThan:
				return (compareAgainst > value);

				case FloatInspectorCondition.Operator.GreaterThanOrEqualTo:
				return (compareAgainst >= value);

				case FloatInspectorCondition.Operator.LessThan:
				return (compareAgainst < value);

				case FloatInspectorCondition.Operator.LessThanOrEqualTo:
				return (compareAgainst <= value);

				default:
				return false;
			}
		}
	}

	[Serializable]
	public class IntInspectorCondition : BaseInspectorCondition<int>
	{
		public override bool Evaluate (int compareAgainst)
		{
			switch (conditionOperator)
			{
				case IntInspectorCondition.Operator.EqualTo:
				return (compareAgainst == value);

				case IntInspectorCondition.Operator.NotEqualTo:
				return !(compareAgainst == value);

				case IntInspectorCondition.Operator.GreaterThan:
				return (compareAgainst > value);

				case IntInspectorCondition.Operator.GreaterThanOrEqualTo:
				return (compareAgainst >= value);

				case IntInspectorCondition.Operator.LessThan:
				return (compareAgainst < value);

				case IntInspectorCondition.Operator.LessThanOrEqualTo:
				return (compareAgainst <= value);

				default:
				return false;
			}
		}
	}

	[Serializable]
	public class StringInspectorCondition : BaseInspectorCondition<string>
	{
		public override bool Evaluate (string compareAgainst)
		{
			switch (conditionOperator)
			{
				case StringInspectorCondition.Operator.EqualTo:
				// String == compares contents ordinally, and two nulls count as equal.
				return (compareAgainst == value);

				case StringInspectorCondition.Operator.NotEqualTo:
				return (compareAgainst != value);

				case StringInspectorCondition.Operator.Contains:
				// Case-sensitive substring test: "Level_12" contains "Level" but not "level". A
				// null compareAgainst or value throws here.
				return (compareAgainst.Contains(value));

				case StringInspectorCondition.Operator.IsContainedBy:
				// The reverse test: with value "Level_12", a compareAgainst of "Level" passes.
				return (value.Contains(compareAgainst));

				default:
				return false;
			}
		}
	}

	[Serializable]
	public class BoolInspectorCondition : BaseInspectorCondition<bool>
	{
		public override bool Evaluate (bool compareAgainst)
		{
			switch (conditionOperator)
			{
				case BoolInspectorCondition.Operator.EqualTo:
				return (compareAgainst == value);

				case BoolInspectorCondition.Operator.NotEqualTo:
				return !(compareAgainst == value);

				default:
				return false;
			}
		}
	}

	[Serializable]
	public class BaseInspectorConditionCallbackAssociation
	{
		/// <summary>
		/// Odin draws callbacks (order 10) after the conditions list (order 5) and after the
		/// comparer's InvokeOnEnable (order 0).
		/// </summary>
		[PropertyOrder(10)]
		[Tooltip("The methods that should be invoked if all conditions are true.")]
		public UnityEvent callbacks;
	}

	[Serializable]
	public class FloatInspectorConditionCallbackAssociation : BaseInspectorConditionCallbackAssociation
	{
		[Tooltip("The conditions to evaluate, in the form (value form other source)(operator in condition)(value in condition)")]
		[PropertyOrder(5)]
		public List<FloatInspectorCondition> conditions = new List<FloatInspectorCondition>();
	}

	[Serializable]
	public class IntInspectorConditionCallbackAssociation : BaseInspectorConditionCallbackAssociation
	{
		[Tooltip("The conditions to evaluate, in the form (value form other source)(operator in condition)(value in condition)")]
		[PropertyOrder(5)]
		public List<IntInspectorCondition> conditions = new List<IntInspectorCondition>();
	}

	[Serializable]
	public class StringInspectorConditionCallbackAssociation : BaseInspectorConditionCallbackAssociation
	{
		[PropertyOrder(5)]
		[Tooltip("The conditions to evaluate, in the form (value form other source)(operator in condition)(value in condition)")]
		public List<StringInspectorCondition> conditions = new List<StringInspectorCondition>();
	}

	[Serializable]
	public class BoolInspectorConditionCallbackAssociation : BaseInspectorConditionCallbackAssociation
	{
		[Tooltip("The conditions to evaluate, in the form (value form other source)(operator in condition)(value in condition)")]
		[PropertyOrder(5)]
		public List<BoolInspectorCondition> conditions = new List<BoolInspectorCondition>();
	}

	public class FloatInspectorComparor : MonoBehaviour
	{
		[PropertyOrder(0)]
		[Tooltip("If set to true, conditions will be evaluated and callbacks invoked when gameobject is enabled.")]
		public bool InvokeOnEnable = true;

		public List<FloatInspectorConditionCallbackAssociation> conditionCallbackAssociations = new List<FloatInspectorConditionCallbackAssociation>();

		void OnEnable()
		{
			if (InvokeOnEnable)
			{
				ExecuteComparisonsAndCallbacks();
			}
		}

		/// <summary>
		/// The base throws NotImplementedException, so a comparer must be subclassed. With
		/// InvokeOnEnable left true, an instance that is not subclassed throws as soon as it is
		/// enabled.
		/// </summary>
		public virtual float GetComparisonValue()
		{
			throw new System.NotImplementedException("Must override FloatInspectorComparor.GetComparisonValue");
		}

		/// <summary>
		/// Iterates through conditionCallbackAssociations to see if we need to call any callbacks.
		/// </summary>
		[Button]
		[PropertyOrder(100)]
		public void ExecuteComparisonsAndCallbacks()
		{
			// Read once per run and shared by all associations.
			float comparisonValue = 0;
			comparisonValue = this.GetComparisonValue ();

			foreach (FloatInspectorConditionCallbackAssociation association in conditionCallbackAssociations)
			{
				// Because this starts false, an association with an empty conditions list never
				// fires.
				bool hasAllConditions = false;

				foreach (FloatInspectorCondition condition in association.conditions)
				{
					// Stops at the first failing condition, so later ones are not evaluated.
					hasAllConditions = condition.Evaluate(comparisonValue);

					if (!hasAllConditions)
					{
						break;
					}
				}

				if (hasAllConditions)
				{
					// Associations are checked in list order, and any number of them may fire in
					// one run.
					association.callbacks.Invoke();
				}
			}
		}
	}

	public class StringInspectorComparor : MonoBehaviour
	{
		[PropertyOrder(0)]
		[Tooltip("If set to true, conditions will be evaluated and callbacks invoked when gameobject is enabled.")]
		public bool InvokeOnEnable = true;

		public List<StringInspectorConditionCallbackAssociation> conditionCallbackAssociations = new List<StringInspectorConditionCallbackAssociation>();

		void OnEnable()
		{
			if (InvokeOnEnable)
			{
				ExecuteComparisonsAndCallbacks();
			}
		}

		public virtual string GetComparisonValue()
		{
			throw new System.NotImplementedException("Must override StringInspectorComparor.GetComparisonValue");
		}

		/// <summary>
		/// Iterates through conditionCallbackAssociations to see if we need to call any callbacks.
		/// </summary>
		[PropertyOrder(100)]
		[Button]
		public void ExecuteComparisonsAndCallbacks()
		{
			string comparisonValue = string.Empty;
			// A null result makes Contains and IsContainedBy conditions throw.
			comparisonValue = this.GetComparisonValue ();

			foreach (StringInspectorConditionCallbackAssociation association in conditionCallbackAssociations)
			{
				bool hasAllConditions = false;

				foreach (StringInspectorCondition condition in association.conditions)
				{
					hasAllConditions = condition.Evaluate(comparisonValue);

					if (!hasAllConditions)
					{
						break;
					}
				}

				if (hasAllConditions)
				{
					association.callbacks.Invoke();
				}
			}
		}
	}
}
