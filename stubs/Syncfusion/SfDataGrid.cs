// Stand-in for Syncfusion's data grid, built on WPF's DataGrid so that editing and the add row work.
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace Syncfusion.UI.Xaml.Grid
{
    public enum AddNewRowPosition
    {
        None,
        Top,
        Bottom,
    }

    public class SfDataGrid : DataGrid
    {
        public static readonly DependencyProperty AddNewRowPositionProperty = DependencyProperty.Register(
            nameof(AddNewRowPosition), typeof(AddNewRowPosition), typeof(SfDataGrid),
            new PropertyMetadata(AddNewRowPosition.None,
                (d, e) => ((SfDataGrid)d).CanUserAddRows = (AddNewRowPosition)e.NewValue != AddNewRowPosition.None));

        public SfDataGrid()
        {
            CanUserAddRows = false;
            SelectionController = new GridSelectionController(this);
        }

        /// <summary>
        /// Top and Bottom both show WPF's add row, which stands at the end; None hides it.
        /// </summary>
        public AddNewRowPosition AddNewRowPosition
        {
            get => (AddNewRowPosition)GetValue(AddNewRowPositionProperty);
            set => SetValue(AddNewRowPositionProperty, value);
        }

        public IEditableCollectionView View => Items;

        public GridSelectionController SelectionController { get; }
    }

    public class GridSelectionController(SfDataGrid grid)
    {
        public CurrentCellManager CurrentCellManager { get; } = new(grid);
    }

    public class CurrentCellManager(SfDataGrid grid)
    {
        public CurrentCell CurrentCell => new(grid);

        public void EndEdit(bool commit)
        {
            if (commit) grid.CommitEdit(DataGridEditingUnit.Cell, true);
            else grid.CancelEdit(DataGridEditingUnit.Cell);
        }
    }

    public class CurrentCell(SfDataGrid grid)
    {
        public bool IsEditing =>
            grid.CurrentCell.Column?.GetCellContent(grid.CurrentCell.Item)?.Parent is DataGridCell { IsEditing: true };
    }

    public class AddNewRowController(SfDataGrid grid)
    {
        /// <summary>
        /// Commits the row being added; with commitCell the cell in edit is committed first.
        /// </summary>
        public void CommitAddNew(bool commitCell)
        {
            if (commitCell) grid.CommitEdit(DataGridEditingUnit.Cell, true);
            grid.CommitEdit(DataGridEditingUnit.Row, true);
        }
    }
}

namespace Syncfusion.UI.Xaml.Grid.Helpers
{
    public static class GridHelper
    {
        public static AddNewRowController GetAddNewRowController(SfDataGrid grid) => new(grid);
    }
}
