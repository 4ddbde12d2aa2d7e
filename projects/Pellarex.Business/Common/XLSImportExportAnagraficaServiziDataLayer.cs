/*
 * Configures the inherited XLSImportExportDataLayer settings for itemName. mIsNumericPk is false,
 * nine header names starting with Articolo go into mOrdinamentoProprietaTeste, and two named
 * lists, each holding only Articolo, are added to mOrdinamentoSlaves11.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Pellarex.Common
{
	public class XLSImportExportAnagraficaServiziDataLayer : XLSImportExportDataLayer
	{
		public XLSImportExportAnagraficaServiziDataLayer(string itemName): base(itemName)
		{
			mIsNumericPk = false;
			mOrdinamentoProprietaTeste.Add("Articolo");
			mOrdinamentoProprietaTeste.Add("Descrizione");
			mOrdinamentoProprietaTeste.Add("UnitaMisuraBase");
			mOrdinamentoProprietaTeste.Add("Iva");
			mOrdinamentoProprietaTeste.Add("FineValidita");
			mOrdinamentoProprietaTeste.Add("ContributoRAEE");
			mOrdinamentoProprietaTeste.Add("CategoriaStatistica");
			mOrdinamentoProprietaTeste.Add("CategoriaProvvigioni");
			mOrdinamentoProprietaTeste.Add("CategoriaServizio");
	
			// Shares DefinizioneVariante with the Articoli class but adds DatiIntrastatServizi in
			// place of DatiIntrastatArticoli.
			List<string> li_2_1 = new List<string>();
				li_2_1.Add("Articolo");
			mOrdinamentoSlaves11.Add("DatiIntrastatServizi", li_2_1);
			List<string> li_4_1 = new List<string>();
				li_4_1.Add("Articolo");
			mOrdinamentoSlaves11.Add("DefinizioneVariante", li_4_1);
		}
	}
}
