/*
 * Describes an accounting register numbering record as a data contract mapped column by column. It
 * only stores the last protocol number and date; nothing here increments or checks them.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Common
{
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class SezionaliContabili : EntityDataInfoBase
    {
        public SezionaliContabili() : base() { }

        #region DBColumns
        /// <summary>
        /// The column name starts with a lowercase "id" while the property uses IdNumerazione, so
        /// the Name string must be kept exactly as spelled.
        /// </summary>
        [DataMember]
        [Column(Name = "idNumerazione")]
        public Int32 IdNumerazione { get; set; }

        [DataMember]
        [Column(Name = "CodEsercizio")]
        public Int16 CodEsercizio { get; set; }

        [DataMember]
        [Column(Name = "Sezionale")]
        public String Sezionale { get; set; }

        [DataMember]
        [Column(Name = "Descrizione")]
        public String Descrizione { get; set; }

        [DataMember]
        [Column(Name = "Prefisso")]
        public String Prefisso { get; set; }

        [DataMember]
        [Column(Name = "Suffisso")]
        public String Suffisso { get; set; }

        /// <summary>
        /// UltimoProtocollo defaults to 0 and UltimaData to DateTime.MinValue when no values are
        /// loaded.
        /// </summary>
        [DataMember]
        [Column(Name = "UltimoProtocollo")]
        public Int32 UltimoProtocollo { get; set; }
        
        [DataMember]
        [Column(Name = "UltimaData")]
        public DateTime UltimaData { get; set; }
        #endregion DBColumns
    }
}
