/*
 * Sealed type that only forwards construction to TestaRigaImportatoreCliente, adding nothing.
 */
using Pellarex.EstroAF;

namespace Pellarex.Trasporti
{
    public sealed class TestaRigaImportatoreFATEmesse : TestaRigaImportatoreCliente
    {
        public TestaRigaImportatoreFATEmesse() : base()
        { }
    }
}
