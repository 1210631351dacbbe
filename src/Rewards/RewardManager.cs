using System;
using System.Collections;
using I2.Loc;
using UnityEngine;

namespace Rewards
{
    /// <summary>
    /// Shows reward previews in the generic reward preview popup.
    /// </summary>
    public static class RewardManager
    {
        /// <summary>
        /// The title is the translation of locKey when there is one, else the given title; the
        /// description is added below it. Closing the popup runs onClosed.
        /// </summary>
        public static void ShowRewardPreview(GameObject origin, string title, string description, string locKey, bool asPopup,
            RewardSource source, bool playSound, Action onClosed, PreviewPopupArgs args)
        {
            if (!string.IsNullOrEmpty(locKey) && LocalizationManager.TryGetTermTranslation(locKey, out string translated) && !string.IsNullOrEmpty(translated))
            {
                title = translated;
            }
            if (!string.IsNullOrEmpty(description))
            {
                title += "\n" + description;
            }
            if (playSound)
            {
                AudioAssistant.Shot("UIButton");
            }
            var rewards = new RewardData.RewardSet { LocalizedName = title, Rewards = args.Rewards };
            UIAssistant.Instance.StartCoroutine(ShowAndWait(rewards, asPopup, onClosed));
        }

        private static IEnumerator ShowAndWait(RewardData.RewardSet rewards, bool asPopup, Action onClosed)
        {
            // DoShowDialog ends once the popup's panels are hidden again.
            yield return UIAssistant.Instance.DoShowDialog("GenericRewardPreviewPopup", false, asPopup, rewards);
            onClosed?.Invoke();
        }
    }
}
