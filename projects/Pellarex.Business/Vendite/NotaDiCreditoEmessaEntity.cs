/*
 * Issued credit-note entity that mirrors the issued invoice: a fixed document type, a typed row
 * collection exposed as IList, and row setup that copies the prepaid service into the row before
 * calling the base, only when the document is Pagati or PagatiAccantonati.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using System.Collections;

namespace Pellarex.Vendite
{
    [global::System.Runtime.Serialization.DataContractAttribute(Namespace = "http://www.pellarex.it/entity")]
    public class NotaDiCreditoEmessaEntity : NotaDiCreditoEmessaBaseEntity
    {
        [ColumnAttribute(Name = "TipoDocumento")]
        public override TipologiaDocumento TipoDocumento => TipologiaDocumento.NotaDiCreditoEmessa;

        public override void SetRigaDocumento(RigaDocumentoBase rigaBase, 
            RigaDocumentoCommonResult rigaDocumentoBaseResult)
        {
            RigaDocumentoVenditaResult rigaDocVenditaResult = rigaDocumentoBaseResult as RigaDocumentoVenditaResult;
            RigaDocumentoNotaDiCreditoEmessa riga = rigaBase as RigaDocumentoNotaDiCreditoEmessa;
            // Only this branch dereferences riga and rigaDocVenditaResult, so prepaid notes
            // require a RigaDocumentoNotaDiCreditoEmessa row and a RigaDocumentoVenditaResult.
            if (this.TipoDocumentoPrepagati == TipoOrdinePrepagati.Pagati || this.TipoDocumentoPrepagati == TipoOrdinePrepagati.PagatiAccantonati)
            {
                riga.ServizioPrepagato = rigaDocVenditaResult.ServizioPrepagato;
            }
            base.SetRigaDocumento(rigaBase, rigaDocumentoBaseResult);
        }

        public override void SetRigaDocumento(RigaDocumentoBase rigaBase, 
            RigaDocumentoCommonResult rigaDocumentoBaseResult, ref int numeroRigaCorrente)
        {
            base.SetRigaDocumento(rigaBase, rigaDocumentoBaseResult, ref numeroRigaCorrente);
        }

        [System.Runtime.Serialization.DataMemberAttribute]
        public ObservableSlave1N<RigaDocumentoNotaDiCreditoEmessa> RigheDocumento { get; set; }

        public override IList GetRigheDocumento()
        {
            // Returns null when RigheDocumento was never assigned.
            return this.RigheDocumento;
        }
    }
}
