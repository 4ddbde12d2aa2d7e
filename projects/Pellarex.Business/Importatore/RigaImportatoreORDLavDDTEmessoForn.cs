/*
 * Sealed RigaImportatore subtype for ORDLavDDTEmessoForn, with only a base-calling constructor.
 */
using Pellarex.EstroAF;

namespace Pellarex.Importatore
{
    public sealed class RigaImportatoreORDLavDDTEmessoForn : RigaImportatore
    {
        public RigaImportatoreORDLavDDTEmessoForn() : base()
        {
        }
    }
}
