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
	public class AnagraficaAgenteEntityDataInfoProvider : EntityDataInfoProviderBase
	{
		/// <summary>
		/// Restituisce il tipo definito
		/// </summary>
		/// <param name="EDIName">Il nome del tipo EDI</param>
		/// <returns></returns>
		protected override Type GetEDIType(string EDIName)
		{
			return typeof(AnagraficaAgente);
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

			// An agent is the shared registry row from STDAnagrafiche plus the commission fields
			// from STDAnagraficaAgenti.
			sb.Append("SELECT  Anag.IdAnagrafica, Anag.RagioneSociale, Anag.RagioneSociale2, Anag.Indirizzo, Anag.Citta, Anag.Localita, Anag.Cap, Anag.Provincia, Anag.CodNazione, ");
			sb.Append("Anag.PartitaIva, Anag.CodiceFiscale, Anag.Telefono, Anag.Telefono2, Anag.Portatile, Anag.Fax, Anag.E_mail, Anag.Internet, Anag.CodDivisa, Anag.CodLingua, ");
			sb.Append("Anag.Cliente, Anag.Fornitore, Anag.Agente, Anag.Vettore, Anag.CassaCorrispettivi, ");
			sb.Append("AnagA.PercProvvStd, AnagA.CodCatAgente, AnagA.IdCapoArea, ");
			sb.Append("AnagA.PercProvvCapoArea, AnagA.ProvvSuFatturato, ");
			sb.Append("AnagA.FineValidita, AnagA.VecchioCodice, STDNazioni.TipoNazione, AnagA.TipoLiquidazioneProvvigione, AnagA.Periodicita, PRDOperai.ScheduleID, PRDOperai.CodOperaio ");
			// The INNER JOIN means a registry id with no agent row returns no record.
			sb.Append("FROM STDAnagraficaAgenti AS AnagA INNER JOIN STDAnagrafiche AS Anag  ON AnagA.IdAnagrafica = Anag.idAnagrafica ");
      // The LEFT JOINs keep the agent when the nation or linked worker is missing. TipoNazione,
      // ScheduleID and CodOperaio then come back null.
      sb.Append("LEFT JOIN STDNazioni ON Anag.CodNazione = STDNazioni.CodNazione ");
      sb.Append("LEFT JOIN PRDOperai ON AnagA.ScheduleID = PRDOperai.ScheduleID ");
			// @idAnagrafica must be present in the caller's Parameters.
			sb.Append("WHERE AnagA.IdAnagrafica = @idAnagrafica ");
      
			return DataDBFactory.DBCreate().ExecuteRead<AnagraficaAgente>(sb.ToString(), this.Parameters);
		}
	}
}
