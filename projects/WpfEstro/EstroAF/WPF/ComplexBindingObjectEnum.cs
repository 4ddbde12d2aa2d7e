/*
 * Complex object kinds for IListBinding; Undefined, being zero, is the default.
 */
namespace Pellarex.EstroAF.WPF
{
    public enum ComplexBindingObjectEnum
    {
        Undefined,
        PagedData1N,
        BindableList1N,
        PagedData
    }
}
