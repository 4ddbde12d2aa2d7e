/*
 * Holds the header of one intrastat list as a mapped, serializable entity: the list type, year and
 * period, presentation flags, the delegated party's details, and per-section row counts and
 * amounts. Each of the four sections has a row total and an amount total. Nothing in this class
 * computes them, so whoever fills the entity must keep them in line with the rows they describe.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;
using Pellarex.Enum;

namespace Pellarex.Intrastat
{
    [DataContract(Namespace = "http://www.softwarehouse.example/entity")]
    public class ElenchiIntrastat : EntityDataInfoBase
    {
        /// <summary>
        /// Typed as the TipoElencoIntrastat enum, although its column is named TipoRegIntra.
        /// </summary>
        [DataMember]
        [Column(Name = "TipoRegIntra")]
        public TipoElencoIntrastat Elenco { get; set; }

        [DataMember]
        [Column(Name = "Anno")]
        public short Anno { get; set; }

        [DataMember]
        [Column(Name = "Periodo")]
        public short Periodo { get; set; }

        /// <summary>
        /// Kept as a separate int; the class does not derive it from Anno or Periodo.
        /// </summary>
        [DataMember]
        [Column(Name = "NrRifDischetto")]
        public int NumeroRiferimentoDischetto { get; set; }

        [DataMember]
        [Column(Name = "PrimaPresentazione")]
        public bool PrimaPresentazione { get; set; }

        [DataMember]
        [Column(Name = "CessazioneVariazionePIVA")]
        public bool CessazioneVariazionePIVA { get; set; }

        /// <summary>
        /// Goes together with the fields that follow, whose columns end in SD. The class does not
        /// clear those fields when this flag is false, so they keep whatever was assigned.
        /// </summary>
        [DataMember]
        [Column(Name = "SoggettoDelegato")]
        public bool SoggettoDelegato { get; set; }

        [DataMember]
        [Column(Name = "RagioneSocialeSD")]
        public string RagioneSocialeDelegato { get; set; }

        [DataMember]
        [Column(Name = "IndirizzoSD")]
        public string IndirizzoDelegato { get; set; }

        [DataMember]
        [Column(Name = "CittaSD")]
        public string CittaDelegato { get; set; }

        [DataMember]
        [Column(Name = "CapSD")]
        public string CapDelegato { get; set; }

        [DataMember]
        [Column(Name = "ProvinciaSD")]
        public string ProvinciaDelegato { get; set; }

        [DataMember]
        [Column(Name = "PartitaIvaSD")]
        public string PartitaIvaDelegato { get; set; }

        [DataMember]
        [Column(Name = "TelefonoSD")]
        public string TelefonoDelegato { get; set; }

        [DataMember]
        [Column(Name = "TotaleRigheSez1")]
        public int TotaleRigheSezione1 { get; set; }

        [DataMember]
        [Column(Name = "TotaleRigheSez2")]
        public int TotaleRigheSezione2 { get; set; }

        [DataMember]
        [Column(Name = "TotaleImportoSez1")]
        public decimal TotaleImportoSezione1 { get; set; }

        [DataMember]
        [Column(Name = "TotaleImportoSez2")]
        public decimal TotaleImportoSezione2 { get; set; }

        [DataMember]
        [Column(Name = "TotaleRigheSez3")]
        public int TotaleRigheSezione3 { get; set; }

        [DataMember]
        [Column(Name = "TotaleRigheSez4")]
        public int TotaleRigheSezione4 { get; set; }

        [DataMember]
        [Column(Name = "TotaleImportoSez3")]
        public decimal TotaleImportoSezione3 { get; set; }

        [DataMember]
        [Column(Name = "TotaleImportoSez4")]
        public decimal TotaleImportoSezione4 { get; set; }

        /// <summary>
        /// Mapped to the ContenutoSezioni1_3 column as a plain int; the class puts no range on it.
        /// </summary>
        [DataMember]
        [Column(Name = "ContenutoSezioni1_3")]
        public int ContenutoSezioni1_3 { get; set; }
    }
}
