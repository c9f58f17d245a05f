using System.Windows;
using RalraVex.GUI.Services;
using Syncfusion.SfSkinManager;

namespace RalraVex.GUI;

public partial class MainWindow : Window
{
    public MainWindow()
    {
        SfSkinManager.SetTheme(this, new Theme(ThemeManager.Theme));
        SfSkinManager.SetVisualStyle(this, ThemeManager.IsLight ? VisualStyles.MaterialLight : VisualStyles.MaterialDark);
        InitializeComponent();
    }
}
