/*
 * Configures the inherited XLSImportExportDataLayer settings for itemName. mIsNumericPk is false,
 * fifteen header property names are appended to mOrdinamentoProprietaTeste in the order shown, and
 * four named lists are added to mOrdinamentoSlaves11. Each of those lists opens with Articolo, the
 * first header name.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Pellarex.Common
{
	public class XLSImportExportAnagraficaArticoliDataLayer : XLSImportExportDataLayer
	{
		public XLSImportExportAnagraficaArticoliDataLayer(string itemName): base(itemName)
		{
			// False here, as in the other classes whose header list opens with Articolo or Fase;
			// the classes whose header list opens with IdAnagrafica set it true.
			mIsNumericPk = false;
			mOrdinamentoProprietaTeste.Add("Articolo");
			mOrdinamentoProprietaTeste.Add("Descrizione");
			mOrdinamentoProprietaTeste.Add("TipoArticoloProduzione");
			mOrdinamentoProprietaTeste.Add("UnitaMisuraBase");
			mOrdinamentoProprietaTeste.Add("Iva");
			mOrdinamentoProprietaTeste.Add("FineValidita");
			mOrdinamentoProprietaTeste.Add("Classe");
			mOrdinamentoProprietaTeste.Add("Natura");
			mOrdinamentoProprietaTeste.Add("Marca");
			mOrdinamentoProprietaTeste.Add("Modello");
			mOrdinamentoProprietaTeste.Add("CategoriaMerceologica");
			mOrdinamentoProprietaTeste.Add("CategoriaStatistica");
			mOrdinamentoProprietaTeste.Add("CategoriaValorizzazione");
			mOrdinamentoProprietaTeste.Add("CategoriaProvvigioni");
			mOrdinamentoProprietaTeste.Add("Reparto");
	
			// Only DatiProduzione lists more than Articolo, adding four further names after it in
			// this order.
			List<string> li_1_1 = new List<string>();
				li_1_1.Add("Articolo");
				li_1_1.Add("DepositoProvenienza");
				li_1_1.Add("Provenienza");
				li_1_1.Add("PercentualeScarto");
				li_1_1.Add("PercentualeSfrido");
			mOrdinamentoSlaves11.Add("DatiProduzione", li_1_1);
			List<string> li_2_1 = new List<string>();
				li_2_1.Add("Articolo");
			mOrdinamentoSlaves11.Add("DatiIntrastatArticoli", li_2_1);
			List<string> li_3_1 = new List<string>();
				li_3_1.Add("Articolo");
			mOrdinamentoSlaves11.Add("DatiRaee", li_3_1);
			List<string> li_4_1 = new List<string>();
				li_4_1.Add("Articolo");
			mOrdinamentoSlaves11.Add("DefinizioneVariante", li_4_1);
		}
	}
}
