using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Importatore
{
    /// <summary>
    /// Classe di riga delle tabelle temporanee testata-righe dell'importatore; ogni tipo di
    /// importazione ne deriva una classe sigillata (RigaImportatoreDDTEmessi, ...). Le colonne
    /// della query si leggono con Field.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public abstract class RigaImportatore : AbstractTempTableItem
    {
    }
}
