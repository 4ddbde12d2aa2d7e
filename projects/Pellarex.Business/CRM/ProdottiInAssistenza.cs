/*
 * Product entity whose auto-properties each map to the column named in their Column attribute,
 * with no change notifications. Several names differ from their columns: Articolo maps to CodArt,
 * ClasseArticolo to CodClasse, TipologiaProdotto to CodTipologiaProdotto, and
 * IdAnagraficaInstallatore to IdAnagraficaFornitoreInst.
 */
using System.Runtime.CompilerServices;
using Pellarex.EstroAF;
using Pellarex.Enum;
using System.Runtime.Serialization;

namespace Pellarex.CRM
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class ProdottiInAssistenza : EntityDataInfoBase
	{
		public ProdottiInAssistenza() { }
		[DataMember()]
		[Column(Name = "IdProdotto")]
		public int IdProdotto { get; set; }

		[DataMember()]
		[Column(Name = "Descrizione")]
		public string Descrizione { get; set; }

		[DataMember()]
		[Column(Name = "CodArt")]
		public string Articolo { get; set; }

		[DataMember()]
		[Column(Name = "CodTipologiaProdotto")]
		public string TipologiaProdotto { get; set; }

		[DataMember()]
		[Column(Name = "CodFamiglia")]
		public string Famiglia { get; set; }

		[DataMember()]
		[Column(Name = "CodClasse")]
		public string ClasseArticolo { get; set; }

		[DataMember()]
		[Column(Name = "CodMarca")]
		public string Marca { get; set; }

		[DataMember()]
		[Column(Name = "CodModello")]
		public string Modello { get; set; }

		[DataMember()]
		[Column(Name = "IdAnagrafica")]
		public int IdAnagrafica { get; set; }

		[DataMember()]
		[Column(Name = "IdAnagraficaFornitore")]
		public int IdAnagraficaFornitore { get; set; }

		/// <summary>
		/// Property named Installatore, but its column is IdAnagraficaFornitoreInst.
		/// </summary>
		[DataMember()]
		[Column(Name = "IdAnagraficaFornitoreInst")]
		public int IdAnagraficaInstallatore { get; set; }
	}
}
