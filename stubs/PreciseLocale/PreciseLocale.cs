// Stand-in for the Precise Locale plugin: the device's language and locale, read from the process's UI culture.
using System.Globalization;

public static class PreciseLocale
{
    /// <summary>
    /// The locale as language_REGION, for example "en_US".
    /// </summary>
    public static string GetLanguageID() => CultureInfo.CurrentUICulture.Name.Replace('-', '_');

    /// <summary>
    /// The two-letter language code, for example "en".
    /// </summary>
    public static string GetLanguage() => CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
}
