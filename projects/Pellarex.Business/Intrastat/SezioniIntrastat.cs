/*
 * Holds one aggregated section record as a serializable data contract, each auto-property bound to
 * a named column. Unlike the row and header classes beside it, its setters raise no change
 * notifications, so assignments are plain field writes. Several property names differ from their
 * column names; for example, NumeroOperazioniAggregate reads column Cnt, so queries and mappings
 * must use the column names. The class computes none of its totals or counts.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Intrastat
{
    /// <summary>
    /// aggregazione righe intrastat
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class SezioniIntrastat : AbstractTempTableItem
    {
        /// <summary>
        /// Bound to TipoRegIntra, the same column the header class binds for its list type, and
        /// typed with the same enum.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "TipoRegIntra")]
        public Pellarex.Enum.TipoElencoIntrastat TipoElencoIntrastat { get; set; }

        [DataMember]
        [Pellarex.EstroAF.Column(Name = "Sezione")]
        public short Sezione { get; set; }

        [DataMember]
        [Pellarex.EstroAF.Column(Name = "TotaleOperazioni")]
        public decimal TotaleOperazioni { get; set; }

        [DataMember]
        [Pellarex.EstroAF.Column(Name = "TotaleOperazioniValuta")]
        public decimal TotaleOperazioniValuta { get; set; }

        [DataMember]
        [Pellarex.EstroAF.Column(Name = "TotImportoStatistico")]
        public decimal TotaleImportoStatistico { get; set; }

        /// <summary>
        /// The supplementary-unit and net-mass totals are both int, so fractional totals cannot be
        /// held here, unlike the decimal money totals above.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "TotUnSuppl")]
        public int TotaleUnitaSupplementare { get; set; }

        [DataMember]
        [Pellarex.EstroAF.Column(Name = "TotMassaNetta")]
        public int TotaleMassaNetta { get; set; }

        [DataMember]
        [Pellarex.EstroAF.Column(Name = "CodModoTrasporto")]
        public string ModoTrasporto { get; set; }

        [DataMember]
        [Pellarex.EstroAF.Column(Name = "CodGruppoConsegna")]
        public string GruppoConsegna { get; set; }

        [DataMember]
        [Pellarex.EstroAF.Column(Name = "CodNomenclatura")]
        public string Nomenclatura { get; set; }

        [DataMember]
        [Pellarex.EstroAF.Column(Name = "CodNatura")]
        public string Natura { get; set; }

        [DataMember]
        [Pellarex.EstroAF.Column(Name = "CodiceIva")]
        public string CodiceIva { get; set; }

        [DataMember]
        [Pellarex.EstroAF.Column(Name = "ProvOrigine")]
        public string ProvinciaOrigine { get; set; }

        [DataMember]
        [Pellarex.EstroAF.Column(Name = "CodPaeseDestinazione")]
        public string PaeseDestinazione { get; set; }

        [DataMember]
        [Pellarex.EstroAF.Column(Name = "CodPaeseProven")]
        public string PaeseProvenienza { get; set; }

        [DataMember]
        [Pellarex.EstroAF.Column(Name = "CodPaeseOrigine")]
        public string PaeseOrigine { get; set; }

        [DataMember]
        [Pellarex.EstroAF.Column(Name = "ProvDestinazione")]
        public string ProvinciaDestinazione { get; set; }

        [DataMember]
        [Pellarex.EstroAF.Column(Name = "Stato")]
        public string Stato { get; set; }

        /// <summary>
        /// Month, quarter and year are separate shorts with no check that they agree; the property
        /// names end in Riferimento while the columns end in Rif.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "MeseRif")]
        public short MeseRiferimento { get; set; }

        [DataMember]
        [Pellarex.EstroAF.Column(Name = "TrimestreRif")]
        public short TrimestreRiferimento { get; set; }

        [DataMember]
        [Pellarex.EstroAF.Column(Name = "AnnoRif")]
        public short AnnoRiferimento { get; set; }

        [DataMember]
        [Pellarex.EstroAF.Column(Name = "NumeroDocumento")]
        public string NumeroDocumento { get; set; }

        /// <summary>
        /// DateTime is a value type, so an unset date reads as DateTime.MinValue rather than null.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "DataDocumento")]
        public DateTime DataDocumento { get; set; }

        [DataMember]
        [Pellarex.EstroAF.Column(Name = "CodServizioCPA")]
        public string ServizioCPA { get; set; }

        [DataMember]
        [Pellarex.EstroAF.Column(Name = "CodModalitaErogazione")]
        public string ModalitaErogazione { get; set; }

        [DataMember]
        [Pellarex.EstroAF.Column(Name = "CodModalitaIncasso")]
        public string ModalitaIncasso { get; set; }

        [DataMember]
        [Pellarex.EstroAF.Column(Name = "CodPaesePagamento")]
        public string PaesePagamento { get; set; }

        [DataMember]
        [Pellarex.EstroAF.Column(Name = "CodDivisa")]
        public string Divisa { get; set; }

        [DataMember]
        [Pellarex.EstroAF.Column(Name = "SezioneDoganale")]
        public string SezioneDoganale { get; set; }

        /// <summary>
        /// ProtocolloDichiarazione and ProgressivoSezione are ints with no uniqueness or range
        /// enforced by this class.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "ProtocolloDichiarazione")]
        public int ProtocolloDichiarazione { get; set; }

        [DataMember]
        [Pellarex.EstroAF.Column(Name = "ProgressivoSezione")]
        public int ProgressivoSezione { get; set; }

        [DataMember]
        [Pellarex.EstroAF.Column(Name = "CodNaturaB")]
        public string NaturaB { get; set; }

        /// <summary>
        /// Property CodIvaDestinatario binds column CodiceIvaDestinatario, which the row class
        /// exposes under the full name.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "CodiceIvaDestinatario")]
        public string CodIvaDestinatario { get; set; }

        [DataMember]
        [Pellarex.EstroAF.Column(Name = "CodPaeseDestinatario")]
        public string CodPaeseDestinatario { get; set; }

        /// <summary>
        /// Column TipoOperazione is exposed here as a plain int, while the row class binds the same
        /// column name to the TipoOperazioneCallOffStock enum; converting between them goes through
        /// the enum's underlying values.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "TipoOperazione")]
        public int TipoOperazioneCallOffStock { get; set; }

        [DataMember]
        [Pellarex.EstroAF.Column(Name = "CodPaeseNuovoDestinatario")]
        public string CodPaeseNuovoDestinatario { get; set; }

        [DataMember]
        [Pellarex.EstroAF.Column(Name = "CodiceIvaNuovoDestinatario")]
        public string CodIvaNuovoDestinatario { get; set; }

        /// <summary>
        /// An int count bound to column Cnt; it reads 0 when never set.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "Cnt")]
        public int NumeroOperazioniAggregate { get; set; }
    }
}
