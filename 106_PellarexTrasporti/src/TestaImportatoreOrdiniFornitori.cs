using Pellarex.EstroAF;
using Pellarex.Core.Entity.Logic;
using Pellarex.Core.Entity;
using Pellarex.Gestionale.Commons;
using Pellarex.Core.Entity.Access;
using Pellarex.Logistica.Entity.Logic;
using Pellarex.Commons.Entity;

namespace Pellarex.Trasporti
{
    /// <summary>
    /// Classe di gestione della testata Arrivo Fornitore
    /// </summary>
    public sealed class TestaImportatoreOrdiniFornitori : TestaImportatoreFornitore
    {
       


    }
}
