/*
 * Configures the inherited XLSImportExportDataLayer settings for itemName. mIsNumericPk is true,
 * nineteen header property names are appended to mOrdinamentoProprietaTeste in the order shown,
 * and three named lists, each opening with IdAnagrafica, are added to mOrdinamentoSlaves11.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Pellarex.Common
{
	public class XLSImportExportAnagraficaClientiDataLayer : XLSImportExportDataLayer
	{
		public XLSImportExportAnagraficaClientiDataLayer(string itemName): base(itemName)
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
			// Up to E_mail the header list matches the one in the Agenti class; these three names
			// are the extra entries here, as in the Fornitori and Leads classes.
			mOrdinamentoProprietaTeste.Add("E_mailPec");
			mOrdinamentoProprietaTeste.Add("E_mailPecFatturazioneEl");
			mOrdinamentoProprietaTeste.Add("Divisa");
	
			// AltriDati adds FineValidita after IdAnagrafica, while the other two lists hold
			// IdAnagrafica alone.
			List<string> li_1_1 = new List<string>();
				li_1_1.Add("IdAnagrafica");
				li_1_1.Add("FineValidita");
			mOrdinamentoSlaves11.Add("AltriDati", li_1_1);
			List<string> li_2_1 = new List<string>();
				li_2_1.Add("IdAnagrafica");
			mOrdinamentoSlaves11.Add("DatiDaStoricizzare", li_2_1);
			List<string> li_3_1 = new List<string>();
				li_3_1.Add("IdAnagrafica");
			mOrdinamentoSlaves11.Add("Impostazioni", li_3_1);
		}
	}
}
