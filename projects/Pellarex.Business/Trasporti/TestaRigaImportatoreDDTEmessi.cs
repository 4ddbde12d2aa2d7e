/*
 * Sealed type that only forwards construction to TestaRigaImportatoreCliente, adding nothing.
 */
using Pellarex.EstroAF;

namespace Pellarex.Trasporti
{
    public sealed class TestaRigaImportatoreDDTEmessi : TestaRigaImportatoreCliente
    {
        public TestaRigaImportatoreDDTEmessi() : base()
        { }
    }
}
