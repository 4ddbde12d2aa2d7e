using Pellarex.EstroAF;
using Pellarex.Core.Entity;
using Pellarex.Gestionale.Commons;
using Pellarex.Core.Entity.Access;
using Pellarex.Logistica.Entity.Logic;
using Pellarex.Commons.Entity;
using Pellarex.Core.Entity.Logic;

namespace Pellarex.Trasporti
{
    /// <summary>
    /// Sealed and adds nothing, so all row behaviour comes from RigaImportatoreFornitore.
    /// </summary>
    public sealed class RigaImportatoreOrdiniFornitori : RigaImportatoreFornitore
    {
     
  
    }
}
