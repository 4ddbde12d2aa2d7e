/*
 * Sets up the settings inherited from XLSImportExportDataLayer after itemName is passed to the
 * base constructor. mIsNumericPk becomes true, sixteen header property names are appended to
 * mOrdinamentoProprietaTeste in a fixed order, and two named property lists are added to
 * mOrdinamentoSlaves11.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Pellarex.Common
{
	public class XLSImportExportAnagraficaAgentiDataLayer : XLSImportExportDataLayer
	{
		public XLSImportExportAnagraficaAgentiDataLayer(string itemName): base(itemName)
		{
			mIsNumericPk = true;
			mOrdinamentoProprietaTeste.Add("IdAnagrafica");
			mOrdinamentoProprietaTeste.Add("RagioneSociale");
			mOrdinamentoProprietaTeste.Add("RagioneSociale2");
			mOrdinamentoProprietaTeste.Add("PartitaIva");
			mOrdinamentoProprietaTeste.Add("CodiceFiscale");
			mOrdinamentoProprietaTeste.Add("Indirizzo");
			mOrdinamentoProprietaTeste.Add("Cap");
			mOrdinamentoProprietaTeste.Add("Citta");
			mOrdinamentoProprietaTeste.Add("Provincia");
			mOrdinamentoProprietaTeste.Add("Nazione");
			mOrdinamentoProprietaTeste.Add("Telefono");
			mOrdinamentoProprietaTeste.Add("Telefono2");
			mOrdinamentoProprietaTeste.Add("Portatile");
			mOrdinamentoProprietaTeste.Add("Fax");
			mOrdinamentoProprietaTeste.Add("Internet");
			mOrdinamentoProprietaTeste.Add("E_mail");
	
			// Each list added to mOrdinamentoSlaves11 starts with IdAnagrafica, which is also the
			// first header name; AltriDati also carries CategoriaAgente.
			List<string> li_1_1 = new List<string>();
				li_1_1.Add("IdAnagrafica");
				li_1_1.Add("CategoriaAgente");
			mOrdinamentoSlaves11.Add("AltriDati", li_1_1);
			List<string> li_1_2 = new List<string>();
				li_1_2.Add("IdAnagrafica");
			mOrdinamentoSlaves11.Add("Impostazioni", li_1_2);
		}
	}
}
