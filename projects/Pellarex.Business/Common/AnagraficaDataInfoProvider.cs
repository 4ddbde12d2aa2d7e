using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System.Text;
using System;

namespace Pellarex.Common
{
	/// <summary>
	/// Classe di gestione del DataInfoProvider per i dati relativi ad una anagrafica in fase di salvataggio dati.
	/// </summary>
	public class AnagraficaDataInfoProvider : EntityDataInfoProviderBase
	{
		/// <summary>
		/// Restituisce il tipo definito
		/// </summary>
		/// <param name="EDIName">Il nome del tipo EDI</param>
		/// <returns></returns>
		protected override Type GetEDIType(string EDIName)
		{
			return typeof(Anagrafica);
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

			// Reads only the shared registry table, for any kind of subject. The Cliente,
			// Fornitore, Agente and Vettore flags tell which roles it holds.
			sb.Append("SELECT IdAnagrafica, RagioneSociale, RagioneSociale2, Indirizzo, Citta, Cap, ");
			// CodNazione is qualified because STDNazioni, joined below, has the same column and an
			// unqualified name would be ambiguous.
			sb.Append("Provincia, STDAnagrafiche.CodNazione, PartitaIva, CodiceFiscale, Telefono, Telefono2, Portatile, Fax, E_mail, ");
			sb.Append("Internet, CodDivisa, CodLingua, Cliente, Fornitore, Agente, Vettore, CassaCorrispettivi, STDNazioni.TipoNazione ");
			sb.Append("FROM STDAnagrafiche ");
      sb.Append("LEFT JOIN STDNazioni ON STDAnagrafiche.CodNazione = STDNazioni.CodNazione ");
			// @idAnagrafica must be present in the caller's Parameters.
			sb.Append("WHERE IdAnagrafica = @idAnagrafica ");

			return DataDBFactory.DBCreate().ExecuteRead<Anagrafica>(sb.ToString(), this.Parameters);
		}
	}
}
