/*
 * Holds the user's settings, which here are only a theme index.
 */
using System.Configuration;

namespace RalraVex.GUI.Shared.Properties;

/// <summary>
/// The application's user settings.
/// </summary>
public sealed class Settings : ApplicationSettingsBase
{
    /// <summary>
    /// Synchronized wraps the instance so that several threads can use it.
    /// </summary>
    public static Settings Default { get; } = (Settings)Synchronized(new Settings());

    [UserScopedSetting]
    [DefaultSettingValue("0")]
    public int ThemeIndex
    {
        get => (int)this[nameof(ThemeIndex)];
        set => this[nameof(ThemeIndex)] = value;
    }
}
