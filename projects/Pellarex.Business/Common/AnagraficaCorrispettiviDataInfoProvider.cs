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
	public class AnagraficaCorrispettiviDataInfoProvider : EntityDataInfoProviderBase
	{
		/// <summary>
		/// Restituisce il tipo definito
		/// </summary>
		/// <param name="EDIName">Il nome del tipo EDI</param>
		/// <returns></returns>
		protected override Type GetEDIType(string EDIName)
		{
			return typeof(AnagraficaCorrispettivi);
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

			// Reads the same customer tables as the customer provider, but with a narrower column
			// set for the point-of-sale record.
			sb.Append("SELECT Anag.IdAnagrafica, Anag.RagioneSociale, Anag.RagioneSociale2, Anag.Indirizzo, Anag.Citta, Anag.Localita, Anag.Cap, Anag.Provincia,  ");
			sb.Append("Anag.CodNazione, Anag.PartitaIva, Anag.CodiceFiscale, Anag.Telefono, Anag.Telefono2, Anag.Portatile, Anag.Fax, Anag.E_mail, Anag.Internet, Anag.CodDivisa, ");
			// Leads = 0 is a constant column that marks the record as a customer, matching the
			// other customer providers.
			sb.Append("Anag.CodLingua, Anag.Cliente, Anag.Fornitore, Anag.Agente, Anag.Vettore, Leads = 0, Anag.CassaCorrispettivi, AnagC.CodConto, ");
			sb.Append("AnagC.Contatto AS ContattoInterno, AnagC.RifInterno, AnagC.CodPagamento, AnagC.CodPagNoteCredito, AnagC.MmDaEscl1, AnagC.GgDaEscl1, AnagC.MmAEscl1, ");
			sb.Append("AnagC.GgAEscl1, AnagC.MmDaEscl2, AnagC.GgDaEscl2, AnagC.MmAEscl2, AnagC.GgAEscl2, AnagC.GgScadenza, AnagC.GgFissoScadenza, AnagC.AddSpeseIncasso, ");
			sb.Append("AnagC.AddIvaSuOmaggi, AnagC.AddBolli, AnagC.ScadInFattura, AnagC.FattureRiepilogate, AnagC.AccorpaArticoli, AnagC.CodArea, AnagC.IdAgente, ");
			sb.Append("AnagC.CodCatCliente, AnagC.InSospensione, AnagC.SezionaleIva, AnagC.IdVettore1, AnagC.IdVettore2, AnagC.IdVettore3, AnagC.CodPorto, AnagC.VecchioCodice, ");
			sb.Append("AnagC.IdBancaDefault, AnagC.IdBancaDitta, AnagC.CodContropartita, AnagC.FineValidita, AnagC.PercSconto1, AnagC.PercSconto2, AnagC.PercSconto3, ");
			sb.Append("AnagC.PercSconto4, AnagC.CassaCorrispettivi, AnagC.DataUltimoSollecito, AnagC.TipoUltimoSollecito, AnagC.NonSollecitare, AnagC.CodRegione, ");
			sb.Append("AnagC.FlagSoggettoConai, AnagC.CodUnitaBusiness, ");
			sb.Append("AnagC.PercEsenzConai, AnagC.DataLetteraConai, AnagC.Priorita, AnagC.PosizioneNote, AnagC.StampaNoteArticolo, AnagC.ForzaRateInAvanti, AnagC.CodIvaDefault, ");
			sb.Append("AnagC.CodTipologiaFat, AnagC.IdIndSpedMerceDefault, AnagC.IdIndSpedFatturaDefault, AnagC.AutorizzaRID, AnagC.CodClienteDebitore, AnagC.NumeroBlocco, ");
			sb.Append("AnagC.AccorpaServizi, AnagC.InvioMail, AnagC.Infragruppo, AnagC.ConsumatoreFinale, AnagC.PersonaFisica, AnagC.DataDiNascita, AnagC.Note, ");
			sb.Append("AnagC.StatoTrattativa, AnagC.EscludiDaElenco, STDNazioni.TipoNazione, AnagC.EsplodiNoteInAutomatico, AnagC.SoggettoBL,  ");
			sb.Append("AnagC.PercEsenzConaiModificabile, AnagC.CodCausaleIntra, AnagC.Cognome, AnagC.Nome, AnagC.DataDiNascita, AnagC.CodiceStatoEstero, ");
      // The column list ends at the foreign address and birth-place fields. There is no
      // chart-of-accounts join, so the P columns and the later electronic-invoice fields are not
      // loaded.
      sb.Append("AnagC.ProvinciaEstera, AnagC.LocalitaEstera, AnagC.IndirizzoEstero, AnagC.LuogoNascita, Anagc.ProvNascita ");
      // The INNER JOIN means a registry id with no customer row returns no record.
      sb.Append("FROM STDAnagraficaClienti AS AnagC INNER JOIN STDAnagrafiche AS Anag  ON AnagC.IdAnagrafica = Anag.idAnagrafica ");
      // A missing nation row leaves TipoNazione null but keeps the customer.
      sb.Append("LEFT JOIN STDNazioni ON Anag.CodNazione = STDNazioni.CodNazione ");
			// @idAnagrafica must be present in the caller's Parameters.
			sb.Append("WHERE AnagC.IdAnagrafica = @idAnagrafica ");

			return DataDBFactory.DBCreate().ExecuteRead<AnagraficaCorrispettivi>(sb.ToString(), this.Parameters); ;
		}
	}
}
