/*
 * Sealed row type that only forwards construction to RigaImportatoreCliente, adding nothing.
 */
using Pellarex.EstroAF;

namespace Pellarex.Trasporti
{
    public sealed class RigaImportatoreDDTEmessi : RigaImportatoreCliente
    {
        public RigaImportatoreDDTEmessi() : base()
        { }
    }
}
