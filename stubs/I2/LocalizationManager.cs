// Stand-in for I2 Localization (Inter Illusion): term and language look-ups over the LanguageSource objects the game registers.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        public static readonly List<LanguageSource> Sources = new List<LanguageSource>();
        public static readonly List<RegisterGlobalParameters> ParamManagers = new List<RegisterGlobalParameters>();

        /// <summary>Raised after the language changes or a source comes or goes; every enabled Localize redoes its text.</summary>
        public static event Action OnLocalizeEvent;

        static string currentLanguage;
        static bool globalSourcesLoaded;

        public static string CurrentLanguage
        {
            get
            {
                if (currentLanguage == null && GetAllLanguages().Count > 0) currentLanguage = DefaultLanguage();
                return currentLanguage ?? "English";
            }
            set
            {
                // Takes any string as it is and keeps it only in memory, whereas I2 Localization
                // maps the value to a language its sources support, ignores a language they lack,
                // and remembers the choice for later sessions.
                if (value == currentLanguage) return;
                currentLanguage = value;
                LocalizeAll();
            }
        }

        /// <summary>The code the sources give the current language ("en", "pt-BR"); empty when none names it.</summary>
        public static string CurrentLanguageCode { get { return GetLanguageCode(CurrentLanguage); } }

        public static List<string> GetAllLanguages()
        {
            UpdateSources();
            return Sources.SelectMany(source => source.mLanguages).Select(language => language.Name).Distinct().ToList();
        }

        public static bool HasLanguage(string language) { return GetAllLanguages().Contains(language); }

        public static string GetLanguageCode(string language)
        {
            UpdateSources();
            return Sources.SelectMany(source => source.mLanguages).FirstOrDefault(data => data.Name == language)?.Code ?? string.Empty;
        }

        public static bool TryGetTermTranslation(string term, out string translation)
        {
            UpdateSources();
            translation = null;
            if (string.IsNullOrEmpty(term)) return false;
            foreach (var source in Sources)
                if (source != null && source.TryGetTranslation(term, CurrentLanguage, out translation)) return true;
            return false;
        }

        /// <summary>The translation of term in the current language, or defaultValue when no source has one.</summary>
        public static string GetTermTranslation(string term, string defaultValue = "")
        {
            return TryGetTermTranslation(term, out var translation) ? translation : defaultValue;
        }

        public static string GetTranslation(string term) { return GetTermTranslation(term); }

        /// <summary>Replaces each {[NAME]} whose value a registered parameter manager knows.</summary>
        public static string ApplyGlobalParams(string text)
        {
            if (string.IsNullOrEmpty(text) || ParamManagers.Count == 0) return text;
            int start = 0;
            while ((start = text.IndexOf("{[", start, StringComparison.Ordinal)) >= 0)
            {
                int end = text.IndexOf("]}", start, StringComparison.Ordinal);
                if (end < 0) break;
                string name = text.Substring(start + 2, end - start - 2);
                string value = ParamManagers.Select(manager => manager.GetParameterValue(name)).FirstOrDefault(found => found != null);
                if (value == null) { start = end; continue; }
                text = text.Substring(0, start) + value + text.Substring(end + 2);
                start += value.Length;
            }
            return text;
        }

        internal static void AddSource(LanguageSource source)
        {
            if (Sources.Contains(source)) return;
            Sources.Add(source);
            LocalizeAll();
        }

        internal static void RemoveSource(LanguageSource source)
        {
            if (Sources.Remove(source)) LocalizeAll();
        }

        public static void LocalizeAll() { OnLocalizeEvent?.Invoke(); }

        /// <summary>Loads once the source the project keeps in Resources under "I2Languages", if the host registered one.</summary>
        static void UpdateSources()
        {
            if (globalSourcesLoaded) return;
            globalSourcesLoaded = true;
            var prefab = Resources.Load<GameObject>("I2Languages");
            if (prefab != null) UnityEngine.Object.Instantiate(prefab);
        }

        /// <summary>The sources' language that matches the system's, else their first language.</summary>
        static string DefaultLanguage()
        {
            var languages = GetAllLanguages();
            string system = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
            return languages.FirstOrDefault(language => GetLanguageCode(language).StartsWith(system, StringComparison.OrdinalIgnoreCase))
                ?? languages[0];
        }
    }

    /// <summary>Generated look-ups of the game's terms, one property per term.</summary>
    public static class ScriptLocalization
    {
        public static string Get(string term) { return LocalizationManager.GetTermTranslation(term); }

        static string Term([System.Runtime.CompilerServices.CallerMemberName] string term = null) { return Get(term); }
        public static string ASK_FRIENDS_TIMEOUT_ERROR_TEXT => Term();
        public static string COMMON_ARE_YOU_SURE => Term();
        public static string COMMON_DAYS => Term();
        public static string COMMON_DAYS_SHORT => Term();
        public static string COMMON_FRIEND_LADDER_YOU => Term();
        public static string COMMON_FULL => Term();
        public static string COMMON_HOURS => Term();
        public static string COMMON_HOURS_SHORT => Term();
        public static string COMMON_MINUTES => Term();
        public static string COMMON_MINUTES_SHORT => Term();
        public static string COMMON_NO => Term();
        public static string COMMON_OOPS => Term();
        public static string COMMON_OOPS_THERE_WAS_A_PROBLEM => Term();
        public static string COMMON_PURCHASE_SUCCESSFUL => Term();
        public static string COMMON_SECONDS => Term();
        public static string COMMON_SECONDS_SHORT => Term();
        public static string COMMON_SUCCESS => Term();
        public static string COMMON_TRANSACTION_FAIL => Term();
        public static string COMMON_TRANSACTION_SUCCESSFUL => Term();
        public static string COMMON_YES => Term();
        public static string CherryTreeTimerError => Term();
        public static string GOLD_PURCHASE => Term();
        public static string GetLives_Timer => Term();
        public static string HTTP_ERROR_TEXT => Term();
        public static string IAP_ERROR_CANNOT_CONNECT_TO_GOOGLE_PLAY_STORE_TEXT => Term();
        public static string IAP_ERROR_CONSUME_FAILED => Term();
        public static string IAP_ERROR_CONSUME_FAILED_AMAZON => Term();
        public static string IAP_ERROR_PURCHASE_IAP_DISABLED_TEXT => Term();
        public static string INTERNET_CONNECTION_ERROR_TEXT => Term();
        public static string INTERNET_CONNECTION_TIMEOUT_ERROR_TEXT => Term();
        public static string LIVES_ALREADY_FULL => Term();
        public static string LIVES_FILLED => Term();
        public static string LN_ALERT_ACTION => Term();
        public static string LN_CC_1 => Term();
        public static string LN_CC_2 => Term();
        public static string LN_CC_3 => Term();
        public static string LN_CC_4 => Term();
        public static string LN_CHARMBRACELET_1 => Term();
        public static string LN_CHARMBRACELET_2 => Term();
        public static string LN_CHARMBRACELET_3 => Term();
        public static string LN_CHARMBRACELET_4 => Term();
        public static string LN_CLAIM_FREE_CHERRY_1 => Term();
        public static string LN_CLAIM_FREE_CHERRY_2 => Term();
        public static string LN_CLAIM_FREE_CHERRY_3 => Term();
        public static string LN_CLAIM_FREE_CHERRY_4 => Term();
        public static string LN_INCENTIVIZED_LAPSED_SPENDER_CLAIM_FREE_GOLD_1 => Term();
        public static string LN_INCENTIVIZED_LAPSED_SPENDER_CLAIM_FREE_GOLD_2 => Term();
        public static string LN_INCENTIVIZED_LAPSED_SPENDER_CLAIM_FREE_GOLD_3 => Term();
        public static string LN_LIFE_REFILLED => Term();
        public static string LN_LTLE_24_HOUR => Term();
        public static string LN_LTLE_2_HOUR => Term();
        public static string LN_LTLE_48_HOUR => Term();
        public static string LN_LTLE_8_HOUR => Term();
        public static string LN_LUC_1 => Term();
        public static string LN_LUC_2 => Term();
        public static string LN_LUC_3 => Term();
        public static string LN_LUC_4 => Term();
        public static string LN_MM_1 => Term();
        public static string LN_MM_2 => Term();
        public static string LN_MM_3 => Term();
        public static string LN_MM_4 => Term();
        public static string LN_PP_1 => Term();
        public static string LN_PP_2 => Term();
        public static string LN_PP_3 => Term();
        public static string LN_PP_4 => Term();
        public static string LN_REACTIVATION_1 => Term();
        public static string LN_REACTIVATION_2 => Term();
        public static string LN_REACTIVATION_3 => Term();
        public static string LN_REACTIVATION_4 => Term();
        public static string LN_RT_1 => Term();
        public static string LN_RT_2 => Term();
        public static string LN_RT_3 => Term();
        public static string LN_RT_4 => Term();
        public static string LN_SC_1 => Term();
        public static string LN_SC_2 => Term();
        public static string LN_SC_3 => Term();
        public static string LN_SC_4 => Term();
        public static string LN_SS_1 => Term();
        public static string LN_SS_2 => Term();
        public static string LN_SS_3 => Term();
        public static string LN_SS_4 => Term();
        public static string LN_ST_1 => Term();
        public static string LN_ST_2 => Term();
        public static string LN_ST_3 => Term();
        public static string LN_ST_4 => Term();
        public static string LN_TH_1 => Term();
        public static string LN_TH_2 => Term();
        public static string LN_TH_3 => Term();
        public static string LN_TH_4 => Term();
        public static string LN_TT_2 => Term();
        public static string LN_TT_3 => Term();
        public static string LN_TT_4 => Term();
        public static string LN_TT_5 => Term();
        public static string NOT_ENOUGH_GOLD => Term();
        public static string PRIZE_BOX_LIFE_GIFT_TEXT => Term();
        public static string QUEST_DESCRIPTION_COLLECTION_PIECE_NAME_BEANS => Term();
        public static string QUEST_DESCRIPTION_COLLECTION_PIECE_NAME_BUTTERFLIE => Term();
        public static string QUEST_DESCRIPTION_COLLECTION_PIECE_NAME_CLOUDS => Term();
        public static string QUEST_DESCRIPTION_COLLECTION_PIECE_NAME_CRYSTALS => Term();
        public static string QUEST_DESCRIPTION_COLLECTION_PIECE_NAME_FEATHERS => Term();
        public static string QUEST_DESCRIPTION_COLLECTION_PIECE_NAME_HONEY_DROP => Term();
        public static string QUEST_DESCRIPTION_COLLECTION_PIECE_NAME_MUSHROOMS => Term();
        public static string QUEST_DESCRIPTION_DAILY_CHALLENGE => Term();
        public static string QUEST_DESCRIPTION_DAILY_COLLECTION => Term();
        public static string QUEST_DESCRIPTION_DAILY_HARVEST => Term();
        public static string QUEST_DESCRIPTION_PASS_MAX_LEVEL => Term();
        public static string QUEST_DESCRIPTION_REGIONAL_STAR_COUNT => Term();
        public static string QUEST_DESCRIPTION_SEND_LIVES => Term();
        public static string QUEST_REWARD_NAME_3_GOLD => Term();
        public static string QUEST_REWARD_NAME_5_GOLD => Term();
        public static string QUEST_REWARD_NAME_GOLD => Term();
        public static string QUEST_REWARD_NAME_IGB_ARROW => Term();
        public static string QUEST_REWARD_NAME_IGB_CHARM_BOMB => Term();
        public static string QUEST_REWARD_NAME_IGB_SUPER_CHARM_STAR => Term();
        public static string QUEST_REWARD_NAME_IGB_SUPER_VOLLEY => Term();
        public static string QUEST_REWARD_NAME_PGB_3_MOVES => Term();
        public static string QUEST_REWARD_NAME_PGB_ARROW_VOLLEY => Term();
        public static string QUEST_REWARD_NAME_PGB_LIFE => Term();
        public static string QUEST_REWARD_NAME_PGB_LIVES => Term();
        public static string QUEST_REWARD_NAME_PGB_MAGIC_WAND => Term();
        public static string QUIT_DIALOGUE_BUTTON => Term();
        public static string QUIT_DIALOGUE_DESCRIPTION => Term();
        public static string QUIT_DIALOGUE_TITLE => Term();
        public static string REQUEST_MESSAGE_LIFE_GIFT => Term();
        public static string REQUEST_MESSAGE_LIFE_REQUEST => Term();
        public static string REQUEST_MESSAGE_UNLOCK_GIFT => Term();
        public static string REQUEST_MESSAGE_UNLOCK_REQUEST => Term();
        public static string UL_LN_Plural => Term();
        public static string UL_LN_Singular => Term();
        public static string UNCLAIMED_QUEST_WARNING_TEXT => Term();
        public static string UPDATE_VERSION_MESSAGE_BODY => Term();
        public static string UPDATE_VERSION_MESSAGE_DISMISS => Term();
        public static string UPDATE_VERSION_MESSAGE_UPDATE => Term();
    }
}
