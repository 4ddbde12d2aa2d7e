using System.Collections.Generic;

namespace Pellarex.Operativi
{
    /// <summary>
    /// Component rows produced by a bill-of-materials explosion, in the order they are to be inserted
    /// (DocumentoOperativoManager.RicalcolaRigheDistintaBase).
    /// </summary>
    public class RigaCompDBList<T> : List<T>
    {
    }
}
