/*
 * Sealed header type that only forwards construction to TestaImportatoreCliente, adding nothing.
 */
using Pellarex.EstroAF;

namespace Pellarex.Trasporti
{
    public sealed class TestaImportatoreDDTEmessi : TestaImportatoreCliente
    {
        public TestaImportatoreDDTEmessi() : base()
        { }
    }
}
