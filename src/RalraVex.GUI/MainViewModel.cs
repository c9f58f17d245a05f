/*
 * Drives the main window: it opens a library from a folder or from a saved JSON file, saves it,
 * rescans its folder, and opens the options, the settings and the update check. Save, Rescan and
 * OpenOptions need a library, and assigning Library refreshes them and Title. A theme change
 * travels as a token-0 message that re-skins the owning window.
 */
using System.Windows;
using Microsoft.Win32;
using RalraVex.Entities;
using RalraVex.Entities.Services;
using RalraVex.GUI.Messages;
using RalraVex.GUI.Options;
using RalraVex.GUI.ScanResult;
using RalraVex.GUI.Services;
using RalraVex.GUI.Settings;
using RalraVex.GUI.SharedViewModels;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Syncfusion.SfSkinManager;

namespace RalraVex.GUI;

public partial class MainViewModel : ObservableRecipient
{
    private const string LibraryFilter = "Block library (*.json)|*.json";
    private readonly Window _parentWindow;

    /// <summary>
    /// Changes made inside the library, without assigning this field, raise neither notification.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(Title))]
    [NotifyCanExecuteChangedFor(nameof(SaveCommand), nameof(RescanCommand), nameof(OpenOptionsCommand))]
    private BlockLibraryViewModel? _library;

    public MainViewModel(Window parentWindow)
    {
        _parentWindow = parentWindow;
        // Token 0, as the settings window listens for the same message.
        Messenger.Register<MainViewModel, ThemeChangedMessage, int>(this, 0, (r, m) =>
        {
            // These are the same skin calls that MainWindow makes at start: light maps to
            // MaterialLight and anything else to MaterialDark.
            SfSkinManager.SetTheme(_parentWindow, new Theme(ThemeManager.Theme));
            SfSkinManager.SetVisualStyle(_parentWindow, ThemeManager.IsLight ? VisualStyles.MaterialLight : VisualStyles.MaterialDark);
        });
    }

    public string Title => $"RalraVex {VersionManager.GetInstance().AssemblyVersion} {Library?.FileName}";

    private bool HasLibrary => Library != null;

    [RelayCommand]
    private void OpenFolder()
    {
        var dialog = new OpenFolderDialog();
        if (dialog.ShowDialog(_parentWindow) != true) return;
        var library = new BlockLibraryViewModel(new FilesLibrary(dialog.FolderName));
        // The defaults are added before the folders are read, and Library is set last, so its
        // notifications fire for a ready library.
        library.AddDefaultValues();
        library.ReloadFolders();
        Library = library;
    }

    [RelayCommand]
    private void OpenLibrary()
    {
        var dialog = new OpenFileDialog { Filter = LibraryFilter };
        if (dialog.ShowDialog(_parentWindow) != true) return;
        // Keeping the opened path lets Save write back to it without asking.
        Library = new BlockLibraryViewModel(SerializationService.Deserialize(dialog.FileName)) { SavingPath = dialog.FileName };
    }

    [RelayCommand(CanExecute = nameof(HasLibrary))]
    private void Save() => TrySave();

    /// <summary>
    /// Saves to SavingPath, asking for a path the first time; false when the user gives none.
    /// </summary>
    private bool TrySave()
    {
        var path = Library!.SavingPath;
        if (path == null)
        {
            var dialog = new SaveFileDialog { Filter = LibraryFilter };
            // A cancelled dialog returns false with nothing written, which keeps the window open
            // in ConfirmClose.
            if (dialog.ShowDialog(_parentWindow) != true) return false;
            path = dialog.FileName;
        }
        Library.Serialize(path);
        // This is needed because Title refreshes by itself only when Library is assigned.
        OnPropertyChanged(nameof(Title));
        return true;
    }

    [RelayCommand(CanExecute = nameof(HasLibrary))]
    private void Rescan()
    {
        var (addedFiles, deletedFiles) = Library!.Rescan();
        if (addedFiles.Count == 0 && deletedFiles.Count == 0)
        {
            MessageBox.Show("No file was added or deleted.", "Rescan");
            return;
        }
        // The changes are applied only when the result window returns true.
        if (new ScanResultWindow(addedFiles, deletedFiles) { Owner = _parentWindow }.ShowDialog() != true) return;

        // Blocks whose folder FindBlockFolder cannot find are skipped; afterwards each top folder
        // drops the subfolders that no longer exist.
        foreach (var block in addedFiles) Library.FindBlockFolder(block.FullPath)?.Blocks.Add(block);
        foreach (var block in deletedFiles) Library.FindBlockFolder(block.FullPath)?.Blocks.Remove(block);
        foreach (var folder in Library.Folders) folder.RemoveNonExistingSubFolders();
    }

    [RelayCommand(CanExecute = nameof(HasLibrary))]
    private void OpenOptions()
    {
        new OptionsWindow(Library!) { Owner = _parentWindow }.ShowDialog();
    }

    [RelayCommand]
    private void OpenSettings()
    {
        var window = new SettingsWindow(Library!) { Owner = _parentWindow };
        if (window.ShowDialog() != true) return;
        // Only "Light" picks the light theme; anything else becomes dark.
        ThemeManager.Theme = ((SettingsViewModel)window.DataContext).SelectedTheme == "Light"
            ? ThemeManager.LightThemeName
            : ThemeManager.DarkThemeName;
        // Token 0 reaches the handler registered in the constructor.
        Messenger.Send(new ThemeChangedMessage(), 0);
    }

    [RelayCommand]
    private void CheckForUpdates()
    {
        // The second call, with false, follows only when the first call returns true.
        if (AutoUpdateService.RunUpdater(true)) AutoUpdateService.RunUpdater(false);
        else MessageBox.Show("There is no update.", "Check for updates");
    }

    /// <summary>
    /// Asks whether to save unsaved changes first; false when the window should stay open.
    /// </summary>
    public bool ConfirmClose()
    {
        if (Library == null || Library.IsSaved()) return true;
        var answer = MessageBox.Show("Save the changes to the library first?", "Unsaved changes",
            MessageBoxButton.YesNoCancel, MessageBoxImage.Question);
        // Yes closes only if saving succeeds; No closes without saving; Cancel keeps the window
        // open.
        return answer == MessageBoxResult.No || (answer == MessageBoxResult.Yes && TrySave());
    }
}
