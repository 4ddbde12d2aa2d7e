/*
 * Internal contract that exposes only the list name of a pivot datalist detail reader.
 */
namespace Pellarex.EstroAF.WPF
{
    internal interface IPivotDatalistDetailReader
    {
        string ListName { get; }
    }
}
