/*
 * Sealed row type that only forwards construction to RigaImportatoreCliente, adding nothing.
 */
using Pellarex.EstroAF;

namespace Pellarex.Trasporti
{
    public sealed class RigaImportatoreFATEmesse : RigaImportatoreCliente
    {
        public RigaImportatoreFATEmesse() : base()
        { }
    }
}
