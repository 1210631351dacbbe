/*
 * On OnClick, sets the current language to Language, but only when LocalizationManager has that
 * language.
 */
using UnityEngine;

namespace I2.Loc {
    public class dfSetLanguage : MonoBehaviour {
        public string Language;

        void OnClick () {
            if (LocalizationManager.HasLanguage (Language))
                LocalizationManager.CurrentLanguage = Language;
        }
    }
}
