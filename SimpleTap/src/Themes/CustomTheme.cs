/*
 * Declares two theme repositories. One reads and writes numbered custom themes, reports a maximum
 * limit, and tracks whether the current theme is custom. The other exposes standard, custom and
 * all themes, plus EmptyCache.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using Evritra.SimpleTap.AddonInfo;


namespace Evritra.SimpleTap.Themes
{
    public interface ICustomThemeRepository
    {
        IList<CustomTheme> GetCustomThemes();
        IList<CustomTheme> GetCustomThemes(int limit);
        CustomTheme GetSpecificTheme(int themeNumber);
        bool SetCustomTheme(int themeNumber, CustomTheme theme);

        int GetMaximumLimit();
        bool IsCurrentThemeCustom();
        bool SetCurrentThemeAsBeingCustom();
    }
    public interface IThemesRepository
    {
        Theme[] StandardThemes { get; }
        IList<CustomTheme> CustomThemes { get; }
        Theme[] Themes { get; }
        void EmptyCache();
    }
}
