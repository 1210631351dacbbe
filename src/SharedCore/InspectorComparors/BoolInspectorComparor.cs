/*
 * Evaluates a bool supplied by a subclass against groups of conditions and invokes each group's
 * callbacks when all its conditions pass. The evaluation runs on enable, if InvokeOnEnable is set,
 * and from an inspector button. Subclasses must override GetComparisonValue, because the base
 * version throws.
 */
using Sirenix.OdinInspector;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SharedCore.InspectorComparors
{
    public class BoolInspectorComparor : MonoBehaviour
    {
        [PropertyOrder(0)]
        [Tooltip("If set to true, conditions will be evaluated and callbacks invoked when gameobject is enabled.")]
        public bool InvokeOnEnable = true;

        public List<BoolInspectorConditionCallbackAssociation> conditionCallbackAssociations = new List<BoolInspectorConditionCallbackAssociation>();

        protected virtual void OnEnable()
        {
            if (InvokeOnEnable)
            {
                ExecuteComparisonsAndCallbacks();
            }
        }

        public virtual bool GetComparisonValue()
        {
            throw new NotImplementedException("Must override FloatInspectorComparor.GetComparisonValue");
        }

        [Button]
        [PropertyOrder(100)]
        public void ExecuteComparisonsAndCallbacks()
        {
            var comparisonValue = false;
            // The value is read once and then shared by every group in this pass.
            comparisonValue = GetComparisonValue();

            foreach (var callbackAssociation in conditionCallbackAssociations)
            {
                // This starts false, so a group with no conditions never fires its callbacks.
                var shouldExecuteCallbacks = false;
                foreach (var condition in callbackAssociation.conditions)
                {
                    shouldExecuteCallbacks = condition.Evaluate(comparisonValue);

                    // The first failing condition stops the group, so its callbacks need every
                    // condition to pass.
                    if (!shouldExecuteCallbacks)
                    {
                        break;
                    }
                }

                if (shouldExecuteCallbacks)
                {
                    callbackAssociation.callbacks.Invoke();
                }
            }
        }
    }
}
