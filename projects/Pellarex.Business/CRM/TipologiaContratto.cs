/*
 * Contract type record with a code, a description, two int settings (PeriodicitaRinnovo and
 * PreavvisoDisdetta) and two flags. Each is an auto-property mapped by Column attribute, without
 * change notifications.
 */
using System.Runtime.CompilerServices;
using Pellarex.EstroAF;
using Pellarex.Enum;
using System.Runtime.Serialization;

namespace Pellarex.CRM
{
    /// <summary>
    /// Tabella Tipologia Tipologia Contratti
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class TipologiaContratto : EntityDataInfoBase
    {
        public TipologiaContratto() { }

        [DataMember]
        [Column(Name = "CodTipologiaContratto")]
        public string CodiceTipologiaContratto { get; set; }

        [DataMember]
        [Column(Name = "Descrizione")]
        public string Descrizione { get; set; }

        [DataMember]
        [Column(Name = "PeriodicitaRinnovo")]
        public int PeriodicitaRinnovo { get; set; }

        [DataMember]
        [Column(Name = "PreavvisoDisdetta")]
        public int PreavvisoDisdetta { get; set; }

        [DataMember]
        [Column(Name = "RinnovoTacito")]
        public bool RinnovoTacito { get; set; }

        /// <summary>
        /// Property Scadenza3112 maps to column Scadenza31_12, whose underscore the property name
        /// drops.
        /// </summary>
        [DataMember]
        [Column(Name = "Scadenza31_12")]
        public bool Scadenza3112 { get; set; }
    }
}
