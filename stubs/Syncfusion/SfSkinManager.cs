// Stand-in for Syncfusion's skin manager: it keeps the theme and the visual style on the element as
// attached values and applies no theme resources.
using System.Windows;

namespace Syncfusion.SfSkinManager;

public enum VisualStyles
{
    MaterialLight,
    MaterialDark,
    Windows11Light,
    Windows11Dark,
}

public class Theme(string themeName)
{
    public string ThemeName { get; } = themeName;
}

public static class SfSkinManager
{
    public static readonly DependencyProperty ThemeProperty =
        DependencyProperty.RegisterAttached("Theme", typeof(Theme), typeof(SfSkinManager));

    public static readonly DependencyProperty VisualStyleProperty =
        DependencyProperty.RegisterAttached("VisualStyle", typeof(VisualStyles), typeof(SfSkinManager));

    public static void SetTheme(DependencyObject element, Theme theme) => element.SetValue(ThemeProperty, theme);

    public static void SetVisualStyle(DependencyObject element, VisualStyles style) => element.SetValue(VisualStyleProperty, style);
}
