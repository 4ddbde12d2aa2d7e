using Pellarex.EstroAF;

namespace Pellarex.Importatore
{
    /// <summary>
    /// Sealed and adds no members to TestaImportatore; only the type tells it apart.
    /// </summary>
    public sealed class TestaImportatoreORDClienteInORDFornitore : TestaImportatore
    {
        public TestaImportatoreORDClienteInORDFornitore() : base()
        {
        }
    }
}
