using Pellarex.Enum;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Acquisti
{
    /// <summary>
    /// Entità base per la sezione del fincato riferita alle note di credito ricevute dal Fornitore.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class FincatoNotaDiCreditoRicevutaEntity : FincatoDocumentiRicevutiEntity
    {
        /// <summary>
        /// Costruttore di default.
        /// </summary>
        public FincatoNotaDiCreditoRicevutaEntity()
        {
            // Replaces the Nessuno type left by FincatoDocumentiRicevutiEntity; both states keep
            // their confirmed starting value.
            this.TipoDocumento = TipologiaDocumento.NotaDiCreditoRicevuta;
        }

        ///<summary>
        /// Dms associato al report di stampa del documento
        ///</summary>
        public override DmsReportAttachment DmsReportAttachment()
        {
            // PkLink carries the document id; ItemName is the credit-note report key.
            DmsReportAttachment retVal = new DmsReportAttachment();
            retVal.ItemName = "NoteAccreditoRicevute";
            retVal.PkLink = this.IdDocumento.ToString();
            return retVal;
        }
    }
}
