/*
 * A serializable carrier with no logic: per-rate rows plus document totals, ritenuta and cassa
 * figures, each written out as a DataMember.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Pellarex.Enum;
using System.Xml.Serialization;
using Pellarex.Common;

namespace Pellarex.Common
{
    [DataContract]
    public class DatiParcellaXML
    {

        /// <summary>
        /// The list has no initializer, so it stays null until a caller assigns one.
        /// </summary>
        [DataMember]
        public List<XmlFatturazioneElettronicaRiga> RigheContropartitaPerAliquota { get; set; }

        [DataMember]
        public decimal ImportoTotaleDocumento { get; set; }

        [DataMember]
        public decimal ImportoRitenuta { get; set; }

        /// <summary>
        /// The rate sits beside ImportoRitenuta and is not used to compute it; nothing here keeps
        /// the two consistent.
        /// </summary>
        [DataMember]
        public decimal AliquotaRitenuta { get; set; }

        [DataMember]
        public string TipoRitenuta { get; set; }

        [DataMember]
        public string TipoCassaPrevidenziale { get; set; }

        [DataMember]
        public decimal AliquotaCassaAlbo { get; set; }

        [DataMember]
        public decimal ImportoContributoCassaAlbo { get; set; }

        [DataMember]
        public decimal AliquotaIvaCassa { get; set; }

        [DataMember]
        public bool CassaSoggettaRitenuta { get; set; }

    }
}
