/*
 * Holds one movement row as plain auto-properties mapped to columns. Several of these columns have
 * different names: DataRegistrazione maps to DataReg, Causale to CodCausale, Quantita to Qta,
 * ValoreFiscale to Valore and ValoreCivilistico to ValoreBil. The setters are auto-implemented and
 * raise no change notifications of their own.
 */
using System;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Common
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public sealed class RigaMovimentiCespite : AbstractUpdatableEntity, ICloneable
	{
		[DataMember]
		[Column(Name="IdMovCespite")]
		public int IdMovCespite { get; set; }

		[DataMember]
		[Column(Name="IdRiga")]
		public short IdRiga { get; set; }

		[DataMember]
		[Column(Name="DataReg")]
		public DateTime DataRegistrazione { get; set; }

		[DataMember]
		[Column(Name="CodCausale")]
		public string Causale { get; set; }

		[DataMember]
		[Column(Name="Descrizione")]
		public string Descrizione{ get; set; }
 
		[DataMember]
		[Column(Name="Qta")]
		public int Quantita{ get; set; }

		[DataMember]
		[Column(Name="Valore")]
		public decimal ValoreFiscale{ get; set; }

		[DataMember]
		[Column(Name="ValoreBil")]
		public decimal ValoreCivilistico{ get; set; }

		[DataMember]
		[Column(Name="Commento")]
		public string Commento { get; set; }

        [DataMember]
        [Column(Name = "RagioneSociale")]
        public string RagioneSociale { get; set; }
		
        /// <summary>
        /// Clone builds a new instance with the parameterless constructor and lets
        /// EntityMapper.Copy fill it from this one, so the copy holds exactly what that call
        /// transfers. Callers receive object and must cast the result.
        /// </summary>
        public object Clone()
        {
            RigaMovimentiCespite riga = new RigaMovimentiCespite();
            EntityMapper.Copy(this, riga);
            return riga;
        }
	}
}
