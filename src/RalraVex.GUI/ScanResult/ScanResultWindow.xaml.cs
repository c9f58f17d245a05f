/*
 * Opens a themed window listing added and deleted blocks through a view model that holds both
 * lists and the window itself.
 */
using System.Windows;
using RalraVex.GUI.Services;
using RalraVex.GUI.SharedViewModels;
using Syncfusion.SfSkinManager;

namespace RalraVex.GUI.ScanResult;

public partial class ScanResultWindow : Window
{
    public ScanResultWindow(List<BlockViewModel> addedFiles, List<BlockViewModel> deletedFiles)
    {
        // Theme and visual style are applied before InitializeComponent, ahead of the XAML content
        // being created.
        SfSkinManager.SetTheme(this, new Theme(ThemeManager.Theme));
        SfSkinManager.SetVisualStyle(this, ThemeManager.IsLight ? VisualStyles.MaterialLight : VisualStyles.MaterialDark);
        InitializeComponent();
        DataContext = new ScanResultViewModel(addedFiles, deletedFiles, this);
    }
}
