/*
 * Holds the parameters for a production order row on top of RigaDocumentoBaseParamEntity, not the
 * operational row base that purchase and sales rows use. Every property is a data member: the
 * DistintaBase references, the PrelievoWIP group, the registration and start dates, Provenienza,
 * the Fasi group and a free Nota.
 */
using System.Runtime.Serialization;
using Pellarex.Enum;

namespace Pellarex.Produzione
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaOrdineProduzioneParamEntity : Pellarex.Common.RigaDocumentoBaseParamEntity
    {
        [DataMember]
        public TipoRigaLegameDistintaBase TipoFiglio { get; set; }
        [DataMember]
        public int IdDistintaSemilavorato { get; set; }
        /// <summary>
        /// CodiceDistintaBase, IdRevisioneDistintaBase and EsplosioneDistintaBase share names with
        /// members of RigaDocumentoAcquistiParamEntity, but neither class inherits them from the
        /// other, so they are separate properties.
        /// </summary>
        [DataMember]
        public string CodiceDistintaBase { get; set; }
        [DataMember]
        public int IdRevisioneDistintaBase { get; set; }
        [DataMember]
        public int IdRevisioneSemilavorato { get; set; }
        [DataMember]
        public bool EsplosioneDistintaBase { get; set; }

        #region Prelievo WIP
        [DataMember]
        public bool PrelievoWIP { get; set; }
        [DataMember]
        public string CausaleScaricoMateriePrime { get; set; }
        [DataMember]
        public string CausaleCaricoMPPrelievoWIP { get; set; }
        [DataMember]
        public string CausaleScaricoMPPrelievoWIP { get; set; }
        [DataMember]
        public string DepositoWIP { get; set; }
        #endregion

        /// <summary>
        /// DataRegistrazione and DataPresuntoInizioProduzione stay DateTime.MinValue until
        /// assigned.
        /// </summary>
        [DataMember]
        public System.DateTime DataRegistrazione { get; set; }
        [DataMember]
        public System.DateTime DataPresuntoInizioProduzione { get; set; }
        [DataMember]
        public TipoProvenienza Provenienza { get; set; }

        #region Fasi
        [DataMember]
        public int IdDistintaFase { get; set; }
        [DataMember]
        public int IdRigaFase { get; set; }
        [DataMember]
        public int SequenzaFase { get; set; }
        [DataMember]
        public string CodiceFase { get; set; }
        #endregion

        [DataMember]
        public string Nota { get; set; }
    }
}
