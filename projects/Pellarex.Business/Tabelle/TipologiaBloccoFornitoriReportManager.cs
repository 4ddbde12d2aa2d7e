/*
 * A sealed subclass of the supplier blocking-type report, with no behaviour of its own and hidden
 * from editor member lists.
 */
namespace Pellarex.Tabelle
{
    using System.ComponentModel;

    [EditorBrowsable(EditorBrowsableState.Never)]
    public sealed class TipologiaBloccoFornitoriReportManager : TipologiaBloccoFornitoreReportManager
    {
        public TipologiaBloccoFornitoriReportManager()
        {
        }
    }
}
