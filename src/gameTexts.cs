/*
 * Exposes the game's localized texts as static properties, grouped into nested classes by screen,
 * and each property reads its key from the Language class on the "Sheet1" sheet. SetLanguage and
 * GetLanguage wrap Language's switching and querying. The LanguageChanged event tells listeners
 * only after a switch has succeeded. Nothing is stored here, so every property read calls
 * Language.Get again. Headers, buttons and titles are upper-cased, while tutorial messages, slides
 * and THANK_YOU keep the casing they have in the sheet.
 */
using UnityEngine;


/// <summary>
/// Object that containes all game texts. The text is retrived from the Language class.
/// </summary>
public static class GameTexts
{
    #region Private fields

    /// <summary>
    /// Name of the sheet that contains the game texts.
    /// </summary>
    private static readonly string SHEET1_TITLE = "Sheet1";

    #endregion
    #region Language

    /// <summary>
    /// Fired when the language was changed.
    /// </summary>
    public static event LanguageChangedDelegate LanguageChanged;


    /// <summary>
    /// Changes the game language.
    /// </summary>
    public static void SetLanguage(LanguageCode langCode)
    {
        // Asking for the language that is already current does nothing: Language is not called and
        // LanguageChanged is not raised.
        if (langCode != GetLanguage())
        {
            try
            {
                Language.SwitchLanguage(langCode);
            }
            catch
            {
                // Any exception from the switch is swallowed here, so callers never see a failure,
                // and listeners are not told of a change that did not happen.
                return;
            }

            // This is reached only when SwitchLanguage returned without throwing. The null check
            // skips raising the event when no handler is subscribed, because invoking a null
            // delegate would throw.
            if (LanguageChanged != null)
            {
                // Handlers receive the requested code rather than a fresh read of GetLanguage.
                LanguageChanged(langCode);
            }
        }
    }

    /// <summary>
    /// Gets the current game language.
    /// </summary>
    public static LanguageCode GetLanguage()
    {
        // The value is not cached here, so each call asks Language directly.
        return Language.CurrentLanguage();
    }

    /// <summary>
    /// Delegate that indicates the language was changed.
    /// </summary>
    public delegate void LanguageChangedDelegate(LanguageCode languageCode);

    #endregion
    #region Texts

    #region Player Progress Save

    public static string INITIALIZING_SYSTEM
    {
        // The parameterless ToUpper follows the current culture's casing rules, so the result can
        // vary by device locale; under Turkish culture, for example, "i" becomes "İ".
        get { return Language.Get("INITIALIZING_SYSTEM", SHEET1_TITLE).ToUpper(); }
    }

    #endregion
    #endregion

    /// <summary>
    /// Each property's key string matches its name. Renaming a property leaves the lookup
    /// unchanged, but editing the string changes which sheet entry is read. Because every read is a
    /// new lookup, a caller that stores the returned string will not see a later SetLanguage.
    /// </summary>
    public static class Shared
    {
        public static string TUTORIAL { get { return Language.Get("TUTORIAL", SHEET1_TITLE).ToUpper(); } }
        public static string TUTORIAL_LEVEL { get { return Language.Get("TUTORIAL_LEVEL", SHEET1_TITLE).ToUpper(); } }
        public static string LEVEL { get { return Language.Get("LEVEL", SHEET1_TITLE).ToUpper(); } }
    }

    public static class PauseScreen
    {
        public static string RESUME { get { return Language.Get("RESUME", SHEET1_TITLE).ToUpper(); } }
    }

    /// <summary>
    /// Unlike most groups, these messages are returned in the sheet's own case; FLAG_POPUP is the
    /// only one upper-cased.
    /// </summary>
    public static class Tutorial
    {
        public static string MINES_OVERALL { get { return Language.Get("MINES_OVERALL", SHEET1_TITLE); } }
        public static string MINES_COLUMN { get { return Language.Get("MINES_COLUMN", SHEET1_TITLE); } }
        public static string MINES_LINE { get { return Language.Get("MINES_LINE", SHEET1_TITLE); } }
        public static string RADIAL { get { return Language.Get("RADIAL", SHEET1_TITLE); } }
        public static string SPECIAL { get { return Language.Get("SPECIAL", SHEET1_TITLE); } }
        public static string FLAG_1 { get { return Language.Get("FLAG_1", SHEET1_TITLE); } }
        public static string FLAG_2 { get { return Language.Get("FLAG_2", SHEET1_TITLE); } }
        public static string FLAG_3 { get { return Language.Get("FLAG_3", SHEET1_TITLE); } }
        public static string FLAG_4 { get { return Language.Get("FLAG_4", SHEET1_TITLE); } }
        public static string FLAG_POPUP { get { return Language.Get("FLAG_POPUP", SHEET1_TITLE).ToUpper(); } }
    }

    /// <summary>
    /// HEADER and OK are upper-cased, while the slide texts are returned exactly as stored.
    /// </summary>
    public static class TextualTutorial
    {
        public static string HEADER { get { return Language.Get("HEADER", SHEET1_TITLE).ToUpper(); } }
        public static string SLIDE_1 { get { return Language.Get("SLIDE_1", SHEET1_TITLE); } }
        public static string SLIDE_2 { get { return Language.Get("SLIDE_2", SHEET1_TITLE); } }
        public static string SLIDE_3 { get { return Language.Get("SLIDE_3", SHEET1_TITLE); } }
        public static string SLIDE_4 { get { return Language.Get("SLIDE_4", SHEET1_TITLE); } }
        public static string SLIDE_5 { get { return Language.Get("SLIDE_5", SHEET1_TITLE); } }
        public static string SLIDE_6 { get { return Language.Get("SLIDE_6", SHEET1_TITLE); } }
        public static string SLIDE_7 { get { return Language.Get("SLIDE_7", SHEET1_TITLE); } }
        public static string SLIDE_8 { get { return Language.Get("SLIDE_8", SHEET1_TITLE); } }
        public static string OK { get { return Language.Get("OK", SHEET1_TITLE).ToUpper(); } }
    }

    public static class LevelEnd
    {
        public static string CLEAR { get { return Language.Get("CLEAR", SHEET1_TITLE).ToUpper(); } }
        public static string FAIL { get { return Language.Get("FAIL", SHEET1_TITLE).ToUpper(); } }
    }

    public static class LanguageMenu
    {
        public static string HEADER_LANGUAGE_MENU { get { return Language.Get("HEADER_LANGUAGE_MENU", SHEET1_TITLE).ToUpper(); } }
    }

    public static class GameEnd
    {
        public static string HEADER_GAME_END { get { return Language.Get("HEADER_GAME_END", SHEET1_TITLE).ToUpper(); } }
        /// <summary>
        /// THANK_YOU keeps its original case, unlike the header and button texts around it.
        /// </summary>
        public static string THANK_YOU { get { return Language.Get("THANK_YOU", SHEET1_TITLE); } }
        public static string BT_COMMENT { get { return Language.Get("BT_COMMENT", SHEET1_TITLE).ToUpper(); } }
        public static string BT_EXIT { get { return Language.Get("BT_EXIT", SHEET1_TITLE).ToUpper(); } }
    }

    public static class AdvancedLevels
    {
        public static string ADVANCED_LEVELS_TITLE { get { return Language.Get("ADVANCED_LEVELS_TITLE", SHEET1_TITLE).ToUpper(); } }
    }
}
