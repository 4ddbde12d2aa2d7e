/*
 * Sales-invoice document entity: it fixes the document type and links an optional contract
 * document id. Before handing each row to the base row setup, it copies the prepaid service from
 * the row result when the document is of a paid prepaid kind. Rows are kept in a typed
 * RigheDocumento collection that GetRigheDocumento returns as a plain IList for the shared
 * base-class code.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using System.Collections;

namespace Pellarex.Vendite
{
    [global::System.Runtime.Serialization.DataContractAttribute(Namespace = "http://www.pellarex.it/entity")]
    public class FatturaEmessaEntity : FatturaEmessaBaseEntity
    {
        private int mIdDocContrattoCollegato;
        [ColumnAttribute(Name = "IdDocContratto")]
        [System.Runtime.Serialization.DataMemberAttribute(Name = "TFE01")]
        public int IdDocContrattoCollegato
        {
            get
            {
                return this.mIdDocContrattoCollegato;
            }
            set
            {
                if (this.mIdDocContrattoCollegato != value)
                {
                    this.RaiseNotifyPropertyChanging(nameof(IdDocContrattoCollegato));
                    this.mIdDocContrattoCollegato = value;
                    this.RaiseNotifyPropertyChanged(nameof(IdDocContrattoCollegato));
                }
            }
        }
        
        [ColumnAttribute(Name = "TipoDocumento")]
        public override TipologiaDocumento TipoDocumento => TipologiaDocumento.FatturaEmessa;

        public override void SetRigaDocumento(RigaDocumentoBase rigaBase, 
            RigaDocumentoCommonResult rigaDocumentoBaseResult)
        {
            // Both casts use as, and their results are only dereferenced inside the prepaid
            // branch. For other document kinds a mismatched row or result passes straight to the
            // base. For Pagati or PagatiAccantonati they must be the sales types, or a
            // NullReferenceException follows.
            RigaDocumentoVenditaResult rigaDocVenditaResult = rigaDocumentoBaseResult as RigaDocumentoVenditaResult;
            RigaDocumentoFatturaEmessa riga = rigaBase as RigaDocumentoFatturaEmessa;
            if (this.TipoDocumentoPrepagati == TipoOrdinePrepagati.Pagati || this.TipoDocumentoPrepagati == TipoOrdinePrepagati.PagatiAccantonati)
            {
                riga.ServizioPrepagato = rigaDocVenditaResult.ServizioPrepagato;
            }
            base.SetRigaDocumento(rigaBase, rigaDocumentoBaseResult);
        }

        public override void SetRigaDocumento(RigaDocumentoBase rigaBase, 
            RigaDocumentoCommonResult rigaDocumentoBaseResult, ref int numeroRigaCorrente)
        {
            // Forwards the row counter by reference, so increments made by the base reach the
            // caller.
            base.SetRigaDocumento(rigaBase, rigaDocumentoBaseResult, ref numeroRigaCorrente);
        }

        [System.Runtime.Serialization.DataMemberAttribute]
        public bool FromCreazioneFatturaPrepagato { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute]
        public ObservableSlave1N<RigaDocumentoFatturaEmessa> RigheDocumento { get; set; }

        public override IList GetRigheDocumento()
        {
            return this.RigheDocumento;
        }
    }
}
