using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Common
{
    /// <summary>
    /// Row of the temporary tables of the details already entered (DettagliPrecedenti and
    /// DettagliPrecedentiAltreRighe) that the details data layer creates from the document's detail
    /// table and fills with RigaDettaglioMovimentazioneBase rows; its queries read them by SQL.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaDettaglioMovimentazioneTempTable : AbstractTempTableItem
    {
    }
}
