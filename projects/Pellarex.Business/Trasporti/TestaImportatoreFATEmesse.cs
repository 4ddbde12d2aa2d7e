/*
 * Sealed header type that only forwards construction to TestaImportatoreCliente, adding nothing.
 */
using Pellarex.EstroAF;

namespace Pellarex.Trasporti
{
    public sealed class TestaImportatoreFATEmesse : TestaImportatoreCliente
    {
        public TestaImportatoreFATEmesse() : base()
        { }
    }
}
