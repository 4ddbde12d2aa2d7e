using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System.Text;
using System;

namespace Pellarex.Common
{
	/// <summary>
	/// Classe di gestione del DataInfoProvider per i dati relativi ad una anagrafica.
	/// Si tratta del dataInfoProvider per i dati identificativi ed i dati specifici
	/// </summary>
	public class AnagraficaLeadsDataInfoProvider : EntityDataInfoProviderBase
	{
		/// <summary>
		/// Restituisce il tipo definito
		/// </summary>
		/// <param name="EDIName">Il nome del tipo EDI</param>
		/// <returns></returns>
		protected override Type GetEDIType(string EDIName)
		{
			return typeof(AnagraficaLeads);
		}

		protected override Type GetGenericParameterType(string ediName)
		{
			return null;
		}

		/// <summary>
		/// Metodo che crea un'oggetto del tipo richiesto. Il tipo richiesto è del tipo che 
		/// definisce forzatamente ed obbligatoriamente una dataInfo. Per ogni tipo di dataInfo
		/// richiesta è possibile definire un oggetto DataInfoProvider che estende questo tipo di classe e
		/// che implementi il metodo CreateEDI.
		/// </summary>
		/// <param name="entityName">Nome del tipo di oggetto dataInfo da creare</param>
		/// <returns>L'oggetto di tipo dataInfo</returns>
		protected override EntityDataInfoBase CreateEDI(string entityName)
		{
			StringBuilder sb = new StringBuilder();

			// Leads live in the CRM tables, not in the STD registry used for customers, so their
			// ids belong to a separate numbering.
			sb.Append("SELECT  Anag.IdAnagrafica, Anag.RagioneSociale, Anag.RagioneSociale2, Anag.Indirizzo, Anag.Citta, Anag.Localita, Anag.Cap, Anag.Provincia, Anag.CodNazione, ");
			sb.Append("Anag.PartitaIva, Anag.CodiceFiscale, Anag.Telefono, Anag.Telefono2, Anag.Portatile, Anag.Fax, Anag.E_mail, Anag.Internet, Anag.CodDivisa, Anag.CodLingua, ");
			// Leads = 1 is a constant column that marks the record as a lead. The customer
			// providers return 0.
			sb.Append("AnagL.DataContatto, AnagL.RifInterno, Leads = 1, ");
			sb.Append("AnagL.Contatto AS ContattoInterno, AnagL.VecchioCodice, AnagL.CodPagamento, AnagL.CodContropartita, AnagL.CodCatLeads, AnagL.IdAgente, AnagL.CodArea, ");
			sb.Append("AnagL.DataRichiamo, AnagL.FineValidita, AnagL.InvioMail, AnagL.CodIvaDefault, AnagL.Note, AnagL.CodRegione, AnagL.DataDiNascita, ");
      sb.Append("STDNazioni.TipoNazione, AnagL.PersonaFisica, AnagL.ConsumatoreFinale, AnagL.IdAgente2, AnagL.AddebitaSpeseTrasporto, AnagL.UsaScaglioniCostoTrasporto ");
			// The INNER JOIN means an id with no lead row returns no record.
			sb.Append("FROM CRMAnagraficaClienti AS AnagL INNER JOIN CRMAnagrafiche AS Anag ON AnagL.IdAnagrafica = Anag.idAnagrafica ");
      sb.Append("LEFT JOIN STDNazioni ON Anag.CodNazione = STDNazioni.CodNazione ");
			sb.Append("WHERE AnagL.IdAnagrafica = @idAnagrafica ");

			AnagraficaLeads itemFound = DataDBFactory.DBCreate().ExecuteRead<AnagraficaLeads>(sb.ToString(), this.Parameters);

			// IsValid is set only when a row was found. An IdAnagrafica of 0 means no match, and
			// IsValid keeps its default.
			if (itemFound.IdAnagrafica != 0)
				itemFound.IsValid = true;

			return itemFound;
		}
	}
}
