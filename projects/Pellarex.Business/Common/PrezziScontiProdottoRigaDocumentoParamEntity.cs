/*
 * Packs twenty-nine inputs for one product on a document row into a serializable parameter object
 * with no logic. It overlaps PrezziScontiArticoloParamEntity but names some members differently
 * (Dettaglio, NumeroSconti). It also adds IdAnagraficaFornitore, a Leads flag and five further
 * Tipo enums. Values moved between the two classes must therefore be mapped field by field.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Common
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class PrezziScontiProdottoRigaDocumentoParamEntity : GenericParamEntity
    {
        #region Constructors
        /// <summary>
        /// As with any DataContract type, deserialization skips this constructor, so it cannot be
        /// relied on to initialize members.
        /// </summary>
        public PrezziScontiProdottoRigaDocumentoParamEntity() : base()
        {
        }
        #endregion
     
        #region Property
        [DataMember]
        public int IdListino { get; set; }

        [DataMember]
        public TipoListino TipoListino { get; set; }

        [DataMember]
        public DateTime DataListino { get; set; }

        [DataMember]
        public string Prodotto { get; set; }

        [DataMember]
        public string Deposito { get; set; }

        [DataMember]
        public string UnitaMisura { get; set; }

        [DataMember]
        public decimal Quantita { get; set; }

        [DataMember]
        public TipoFamigliaDocumento TipoFamiglia { get; set; }

        [DataMember]
        public TipoAnagrafica TipoAnagrafica { get; set; }

        [DataMember]
        public bool Leads { get; set; }

        /// <summary>
        /// IdAnagrafica and IdAnagraficaFornitore are separate ints that both default to 0; nothing
        /// in this class links them.
        /// </summary>
        [DataMember]
        public int IdAnagrafica { get; set; }

        [DataMember]
        public string CausaleMagazzino { get; set; }

        [DataMember]
        public string Proprieta { get; set; }

        [DataMember]
        public string Divisa { get; set; }

        [DataMember]
        public Cambio CambioDocumento { get; set; }

        [DataMember]
        public decimal Aliquota { get; set; }

        [DataMember]
        public bool ValoreUnitarioIvato { get; set; }

        [DataMember]
        public string Categoria { get; set; }

        [DataMember]
        public bool Dettaglio { get; set; }

        [DataMember]
        public int IdAnagraficaFornitore { get; set; }

        [DataMember]
        public short NumeroSconti { get; set; }

        [DataMember]
        public decimal FattoreConversione { get; set; }

        [DataMember]
        public TipoRigaDocumento TipoRiga { get; set; }

        [DataMember]
        public TipologiaDocumento TipoDocumento { get; set; }

        [DataMember]
        public TipoPrezzoProdotto TipoPrezzoProdotto { get; set; }

        [DataMember]
        public TipoPrezzoLavorazione TipoPrezzoLavorazione { get; set; }

        [DataMember]
        public TipoArticolo TipoArticolo { get; set; }

        /// <summary>
        /// The property is named TipoRiparto while its type is TipoRipartoAnalitico. The wire name
        /// follows the property, not the type.
        /// </summary>
        [DataMember]
        public TipoRipartoAnalitico TipoRiparto { get; set; }

        [DataMember]
        public TipoMovimentoAnalitico TipoMovimentoAnalitico { get; set; }
        #endregion
    }
}
