using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Scadenziario
{
    /// <summary>
    /// Gestisce la traccia delle prime note del Split Payment
    /// </summary>
    [DataContract]
    public class SplitPayment : EntityDataInfoBase
    {
        /// <summary>
        /// Costruttore
        /// </summary>
        public SplitPayment() { }

        /// <summary>
        /// Totale dell'Imposta in Valuta di Conto
        /// </summary>
        [DataMember]
        [Column(Name = "TotaleImposta")]
        public decimal TotaleImposta { get; set; }

        /// <summary>
        /// Totale dell'Imposta in Valuta Base
        /// </summary>
        [DataMember]
        [Column(Name = "TotaleImpostaVB")]
        public decimal TotaleImpostaVB { get; set; }

        /// <summary>
        /// Totale del Documento in Valuta di Conto
        /// </summary>
        [DataMember]
        [Column(Name = "TotaleDocumento")]
        public decimal TotaleDocumento { get; set; }

        /// <summary>
        /// Totale del Documento in Valuta Base
        /// </summary>
        [DataMember]
        [Column(Name = "TotaleDocumentoVB")]
        public decimal TotaleDocumentoVB { get; set; }

        /// <summary>
        /// Codice della Divisa del Documento
        /// </summary>
        [DataMember]
        [Column(Name = "CodDivisa")]
        public string DivisaDocumento { get; set; }
    }
}
