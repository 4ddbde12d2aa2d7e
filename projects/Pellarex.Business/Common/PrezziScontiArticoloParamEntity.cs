/*
 * Gathers twenty-four inputs for one product into a serializable parameter object with no logic.
 * Unlike PrezziScontiProdottoRigaDocumentoParamEntity, it carries ValoreCorrente, ScontoCorrente
 * and NumeroSconto, and it names its detail flag DettaglioSconti rather than Dettaglio.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Common
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class PrezziScontiArticoloParamEntity : GenericParamEntity
    {
        #region Constructors
        /// <summary>
        /// DataContractSerializer does not run constructors when it deserializes, so anything set
        /// up here would be missing on instances that arrive over the wire.
        /// </summary>
        public PrezziScontiArticoloParamEntity() : base()
        {
        }
        #endregion

        #region Property
        [DataMember]
        public TipoFamigliaDocumento TipoFamiglia { get; set; }

        [DataMember]
        public TipoAnagrafica TipoAnagrafica { get; set; }

        [DataMember]
        public decimal ValoreCorrente { get; set; }

        [DataMember]
        public short NumeroSconto { get; set; }
        
        [DataMember]
        public decimal ScontoCorrente { get; set; }

        [DataMember]
        public int IdListino { get; set; }

        [DataMember]
        public DateTime DataListino { get; set; }

        [DataMember]
        public string Prodotto { get; set; }

        [DataMember]
        public string Deposito { get; set; }

        [DataMember]
        public string UnitaMisura { get; set; }

        [DataMember]
        public string Proprieta { get; set; }

        [DataMember]
        public string Divisa { get; set; }

        [DataMember]
        public decimal Quantita { get; set; }

        [DataMember]
        public decimal Aliquota { get; set; }

        [DataMember]
        public int IdAnagrafica { get; set; }

        [DataMember]
        public bool DettaglioSconti { get; set; }

        [DataMember]
        public bool ValoreUnitarioIvato { get; set; }

        /// <summary>
        /// CambioDocumento is a reference type and stays null unless it is set or sent.
        /// </summary>
        [DataMember]
        public Cambio CambioDocumento { get; set; }

        [DataMember]
        public string Categoria { get; set; }

        [DataMember]
        public string CausaleMagazzino { get; set; }

        [DataMember]
        public TipoListino TipoListino { get; set; }

        [DataMember]
        public TipoRigaDocumento TipoRiga { get; set; }

        /// <summary>
        /// FattoreConversione defaults to 0, not 1, when it is neither assigned nor present in the
        /// payload.
        /// </summary>
        [DataMember]
        public decimal FattoreConversione { get; set; }

        [DataMember]
        public TipologiaDocumento TipoDocumento { get; set; }
        #endregion
    }
}
