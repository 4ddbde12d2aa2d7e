/*
 * A temp-table item with a selection flag, a column id and a column state.
 */
namespace Pellarex.EstroAF
{
    public interface ITempTableItem
    {
        TempTableColumnIsSelected IsSelected { get; set; }
        int IdColumn { get; set; }
        TempTableColumnState TempTableColumnState { get; set; }
    }
}
