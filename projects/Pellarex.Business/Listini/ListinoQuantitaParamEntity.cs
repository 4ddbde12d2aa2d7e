/*
 * Parameter entity with the same list, validity, row, product and discount-count values as
 * ListinoQuantitaEntity. Its three table names are TabellaQuantita, TabellaProdotti and
 * TabellaValidita, not the TabellaActiveCard-prefixed names, so the names differ between the two.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Listini
{
	public class ListinoQuantitaParamEntity : GenericParamEntity
	{
		[DataMember]
		public string TabellaQuantita { get; set; }
		
		[DataMember]
		public string TabellaProdotti { get; set; }

		[DataMember]
		public string TabellaValidita { get; set; }

		[DataMember]
		public string CodListino { get; set; }

		[DataMember]
		public int IdListino { get; set; }

		[DataMember]
		public int IdValidita { get; set; }

		[DataMember]
		public int IdRiga { get; set; }

		[DataMember]
		public string Prodotto { get; set; }

		[DataMember]
		public int NumeroSconti { get; set; }
	}
}
