/*
 * Looks a language name up in a fixed table and returns its two-letter code. The name must match a
 * SystemLanguage name exactly, case included.
 */
using System.Collections.Generic;

/// <summary>
/// The ISO 639-1 codes of Unity's system languages.
/// </summary>
public static class ISOLanguageMap
{
    /// <summary>
    /// Several names share one code: Chinese, ChineseSimplified and ChineseTraditional all give
    /// "zh". The default comparer is case-sensitive, so "english" is not found.
    /// </summary>
    private static readonly Dictionary<string, string> _codes = new Dictionary<string, string>
    {
        { "Afrikaans", "af" }, { "Arabic", "ar" }, { "Basque", "eu" }, { "Belarusian", "be" }, { "Bulgarian", "bg" },
        { "Catalan", "ca" }, { "Chinese", "zh" }, { "ChineseSimplified", "zh" }, { "ChineseTraditional", "zh" },
        { "Czech", "cs" }, { "Danish", "da" }, { "Dutch", "nl" }, { "English", "en" }, { "Estonian", "et" },
        { "Faroese", "fo" }, { "Finnish", "fi" }, { "French", "fr" }, { "German", "de" }, { "Greek", "el" },
        { "Hebrew", "he" }, { "Hungarian", "hu" }, { "Icelandic", "is" }, { "Indonesian", "id" }, { "Italian", "it" },
        { "Japanese", "ja" }, { "Korean", "ko" }, { "Latvian", "lv" }, { "Lithuanian", "lt" }, { "Norwegian", "no" },
        { "Polish", "pl" }, { "Portuguese", "pt" }, { "Romanian", "ro" }, { "Russian", "ru" }, { "SerboCroatian", "sh" },
        { "Slovak", "sk" }, { "Slovenian", "sl" }, { "Spanish", "es" }, { "Swedish", "sv" }, { "Thai", "th" },
        { "Turkish", "tr" }, { "Ukrainian", "uk" }, { "Vietnamese", "vi" }
    };

    /// <summary>
    /// The code of a SystemLanguage name, or null for Unknown and unlisted names.
    /// </summary>
    public static string GetLanguageCode(string systemLanguage)
    {
        string code;
        // The null check comes first because Dictionary.TryGetValue throws on a null key. For
        // example, "Japanese" gives "ja", while "Unknown" returns null.
        return systemLanguage != null && _codes.TryGetValue(systemLanguage, out code) ? code : null;
    }
}
