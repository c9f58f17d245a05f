/*
 * Skins the settings window before loading its XAML and binds a SettingsViewModel. When focus
 * leaves a data grid, any pending cell or new-row edit is committed so typed values are not left
 * uncommitted.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using RalraVex.GUI.Services;
using RalraVex.GUI.SharedViewModels;
using Syncfusion.SfSkinManager;
using Syncfusion.UI.Xaml.Grid;

namespace RalraVex.GUI.Settings;

public partial class SettingsWindow
{
    public SettingsWindow(BlockLibraryViewModel library)
    {
        SfSkinManager.SetTheme(this, new Theme(ThemeManager.Theme));
        SfSkinManager.SetVisualStyle(this, ThemeManager.IsLight ? VisualStyles.MaterialLight : VisualStyles.MaterialDark);
        InitializeComponent();
        DataContext = new SettingsViewModel(library, this);
    }
    
    private void UIElement_OnLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
    {
        if (sender is not SfDataGrid grid) return;
        // Focus that only moved to another element inside the grid, such as a cell editor, is not
        // treated as leaving it.
        if (grid.IsKeyboardFocusWithin) return;
        
        // If the DataGrid loses focus, Ensure changes are committed
        if (grid.View?.CurrentEditItem != null && !grid.View.IsAddingNew) { grid.View?.CommitEdit(); }
        // A row being added needs its open cell ended and then the add-new row committed through
        // the grid's controller, instead of CommitEdit.
        if(grid.View is { IsAddingNew: true })
        {
            if (grid.SelectionController.CurrentCellManager.CurrentCell.IsEditing)
                grid.SelectionController.CurrentCellManager.EndEdit(true);
            var addNewCtrl = Syncfusion.UI.Xaml.Grid.Helpers.GridHelper.GetAddNewRowController(grid);
            addNewCtrl.CommitAddNew(true);
        }
    }
}
