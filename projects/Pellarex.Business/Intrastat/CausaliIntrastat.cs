/*
 * Describes one intrastat causale as a flat entity. Each property carries a DataMember attribute
 * for contract serialization and a Column attribute naming the column it maps to. The class adds
 * no behaviour beyond what EntityDataInfoBase provides.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;
using Pellarex.Enum;

namespace Pellarex.Intrastat
{
    [DataContract(Namespace = "http://www.softwarehouse.example/entity")]
    public class CausaliIntrastat : EntityDataInfoBase
    {

        /// <summary>
        /// The column name CodCausIntra differs from the property name, so queries and mappings
        /// that work on columns must use the name given here.
        /// </summary>
        [DataMember]
        [Column(Name = "CodCausIntra")]
        public string CausaleIntrastat { get; set; }

        [DataMember]
        [Column(Name = "Descrizione")]
        public string Descrizione { get; set; }

        /// <summary>
        /// Unlike the neighbouring code properties this is an int, mapped to the column
        /// idCondConsegna; an unset value stays 0.
        /// </summary>
        [DataMember]
        [Column(Name = "idCondConsegna")]
        public int CondizioneConsegna { get; set; }

        [DataMember]
        [Column(Name = "CodNatura")]
        public string Natura { get; set; }

        [DataMember]
        [Column(Name = "CodNaturaB")]
        public string NaturaB { get; set; }

        [DataMember]
        [Column(Name = "CodModoTrasporto")]
        public string ModalitaTrasporto { get; set; }

        [DataMember]
        [Column(Name = "CodModalitaErogazione")]
        public string ModalitaErogazione { get; set; }

        [DataMember]
        [Column(Name = "CodModalitaIncasso")]
        public string ModalitaIncasso { get; set; }

        [DataMember]
        [Column(Name = "PercSpeseSped")]
        public decimal SpeseSpedizione { get; set; }

        [DataMember]
        [Column(Name = "TipoRipartizione")]
        public TipoRipartizioneSpeseIntrastat TipoRipartizione { get; set; }

        [DataMember]
        [Column(Name = "Rettifica")]
        public bool Rettifica { get; set; }

        [DataMember]
        [Column(Name = "RipartisciSpeseConsegnaRigheIntra")]
        public bool RipartisciSpeseConsegnaSuRigheIntra { get; set; }


    }
}
