/*
 * Sealed supplier-order import row adding nothing to RigaImportatoreFornitore.
 */
using Pellarex.EstroAF;

namespace Pellarex.Trasporti
{
    public sealed class RigaImportatoreOrdiniFornitori : RigaImportatoreFornitore
    {
     
  
    }
}
