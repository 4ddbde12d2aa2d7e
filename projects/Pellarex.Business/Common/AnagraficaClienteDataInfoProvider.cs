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
	public class AnagraficaClienteDataInfoProvider : EntityDataInfoProviderBase
	{
		/// <summary>
		/// Restituisce il tipo definito
		/// </summary>
		/// <param name="EDIName">Il nome del tipo EDI</param>
		/// <returns></returns>
		protected override Type GetEDIType(string EDIName)
		{
			return typeof(AnagraficaCliente);
		}

		protected override Type GetGenericParameterType(string ediName)
		{
			return null;
		}

		/// <summary>
		/// Metodo che crea un' oggetto del tipo richiesto. Il tipo richiesto è del tipo che 
		/// definisce forzatamente ed obbligatoriamente una dataInfo. Per ogni tipo di dataInfo
		/// richiesta è possibile definire un oggetto DataInfoProvider che estende questo tipo di classe e
		/// che implementi il metodo CreateEDI.
		/// </summary>
		/// <param name="entityName">Nome del tipo di oggetto dataInfo da creare</param>
		/// <returns>L'oggetto di tipo dataInfo</returns>
		protected override EntityDataInfoBase CreateEDI(string entityName)
		{
			StringBuilder sb = new StringBuilder();

			// A customer is the shared registry row from STDAnagrafiche plus the commercial,
			// payment and electronic-invoice fields from STDAnagraficaClienti.
			sb.Append("SELECT  Anag.IdAnagrafica, Anag.RagioneSociale, Anag.RagioneSociale2, Anag.Indirizzo, Anag.Citta, Anag.Localita, Anag.Cap, Anag.Provincia, ");
			sb.Append("Anag.CodNazione, Anag.PartitaIva, Anag.CodiceFiscale, Anag.Telefono, Anag.Telefono2, Anag.Portatile, Anag.Fax, Anag.E_mail, Anag.Internet, ");
			// Leads = 0 is a constant column that marks the record as a customer. The lead
			// provider returns 1 in the same column.
			sb.Append("Anag.CodDivisa, Anag.CodLingua, Anag.Cliente, Anag.Fornitore, Anag.Agente, Anag.Vettore, Leads = 0, Anag.CassaCorrispettivi, Anag.E_MailPec, AnagC.CodConto, ");
			sb.Append("AnagC.Contatto AS ContattoInterno, AnagC.RifInterno, AnagC.CodPagamento, AnagC.CodPagNoteCredito, AnagC.MmDaEscl1, AnagC.GgDaEscl1, ");
			sb.Append("AnagC.MmAEscl1, AnagC.GgAEscl1, AnagC.MmDaEscl2, AnagC.GgDaEscl2, AnagC.MmAEscl2, AnagC.GgAEscl2, AnagC.GgScadenza, AnagC.GgFissoScadenza, ");
			sb.Append("AnagC.AddSpeseIncasso, AnagC.AddIvaSuOmaggi, AnagC.AddBolli, AnagC.ScadInFattura, AnagC.FattureRiepilogate, AnagC.AccorpaArticoli, AnagC.CodArea, ");
			sb.Append("AnagC.IdAgente, AnagC.IdAgente2, AnagC.CodCatCliente, AnagC.InSospensione, AnagC.SezionaleIva, AnagC.IdVettore1, AnagC.IdVettore2, AnagC.IdVettore3, AnagC.CodPorto, ");
			sb.Append("AnagC.VecchioCodice, AnagC.IdBancaDefault, AnagC.IdBancaDitta, AnagC.CodContropartita, AnagC.FineValidita, AnagC.PercSconto1, AnagC.PercSconto2, ");
      sb.Append("AnagC.PercSconto3, AnagC.PercSconto4, AnagC.CassaCorrispettivi, AnagC.DataUltimoSollecito, AnagC.TipoUltimoSollecito, AnagC.NonSollecitare, ");
			sb.Append("AnagC.CodRegione, AnagC.FlagSoggettoConai, AnagC.CodUnitaBusiness, ");
			sb.Append("AnagC.PercEsenzConai, AnagC.DataLetteraConai, AnagC.Priorita, AnagC.PosizioneNote, AnagC.StampaNoteArticolo, AnagC.ForzaRateInAvanti, AnagC.CodIvaDefault, ");
			sb.Append("AnagC.CodTipologiaFat, AnagC.IdIndSpedMerceDefault, AnagC.IdIndSpedFatturaDefault, AnagC.AutorizzaRID, AnagC.CodClienteDebitore, ");
			sb.Append("AnagC.NumeroBlocco, AnagC.AccorpaServizi, AnagC.InvioMail, AnagC.Infragruppo, AnagC.ConsumatoreFinale, AnagC.PersonaFisica, AnagC.DataDiNascita, ");
			sb.Append("AnagC.Note, AnagC.StatoTrattativa, AnagC.EscludiDaElenco, STDNazioni.TipoNazione, AnagC.EsplodiNoteInAutomatico, AnagC.SoggettoBL,  ");
			sb.Append("AnagC.PercEsenzConaiModificabile, AnagC.CodCausaleIntra, AnagC.Cognome, AnagC.Nome, AnagC.DataDiNascita, AnagC.CodiceStatoEstero, ");
      sb.Append("AnagC.ProvinciaEstera, AnagC.LocalitaEstera, AnagC.IndirizzoEstero, AnagC.LuogoNascita, Anagc.ProvNascita, AnagC.CodiceDestinatario, AnagC.EntePubblico, ");
      // The P columns come from the chart of accounts through CodConto. Because of the LEFT JOIN
      // they are null when the customer has no account or the account is missing.
      sb.Append("P.GeneraMovCdc, P.GeneraMovCom, P.SezioneBilancio, P.CodRipartoAna, ");
      sb.Append("AnagC.ContoAnaCdcDefault, AnagC.ContoAnaComDefault, AnagC.CodFornitura, AnagC.SoggettoARitenutaAccontoAttiva, AnagC.PercentualeRitenutaAccontoAttiva, AnagC.SoggettoB2B, ");
      sb.Append("AnagC.SoggettoSplitPayment, AnagC.CodAzienda, AnagC.AllegatiAutomaticiXML, AnagC.AnagraficaDestino, AnagC.EscludiDaCessioneCredito, AnagC.CodDepContoTerzi, AnagC.EscludiRegistroIvaAlMargine, AnagC.IdIndUbicazioneProdottiDefault, AnagC.UsaPartitaIvaRiba, ");
      sb.Append("AnagC.AddebitaSpeseTrasporto, AnagC.UsaScaglioniCostoTrasporto, AnagC.CodTipoTariffario, AnagC.CodNetwork ");
			// The INNER JOIN means a registry id with no customer row returns no record.
			sb.Append("FROM STDAnagraficaClienti AS AnagC INNER JOIN STDAnagrafiche AS Anag ON AnagC.IdAnagrafica = Anag.idAnagrafica ");
      // A missing nation row leaves TipoNazione null but keeps the customer.
      sb.Append("LEFT JOIN STDNazioni ON Anag.CodNazione = STDNazioni.CodNazione ");
			sb.Append("LEFT JOIN STDPianoDeiConti P on AnagC.Codconto = P.CodConto ");
			// @idAnagrafica must be present in the caller's Parameters.
			sb.Append("WHERE AnagC.IdAnagrafica = @idAnagrafica ");


			return DataDBFactory.DBCreate().ExecuteRead<AnagraficaCliente>(sb.ToString(), this.Parameters);
		}
	}
}
