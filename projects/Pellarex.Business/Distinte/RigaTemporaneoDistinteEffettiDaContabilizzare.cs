/*
 * Defines one row of the temporary table of batch bills to be posted. Each public auto-property is
 * serialized as a DataMember and bound to the column named in its Column attribute. There is no
 * change notification or validation, unlike ContabilizzazioneDistinteEffettiEntity, so values are
 * plain stored data. Most column names equal the property names; the exceptions are CodiceConto,
 * the two CastellettoDisponibile properties and NumeroEffettiDistinta.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Distinte
{
    /// <summary>
    /// Riga entità del temporaneo per la contabilizzazione distinte
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaTemporaneoDistinteEffettiDaContabilizzare : AbstractTempTableItem
    {
        /// <summary>
        /// Numero documento sistema
        /// </summary>
        [DataMember]
        [Column(Name = "NumDocEme")]
        public string NumDocEme { get; set; }
        
        /// <summary>
        /// Data documento sistema
        /// </summary>
        [DataMember]
        [Column(Name = "DataDocEme")]
        public DateTime DataDocEme { get; set; }
        
        /// <summary>
        /// Id della distinta
        /// </summary>
        [DataMember]
        [Column(Name = "IdDistinta")]
        public int IdDistinta { get; set; }

        /// <summary>
        /// Id della banca di accredito
        /// </summary>
        [DataMember]
        [Column(Name = "IdBancaDitta")]
        public int IdBancaDitta { get; set; }
        
        /// <summary>
        /// From here on the properties carry no doc comments; only the Column name ties each one to
        /// the table.
        /// </summary>
        [DataMember]
        [Column(Name = "Banca")]
        public string Banca { get; set; }

        [DataMember]
        [Column(Name = "NumeroDistinta")]
        public string NumeroDistinta { get; set; }

        [DataMember]
        [Column(Name = "DataDistinta")]
        public DateTime DataDistinta { get; set; }

        [DataMember]
        [Column(Name = "TipoPresentazione")]
        public TipoAccreditoEffetti TipoPresentazione { get; set; }

        [DataMember]
        [Column(Name = "DataScadenza")]
        public DateTime DataScadenza { get; set; }

        [DataMember]
        [Column(Name = "Cliente")]
        public string Cliente { get; set; }

        /// <summary>
        /// Importo valuta base
        /// </summary>
        [DataMember]
        [Column(Name = "ImportoVB")]
        public decimal ImportoVB { get; set; }

        [DataMember]
        [Column(Name = "DistintaAccorpata")]
        public bool DistintaAccorpata { get; set; }

        [DataMember]
        [Column(Name = "CastellettoLinea")]
        public decimal CastellettoLinea { get; set; }

        [DataMember]
        [Column(Name = "CastellettoBanca")]
        public decimal CastellettoBanca { get; set; }

        /// <summary>
        /// The column name drops the Castelletto prefix ("DisponibileBancaPrinc"), so renaming the
        /// property does not affect the mapping, but changing the Column name does.
        /// </summary>
        [DataMember]
        [Column(Name = "DisponibileBancaPrinc")]
        public decimal CastellettoDisponibileBancaPrinc { get; set; }

        /// <summary>
        /// Also mapped without the prefix, to "DisponibileLineaCredito".
        /// </summary>
        [DataMember]
        [Column(Name = "DisponibileLineaCredito")]
        public decimal CastellettoDisponibileLineaCredito { get; set; }

        [DataMember]
        [Column(Name = "Accettazione")]
        public bool Accettazione { get; set; }

        [DataMember]
        [Column(Name = "IdScadenza")]
        public int IdScadenza { get; set; }

        /// <summary>
        /// A short, so the installment number ranges up to 32767.
        /// </summary>
        [DataMember]
        [Column(Name = "NrRata")]
        public short NrRata { get; set; }

        /// <summary>
        /// Typed as the TipologieDistinte enum even though the column is named StatoDistinta.
        /// </summary>
        [DataMember]
        [Column(Name = "StatoDistinta")]
        public TipologieDistinte StatoDistinta { get; set; }
        
        /// <summary>
        /// Kept as a raw short rather than an enum, unlike StatoEffetto on the filter entity.
        /// </summary>
        [DataMember]
        [Column(Name = "StatoEffetto")]
        public short StatoEffetto { get; set; }

        /// <summary>
        /// The property name differs from its column "CodConto".
        /// </summary>
        [DataMember]
        [Column(Name = "CodConto")]
        public string CodiceConto { get; set; }

        [DataMember]
        [Column(Name = "Infragruppo")]
        public bool Infragruppo { get; set; }

        [DataMember]
        [Column(Name = "BancaCliente")]
        public string BancaCliente { get; set; }

        [DataMember]
        [Column(Name = "NrEffetto")]
        public int NrEffetto { get; set; }

        /// <summary>
        /// Mapped to the column "NumeroEffetti" while the property is named NumeroEffettiDistinta.
        /// </summary>
        [DataMember]
        [Column(Name = "NumeroEffetti")]
        public int NumeroEffettiDistinta { get; set; }
    }
}
