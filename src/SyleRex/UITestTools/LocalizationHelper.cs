/*
 * Gives UI tests the text they should expect for a label in each supported language. A static
 * table maps each label key to a per-language dictionary, and Get hands back that inner dictionary
 * so a test can pick the entry for the current language. The table covers four labels: the quit
 * button, the resume button, the paused dialog title and the challenge text of that dialog.
 */
using System.Collections.Generic;

namespace SyleRex.UITestTools
{
    /// <summary>
    /// The table is built by the static initializer on first use. If two labels share a key, the
    /// collection initializer throws during type initialization and every call to Get fails.
    /// </summary>
    public static class LocalizationHelper
    {
        /// <summary>
        /// Keys are the label names from GallaRia.TestBase. Each maps twelve languages to the
        /// text a test should find. A new label needs an entry for every language a test reads,
        /// because a missing one throws KeyNotFoundException when the inner dictionary is looked
        /// up.
        /// </summary>
        private static Dictionary<string, Dictionary<Localizations, string>> textToLocalizations = new Dictionary<string, Dictionary<Localizations, string>>()
        {
            {GallaRia.TestBase.btn_quitLabel, new Dictionary<Localizations, string>()
                {
                    {Localizations.Danish, "Afslut"},
                    {Localizations.German, "Beenden"},
                    {Localizations.English, "Quit"},
                    {Localizations.Spanish, "Salir"},
                    {Localizations.French, "Quitter"},
                    {Localizations.Italian, "Esci"},
                    {Localizations.Norwegian, "Avslutt"},
                    {Localizations.Dutch, "Stoppen"},
                    {Localizations.Portuguese, "Sair"},
                    {Localizations.Swedish, "Avsluta"},
                    {Localizations.Turkish, "Çık"},
                    {Localizations.Japanese, "やめる"}
                }
            },
            {GallaRia.TestBase.btn_resumeLabel, new Dictionary<Localizations, string>()
                {
                    {Localizations.Danish, "Genoptag"},
                    {Localizations.German, "Weiter"},
                    {Localizations.English, "Resume"},
                    {Localizations.Spanish, "Reanudar"},
                    {Localizations.French, "Reprendre"},
                    {Localizations.Italian, "Riprendi"},
                    {Localizations.Norwegian, "Fortsett"},
                    {Localizations.Dutch, "Doorgaan"},
                    {Localizations.Portuguese, "Voltar"},
                    {Localizations.Swedish, "Fortsätt"},
                    {Localizations.Turkish, "Devam Et"},
                    {Localizations.Japanese, "ゲームに戻る"}
                }
            },
            {GallaRia.TestBase.dialog_pausedTitle, new Dictionary<Localizations, string>()
                {
                    {Localizations.Danish, "PAUSET"},
                    {Localizations.German, "PAUSIERT"},
                    {Localizations.English, "PAUSED"},
                    {Localizations.Spanish, "PAUSADO"},
                    {Localizations.French, "PAUSE"},
                    {Localizations.Italian, "PAUSA"},
                    {Localizations.Norwegian, "PAUSET"},
                    {Localizations.Dutch, "GEPAUZEERD"},
                    {Localizations.Portuguese, "PAUSADO"},
                    {Localizations.Swedish, "PAUS"},
                    {Localizations.Turkish, "DURDURULDU"},
                    {Localizations.Japanese, "ポーズ中"}
                }
            },
            {GallaRia.TestBase.dialog_pausedText_challenge, new Dictionary<Localizations, string>()
                {
                    {Localizations.Danish, "Udfordring"},
                    {Localizations.German, "Herausforderung"},
                    {Localizations.English, "Challenge"},
                    {Localizations.Spanish, "Reto"},
                    {Localizations.French, "Défi"},
                    {Localizations.Italian, "Sfida"},
                    {Localizations.Norwegian, "Utfordring"},
                    {Localizations.Dutch, "Uitdaging"},
                    {Localizations.Portuguese, "Desafio"},
                    {Localizations.Swedish, "Utmaning"},
                    {Localizations.Turkish, "Görev"},
                    {Localizations.Japanese, "チャレンジ"}
                }
            }
        };
        
        /// <summary>
        /// Returns the shared inner dictionary itself and not a copy, so a caller that adds or
        /// changes entries alters what every later test in the run reads.
        /// </summary>
        public static Dictionary<Localizations, string> Get(string path)
        {
            // A path that is not a key throws KeyNotFoundException; no fallback text is returned.
            return textToLocalizations[path];
        }
    }
}
