/*
 * Hosts the main view model. The window skins itself from ThemeManager before its XAML loads and
 * asks the view model before it closes.
 */
using System.ComponentModel;
using System.Windows;
using RalraVex.GUI.Services;
using Syncfusion.SfSkinManager;

namespace RalraVex.GUI;

public partial class MainWindow : Window
{
    private readonly MainViewModel _viewModel;

    public MainWindow()
    {
        SfSkinManager.SetTheme(this, new Theme(ThemeManager.Theme));
        SfSkinManager.SetVisualStyle(this, ThemeManager.IsLight ? VisualStyles.MaterialLight : VisualStyles.MaterialDark);
        InitializeComponent();
        DataContext = _viewModel = new MainViewModel(this);
    }

    private void MainWindow_OnClosing(object? sender, CancelEventArgs e)
    {
        // Cancelling the close keeps the window open when the user backs out of saving.
        e.Cancel = !_viewModel.ConfirmClose();
    }
}
