using Pellarex.EstroAF;

namespace Pellarex.Trasporti
{
    /// <summary>
    /// Classe di gestione della sezione Testata Righe di un Arrivo Fornitore
    /// </summary>
    public sealed class TestaRigaImportatoreOrdiniFornitori : TestaRigaImportatoreFornitore
    {
    }
}
