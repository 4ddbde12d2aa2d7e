/*
 * Configures the inherited XLSImportExportDataLayer settings for itemName. mIsNumericPk is true,
 * the same nineteen header names as in the Clienti and Fornitori classes go into
 * mOrdinamentoProprietaTeste, and two named lists are added to mOrdinamentoSlaves11.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Pellarex.Common
{
	public class XLSImportExportAnagraficaLeadsDataLayer : XLSImportExportDataLayer
	{
		public XLSImportExportAnagraficaLeadsDataLayer(string itemName): base(itemName)
		{
			// True, matching the other classes whose header list opens with IdAnagrafica.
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
			mOrdinamentoProprietaTeste.Add("E_mailPec");
			mOrdinamentoProprietaTeste.Add("E_mailPecFatturazioneEl");
			mOrdinamentoProprietaTeste.Add("Divisa");
	
			// Unlike the Clienti and Fornitori classes, no DatiDaStoricizzare entry is added here;
			// AltriDati and Impostazioni are the only two lists, and both open with IdAnagrafica.
			List<string> li_1_1 = new List<string>();
				li_1_1.Add("IdAnagrafica");
				li_1_1.Add("FineValidita");
			mOrdinamentoSlaves11.Add("AltriDati", li_1_1);
			List<string> li_2_1 = new List<string>();
				li_2_1.Add("IdAnagrafica");
			mOrdinamentoSlaves11.Add("Impostazioni", li_2_1);
		}
	}
}
