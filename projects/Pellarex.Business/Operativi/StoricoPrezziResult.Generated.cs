/*
 * Result with decimal price and discount values, UnitaMisura, Quantita, Prodotto and a NuovaRiga
 * flag. They are plain auto-properties, so unlike the entity classes they raise no change
 * notifications, and the string members stay null unless set.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Common;

namespace Pellarex.Operativi
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class StoricoPrezziResult : ResultEntity
	{
		[DataMember]
		public decimal ValoreUnitario
		{
			get;
			set;
		}
		[DataMember]
		public decimal ScontoAValore
		{
			get;
			set;
		}
		[DataMember]
		public decimal Sconto1
		{
			get;
			set;
		}
		[DataMember]
		public decimal Sconto2
		{
			get;
			set;
		}
		[DataMember]
		public decimal Sconto3
		{
			get;
			set;
		}
		[DataMember]
		public decimal Sconto4
		{
			get;
			set;
		}
		[DataMember]
		public string UnitaMisura
		{
			get;
			set;
		}
		[DataMember]
		public decimal Quantita
		{
			get;
			set;
		}
		[DataMember]
		public string Prodotto
		{
			get;
			set;
		}
		[DataMember]
		public bool NuovaRiga
		{
			get;
			set;
		}
	}
}
