/*
 * Carries one asset movement row as a serializable entity. Each property maps to a database
 * column, and several column names differ from the property names: DataReg, CodCausale, Qta,
 * Valore and ValoreBil. Two decimal amounts come from separate columns: ValoreFiscale from Valore
 * and ValoreCivilistico from ValoreBil.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Common
{
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class MovimentoCespite : EntityDataInfoBase
    {
        [DataMember]
        [Column(Name = "IdMovCespite")]
        public int IdMovCespite { get; set; }
        /// <summary>
        /// The row index is a short, so it is limited to 32767, unlike the int movement id.
        /// </summary>
        [DataMember]
        [Column(Name = "IdRiga")]
        public short IdRiga { get; set; }
        [DataMember]
        [Column (Name = "DataReg")]
        public DateTime DataRegistrazione { get; set; }
        [DataMember]
        [Column(Name = "CodCausale")]
        public string Causale { get; set; }
        [DataMember]
        [Column(Name = "Qta")]
        public int Quantita { get; set; }
        [DataMember]
        [Column(Name = "Valore")]
        public decimal ValoreFiscale { get; set; }
        [DataMember]
        [Column(Name = "ValoreBil")]
        public decimal ValoreCivilistico { get; set; }
        [DataMember]
        [Column(Name = "Commento")]
        public string Commento { get; set; }

        
      }
   }
