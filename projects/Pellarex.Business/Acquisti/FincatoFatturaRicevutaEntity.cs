using Pellarex.Enum;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Acquisti
{
    /// <summary>
    /// Entità base per la sezione del fincato riferita alle fatture ricevute dal Fornitore.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class FincatoFatturaRicevutaEntity : FincatoDocumentiRicevutiEntity
    {
        /// <summary>
        /// Costruttore di default.
        /// </summary>
        public FincatoFatturaRicevutaEntity()
        {
            // The base constructor leaves TipoDocumento as Nessuno; each concrete received
            // document sets its own type, as done here.
            this.TipoDocumento = TipologiaDocumento.FatturaRicevuta;
        }

        ///<summary>
        /// Dms associato al report di stampa del documento
        ///</summary>
        public override DmsReportAttachment DmsReportAttachment()
        {
            // PkLink is the document id as text; ItemName is the received-invoice report key.
            DmsReportAttachment retVal = new DmsReportAttachment();
            retVal.ItemName = "FattureRicevute";
            retVal.PkLink = this.IdDocumento.ToString();
            return retVal;
        }
    }
}
