using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Importatore
{
    /// <summary>
    /// Classe della tabella temporanea di sole righe dell'importatore, che riporta testata e riga
    /// su un solo record; ogni tipo di importazione ne deriva una classe sigillata
    /// (TestaRigaImportatoreDDTEmessi, ...). Le colonne della query si leggono con Field.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public abstract class TestaRigaImportatore : AbstractTempTableItem
    {
    }
}
