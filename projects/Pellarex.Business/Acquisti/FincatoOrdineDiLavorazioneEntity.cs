using Pellarex.Enum;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Acquisti
{
    /// <summary>
    /// Entità base per la sezione del fincato riferita ai Documenti.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class FincatoOrdineDiLavorazioneEntity : FincatoOrdineAFornitoreEntity
    {
        /// <summary>
        /// Costruttore di default.
        /// </summary>
        public FincatoOrdineDiLavorazioneEntity()
        {
            // The base constructor has already set TipoDocumento to Ordine and both states to
            // Inviato; only the type changes here.
            this.TipoDocumento = TipologiaDocumento.OrdineLavorazione;
        }

        /// <summary>
        ///Dms associato al report Legato all'entità
        /// </summary>
        public override DmsReportAttachment DmsReportAttachment()
        {
            // Same link shape as the supplier order, with its own report key.
            DmsReportAttachment retVal = new DmsReportAttachment();
            retVal.ItemName = "RptStampaOrdineLavorazione";
            retVal.PkLink = this.IdDocumento.ToString();
            return retVal;
        }
    }
}
