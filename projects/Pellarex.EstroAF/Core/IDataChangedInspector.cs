/*
 * Receives plain and slave data-change arguments through two methods.
 */
namespace Pellarex.EstroAF.Core
{
    public interface IDataChangedInspector
    {
        void BeforeDataChanged(DataChangedEventArgs e);

        void BeforeDataSlaveChanged(DataSlaveChangedEventArgs e);
    }
}
