/*
 * Holds the app-wide theme name, starting from the saved ThemeIndex (0 light, otherwise dark) and
 * saving the index back whenever the theme is set.
 */
namespace RalraVex.GUI.Services;

using RalraVex.GUI.Shared.Properties;

public static class ThemeManager
{
    public const string LightThemeName = "MaterialLight";
    public const string DarkThemeName = "MaterialDark";
    private static string _theme = Settings.Default.ThemeIndex == 0 ? LightThemeName : DarkThemeName;
    public static string Theme
    {
        get => _theme;

        set
        {
            _theme = value;
            // Any name other than the light one is stored as 1, so it reads back as dark.
            Settings.Default.ThemeIndex = value == LightThemeName ? 0 : 1;
            Settings.Default.Save();
        }
    }

    public static bool IsLight => Theme == LightThemeName;
}
