using Pellarex.EstroAF;

namespace Pellarex.Trasporti
{
    /// <summary>
    /// Classe di gestione della testata Arrivo Fornitore
    /// </summary>
    public sealed class TestaImportatoreOrdiniFornitori : TestaImportatoreFornitore
    {
       


    }
}
