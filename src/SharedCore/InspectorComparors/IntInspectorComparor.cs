using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

namespace SharedCore.InspectorComparors
{
    /// <summary>
    /// Takes a comparor that specifies an integer comparison value, how to compare that value with an integer value specified in inspector, and callbacks assigned to call when the comparision is true.
    /// </summary>
    public class IntInspectorComparor : MonoBehaviour
    {

        [PropertyOrder(0)]
        [Tooltip("If set to true, conditions will be evaluated and callbacks invoked when gameobject is enabled.")]
        public bool InvokeOnEnable = true;

        /// <summary>
        /// Each association fires independently; several can fire in one pass, in list order, all
        /// tested against the same comparison value.
        /// </summary>
        public List<IntInspectorConditionCallbackAssociation> conditionCallbackAssociations = new List<IntInspectorConditionCallbackAssociation>();


        // =======================================
        // PUBLIC METHODS - MONOBEHAVIOUR OVERRIDES
        // =======================================

        protected virtual void OnEnable()
        {
            if (InvokeOnEnable)
            {
                ExecuteComparisonsAndCallbacks();
            }
        }

        


        // =======================================
        // PUBLIC METHODS - CONDITIONAL HELPERS
        // =======================================

        //PUBLIC METHODS

        public virtual int GetComparisonValue()
        {
            // Subclasses must override this; with the base version, enabling the object with
            // InvokeOnEnable set throws.
            throw new System.NotImplementedException("Must override IntInspectorComparor.GetComparisonValue");
        }

        [PropertyOrder(100)]
        [Button]
        public void ExecuteComparisonsAndCallbacks()
        {
            // The value is read once up front so every association is judged against the same
            // number even if callbacks change it.
            int check = 0;
            check = GetComparisonValue();

            //go through each bit of logic
            foreach (IntInspectorConditionCallbackAssociation association in conditionCallbackAssociations)
            {
                // Starts false, so an association with an empty conditions list never fires.
                bool allConditionsTrue = false;

                //by default, all sets of conditions must pass in order for associated events to be executed.
                foreach (IntInspectorCondition condition in association.conditions)
                {
                    // Conditions are ANDed; the first false one stops the check for this
                    // association.
                    allConditionsTrue = condition.Evaluate(check);
                    if (!allConditionsTrue)
                        break;
                }

                if (allConditionsTrue)
                {
                    association.callbacks.Invoke();
                }
            }
        }

        protected virtual void OnDisable()
        {

        }
    }
}
