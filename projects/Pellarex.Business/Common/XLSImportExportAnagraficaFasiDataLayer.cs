/*
 * Configures the inherited XLSImportExportDataLayer settings for itemName. mIsNumericPk is false,
 * nine header property names are appended to mOrdinamentoProprietaTeste in the order shown, and
 * two named lists, each holding only Fase, are added to mOrdinamentoSlaves11.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Pellarex.Common
{
	public class XLSImportExportAnagraficaFasiDataLayer : XLSImportExportDataLayer
	{
		public XLSImportExportAnagraficaFasiDataLayer(string itemName): base(itemName)
		{
			mIsNumericPk = false;
			mOrdinamentoProprietaTeste.Add("Fase");
			mOrdinamentoProprietaTeste.Add("Descrizione");
			mOrdinamentoProprietaTeste.Add("TipoFase");
			mOrdinamentoProprietaTeste.Add("FineValidita");
			mOrdinamentoProprietaTeste.Add("UnitaMisuraBase");
			mOrdinamentoProprietaTeste.Add("Iva");
			mOrdinamentoProprietaTeste.Add("CategoriaStatistica");
			mOrdinamentoProprietaTeste.Add("CategoriaProvvigioni");
			mOrdinamentoProprietaTeste.Add("CategoriaServizio");
	
			// Fase is also the first header name, so each named list repeats it.
			List<string> li_1_1 = new List<string>();
				li_1_1.Add("Fase");
			mOrdinamentoSlaves11.Add("AnagraficaFasiInterne", li_1_1);
			List<string> li_2_1 = new List<string>();
				li_2_1.Add("Fase");
			mOrdinamentoSlaves11.Add("AnagraficaFasiAttrezzaggio", li_2_1);
		}
	}
}
