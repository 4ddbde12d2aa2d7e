/*
 * Bundles data for a distinta base explosion: unit of measure, quantity and conversion factor,
 * link and phase rows as TempTable values, and a revision id. It also carries the finished-product
 * value with its valuation type, result lists of document and phase rows, and the explosion
 * parameters. No member is column-mapped and none is initialized, so every reference member starts
 * null.
 */
namespace Pellarex.Common
{
    using Pellarex.Enum;
    using Pellarex.EstroAF;
    using System.Collections.Generic;

    [System.Runtime.Serialization.DataContract(Namespace="http://www.pellarex.it/entity")]
    public class EsplosioneDistintaBaseEntityDataInfo : EntityDataInfoBase
    {
        [System.Runtime.Serialization.DataMember]
        public string UnitaMisura { get; set; }

        [System.Runtime.Serialization.DataMember]
        public decimal Quantita { get; set; }

        [System.Runtime.Serialization.DataMember]
        public decimal FattoreConversione { get; set; }

        [System.Runtime.Serialization.DataMember]
        public TempTable RigheLegami { get; set; }

        [System.Runtime.Serialization.DataMember]
        public TempTable RigheFasi { get; set; }

        [System.Runtime.Serialization.DataMember]
        public bool TrasformaArticoloInNota { get; set; }

        [System.Runtime.Serialization.DataMember]
        public int IdRevisione { get; set; }

        [System.Runtime.Serialization.DataMember]
        public decimal ValoreProdottoFinito { get; set; }

        [System.Runtime.Serialization.DataMember]
        public TipoValorizzazioneProdottoFinitoSemilavorati TipoValorizzazioneProdottoFinito { get; set; }

        /// <summary>
        /// The result lists are not created here, so code that adds rows must first assign a list.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public List<RigaDocumentoBaseResult> RigheDocumentoResult { get; set; }

        [System.Runtime.Serialization.DataMember]
        public List<RigaFaseDistintaBaseResult> RigheDocumentoFasiResult { get; set; }

        [System.Runtime.Serialization.DataMember]
        public ParametriEsplosioneDistintaBase ParametriEsplosioneDistintaBase { get; set; }
    }
}
