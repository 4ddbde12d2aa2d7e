/*
 * A flat row of an asset movement, with its movement id, row number, date, reason code, quantity,
 * fiscal and statutory values, comment and company name, all as plain auto-properties without
 * change notification. Clone copies it into a new instance through EntityMapper.Copy.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Cespiti
{
	[DataContract(Namespace = EntityHelper.NAMESPACE)]
	public sealed class RigaMovimentiCespite : AbstractUpdatableEntity, ICloneable
	{
		[DataMember]
		[Column(Name = "IdMovCespite")]
		public int IdMovCespite { get; set; }
		[DataMember]
		[Column(Name = "IdRiga")]
		public Int16 IdRiga { get; set; }
		[DataMember]
		[Column(Name = "DataReg")]
		public DateTime DataRegistrazione { get; set; }
		[DataMember]
		[Column(Name = "CodCausale")]
		public string Causale { get; set; }
		[DataMember]
		[Column(Name = "Descrizione")]
		public string Descrizione { get; set; }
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
		[DataMember]
		[Column(Name = "RagioneSociale")]
		public string RagioneSociale { get; set; }
		/// <summary>
		/// The class is sealed, so Clone always builds exactly this type. The caller casts the
		/// returned object.
		/// </summary>
		public object Clone()
		{
			RigaMovimentiCespite clone = new RigaMovimentiCespite();
			EntityMapper.Copy(this, clone);
			return clone;
		}

	}


}
