using Pellarex.Enum;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Acquisti
{
    /// <summary>
    /// Entità base per la sezione del fincato riferita ai Documenti Acquisto
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class FincatoDDTRicevutoDaClienteEntity : FincatoDDTRicevutoEntity
    {
        /// <summary>
        /// Costruttore di default.
        /// </summary>
        public FincatoDDTRicevutoDaClienteEntity()
        {
            // Runs after the FincatoDDTRicevutoEntity constructor, so the received-note states are
            // kept and only the type changes. Accompagnatoria is set to true again here.
            this.TipoDocumento = TipologiaDocumento.DDTRicevutoDaCliente;
            this.Accompagnatoria = true;
        }

        ///<summary>
        /// DMS associato al report di stampa del documento
        ///</summary>
        public override DmsReportAttachment DmsReportAttachment()
        {
            // PkLink is the document id as text; ItemName is the key for notes received from a
            // customer.
            DmsReportAttachment retVal = new DmsReportAttachment();
            retVal.ItemName = "DdtRicevutiDaCliente";
            retVal.PkLink = this.IdDocumento.ToString();
            return retVal;
        }
    }
}
