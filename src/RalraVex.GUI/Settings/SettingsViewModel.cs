/*
 * Backs the settings dialog: it shows the stored license with its key masked, offers a Light/Dark
 * choice, and closes the parent window with a dialog result on Save or Cancel. When a
 * ThemeChangedMessage arrives on token 0, it re-skins the parent window from ThemeManager's
 * current theme.
 */
using System.Windows;
using RalraVex.BL.Services;
using RalraVex.GUI.Messages;
using RalraVex.GUI.Services;
using RalraVex.GUI.SharedViewModels;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Syncfusion.SfSkinManager;

namespace RalraVex.GUI.Settings;

public partial class SettingsViewModel : ObservableRecipient
{
    private readonly Window _parentWindow;
    [ObservableProperty] private BlockLibraryViewModel? _library;
    [ObservableProperty] private string _licenseStatus;
    [ObservableProperty] private string _licenseNumber;
    [ObservableProperty] private string _licenseExpiry;
    /// <summary>
    /// Starts from ThemeManager's theme; the SelectedTheme setter only raises change notification
    /// and does not change ThemeManager itself.
    /// </summary>
    private string _selectedTheme = ThemeManager.Theme == ThemeManager.LightThemeName ? "Light" : "Dark";
    
    public SettingsViewModel(BlockLibraryViewModel? library, Window parentWindow)
    {
        Library = library;
        _parentWindow = parentWindow;
        new LicenseService().GetLicenseData(out var license);
        if (!string.IsNullOrWhiteSpace(license?.Key))
        {
            LicenseStatus = "Active";
            // Masks every character except dashes and the last five, e.g. ABCDEFGH becomes
            // ***DEFGH.
            LicenseNumber = new string(license?.Key?.Select((c, index) => c != '-' && index < license.Key.Length - 5 ? '*' : c).ToArray() ?? []);
            // The g format gives short date plus short time; without a key none of the three
            // license fields is assigned.
            LicenseExpiry = $"{license?.MainExpiry:g}";
        }

        // The handler ignores its arguments and reads the theme straight from ThemeManager.
        Messenger?.Register<SettingsViewModel, ThemeChangedMessage, int>(this, 0, (r, m) =>
        {
            SfSkinManager.SetTheme(_parentWindow, new Theme(ThemeManager.Theme));
            SfSkinManager.SetVisualStyle(_parentWindow, ThemeManager.IsLight ? VisualStyles.MaterialLight : VisualStyles.MaterialDark);
        });
    }

    public List<string> Themes => new(){"Light", "Dark"};

    public string SelectedTheme
    {
        get => _selectedTheme;
        set
        {
            if (value == _selectedTheme) return;
            _selectedTheme = value;
            OnPropertyChanged(nameof(SelectedTheme));
        }
    }


    [RelayCommand]
    void Save()
    { 
        // DialogResult lets the ShowDialog caller tell Save (true) from Cancel (false); WPF only
        // accepts it on a window opened with ShowDialog.
        _parentWindow.DialogResult = true;
        _parentWindow.Close();
    }
    [RelayCommand]
    void Cancel()
    {
        _parentWindow.DialogResult = false;
        _parentWindow.Close(); // Close the window
    }
}
