/*
 * Swaps the scene's FieldAssistant for a subclass that records each chip it hands out and stops
 * that chip's own physics coroutine, so SessionAssistantTest can move the chips itself.
 * ReplaceFieldAssistant adds the subclass to the same GameObject, copies each public instance
 * field by name and then destroys the old component. It returns true when a replacement already
 * exists or was made, and false when no FieldAssistant is found.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace SyleRex.UITestTools
{
    public class FieldAssistentTest : FieldAssistant
    {
        /// <summary>
        /// This list is static, so it outlives the replaced component. Destroyed chips stay in it
        /// until the fall loop prunes them.
        /// </summary>
        public static List<Chip> Chips = new List<Chip>();

        public static bool ReplaceFieldAssistant()
        {
            // An assistant that is already the test type is kept, so calling this twice does not
            // copy the fields a second time.
            if (FieldAssistant.main && FieldAssistant.main.GetType() == typeof(FieldAssistentTest))
            {
                return true;
            }

            FieldAssistant oldFieldAssistant = null;

            if (!FieldAssistant.main)
            {
                oldFieldAssistant = UITestUtils.FindAnyGameObject<FieldAssistant>();
            }
            else
            {
                oldFieldAssistant = FieldAssistant.main;
            }

            if (oldFieldAssistant)
            {
                var newFieldAssistant = oldFieldAssistant.gameObject.AddComponent<FieldAssistentTest>();
                var oldComponent = oldFieldAssistant.GetComponent<FieldAssistant>();
                var oldSessionFields = oldComponent.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public);
                var newSessionFields = newFieldAssistant.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public);

                foreach (var oldField in oldSessionFields)
                {
                    // First throws InvalidOperationException if the new type has no field with
                    // that name.
                    var newField = newSessionFields.First(f => f.Name == oldField.Name);
                    newField.SetValue(newFieldAssistant, oldField.GetValue(oldComponent));
                }

                Destroy(oldComponent);
                return true;
            }

            return false;
        }

        void ReplaceAndCopy(GameObject go)
        {
            var chip = go.GetComponent<Chip>();
            if (chip)
            {
                Chips.Add(chip);
            }
            
            // Halting the chip's own coroutine leaves its movement to ChipTest.ChipPhysics, which
            // the test fall loop steps.
            if(chip && chip.chipPhysics != null)
            	chip.StopCoroutine(chip.chipPhysics);

        }
        
        protected override GameObject GetItem(string key)
        {
        	var go = ContentAssistant.main.GetItem(key);
            ReplaceAndCopy(go);
            return go;
        }

        protected override GameObject GetItem(string key, Vector3 position)
        {
            var go = ContentAssistant.main.GetItem(key, position);
            ReplaceAndCopy(go);
            return go;
        }

    }
}
