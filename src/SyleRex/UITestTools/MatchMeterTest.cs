/*
 * Swaps the scene's MatchMeter for a subclass whose fill animation advances by a fixed amount per
 * frame. ReplaceMatchMeter works like the other replace helpers: it adds the subclass to the same
 * GameObject, copies public instance fields by name and destroys the old component.
 * UpdateMatchMeterRoutine holds SessionAssistant.busyCount raised for its whole run, so the test
 * fall loop waits for the fill to finish.
 */
using System.Collections;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace SyleRex.UITestTools
{
    public class MatchMeterTest : MatchMeter
    {
        public static bool ReplaceMatchMeter()
        {
            if (MatchMeter.main && MatchMeter.main.GetType() == typeof(MatchMeterTest))
            {
                return true;
            }

            MatchMeter oldSessionAssistant = null;

            if (!MatchMeter.main)
            {
                oldSessionAssistant = UITestUtils.FindAnyGameObject<MatchMeter>();
            }
            else
            {
                oldSessionAssistant = MatchMeter.main;
            }

            if (oldSessionAssistant)
            {
                var newSessionAssistant = oldSessionAssistant.gameObject.AddComponent<MatchMeterTest>();
                var oldComponent = oldSessionAssistant.GetComponent<MatchMeter>();
                var oldSessionFields = oldComponent.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public);
                var newSessionFields = newSessionAssistant.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public);

                foreach (var oldField in oldSessionFields)
                {
                    // First throws InvalidOperationException if the new type lacks a field with
                    // that name.
                    var newField = newSessionFields.First(f => f.Name == oldField.Name);
                    newField.SetValue(newSessionAssistant, oldField.GetValue(oldComponent));
                }

                Destroy(oldComponent);
                return true;
            }

            return false;
        }
        
        protected override IEnumerator UpdateMatchMeterRoutine()
        {
            // Each exit path decrements busyCount exactly once, which keeps the count balanced.
            // Any new early return must do the same.
            SessionAssistant.busyCount++;

            if (IsFull)
            {
                SessionAssistant.busyCount--;
                yield break;
            }

            while (slider.value < targetPercentage)
            {
                // The step scales with Time.timeScale, not deltaTime: at timeScale 1, filling from
                // 40 to 70 takes 100 frames at any frame rate.
                slider.value += 0.3f * Time.timeScale;
                UpdateFastSliderPercent(slider.value);
                yield return null;

                // This check runs after the yield. Reaching 100 clamps the slider, marks the meter
                // full and ends the routine; a target below 100 instead ends the loop at the first
                // value at or above it.
                if (slider.value >= 100 && !IsFull)
                {
                    slider.value = 100f;
                    UpdateFastSliderPercent(slider.value);
                    IsFull = true;
                    SessionAssistant.busyCount--;
                    yield break;
                }
            }
            
            SessionAssistant.busyCount--;
        }
    }
}
