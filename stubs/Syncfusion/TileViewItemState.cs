// Stand-in for Syncfusion's tile view item state: only the state that the project uses.
namespace Syncfusion.Windows.Shared;

public enum TileViewItemState
{
    Normal,
}
