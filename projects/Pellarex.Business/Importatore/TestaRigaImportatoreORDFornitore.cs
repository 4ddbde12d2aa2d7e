using Pellarex.EstroAF;

namespace Pellarex.Importatore
{
    /// <summary>
    /// Sealed and adds no members to TestaRigaImportatore; its type alone distinguishes it.
    /// </summary>
    public sealed class TestaRigaImportatoreORDFornitore : TestaRigaImportatore
    {
        public TestaRigaImportatoreORDFornitore() : base()
        {
        }
    }
}
