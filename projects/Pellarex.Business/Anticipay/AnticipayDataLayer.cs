/*
 * Wraps a remote credit-information SOAP service. Each public method builds a client over an HTTPS
 * basic binding, sends the fixed service credentials with data from the caller's parameter entity,
 * parses the JSON string reply with Json.NET and maps it into a result object.
 * GetTokenAutorizzazione stores the authorization code it receives in the company parameters
 * table, while the score, check, report and due-date calls take their code from the parameter
 * entity. Score replies also maintain the stored Try & Buy end date, and error texts from those
 * calls pass through DecodificaMessaggioErrore. Check and report calls also add a row to
 * STDLogAnticipay.
 */
#region Using Directives

using Pellarex.Anagrafiche;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;
using Pellarex.EstroAF.Engines;

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.ServiceModel;
using Newtonsoft.Json.Linq;
using Pellarex.Anticipay.spiv_fadd_autorizzato;
using Pellarex.Anticipay.spiv_fgetzscore;
using Pellarex.Anticipay.spiv_fgetcreditcheck;
using Pellarex.Anticipay.spiv_fgetcreditreport;
using Pellarex.Anticipay.spiv_fputscadenze;
#endregion

namespace Pellarex.Anticipay
{
	/// <summary>
	/// Provider di dati per gestire Anticipay
	/// </summary>
	public class AnticipayDataLayer : DataLayerBase
	{
		/// <summary>
		/// Username and password passed as the first two arguments of every service call made by
		/// this class.
		/// </summary>
		private const string USERNAME_SERVIZI = "servizio";
		private const string PASSWORD_SERVIZI = "<password>";

		/// <summary>
		/// Values of the STATUS property in service replies, compared as exact, case-sensitive
		/// strings.
		/// </summary>
		private const string STATUS_KO = "KO";
		private const string STATUS_OK = "OK";
		/// <summary>
		/// Marker the score service uses for a missing numeric value; RiempiAnagraficaArricchita
		/// maps it to 0 instead of casting it.
		/// </summary>
		private const string NON_VALORIZZATO = "ND";

		/// <summary>
		/// Used by the credit check and credit report calls when the service returns null or an
		/// empty string.
		/// </summary>
		private const string MSG_RESULT_VUOTA = @"Il Servizio non ha risposto correttamente alla richiesta (Nessun risultato). Il Servizio potrebbe essere in manutenzione: si consiglia di riprovare più tardi.";
		/// <summary>
		/// Set on a score result when the reply's enriched_registry has no children.
		/// </summary>
		private const string MSG_CREDITSCORE_NON_TROVATO = "La richiesta è andata a buon fine, tuttavia non sono stati trovati dati per il soggetto cercato. I dati potrebbero diventare disponibili in un secondo momento.";


		/// <summary>
		/// Costruttore dell'istanza a partire dagli items.
		/// </summary>
		/// <param name="itemName">Nome dell'Item.</param>
		protected AnticipayDataLayer(string itemName)
			: base(itemName)
		{
		}

		/// <summary>
		/// Controlla se esiste il codice di autorizzazione, altrimenti si occupa di richiederlo.
		/// </summary>
		/// <returns></returns>
		public string CheckEsistenzaCodiceAutorizzazione()
		{
			var paramAzienda = AlbeTorCommon.GetParametriAziendaIntegrazioni(this.AlbeTor);

			// A null or empty stored token means no authorization code exists yet, so one is
			// requested from the service.
			if (string.IsNullOrEmpty(paramAzienda.TokenDH))
			{
				return GetTokenAutorizzazione(paramAzienda);
			}

			// Empty string tells the caller nothing went wrong, the same convention
			// GetTokenAutorizzazione uses on success.
			return String.Empty;
		}

		/// <summary>
		/// Run del servizio di Autorizzazione.
		/// </summary>
		/// <param name="param"></param>
		/// <returns></returns>
		public string GetTokenAutorizzazione(ParametriAziendaIntegrazioni param)
		{
			string endPointAddress = "https://servizi-credito.example:443/servlet/spiv_fadd_autorizzato?wsdl";
			spiv_fadd_autorizzatoWSClient client = new spiv_fadd_autorizzatoWSClient(GetBinding(), new System.ServiceModel.EndpointAddress(endPointAddress));
			client.Open();

			// Only company name, email and VAT number come from the parameters; the remaining
			// positional fields are sent empty, and the last three are fixed literals.
			string result = client.spiv_fadd_autorizzato_Run(USERNAME_SERVIZI, PASSWORD_SERVIZI, param.RagioneSociale, string.Empty, string.Empty,
											   string.Empty, string.Empty, string.Empty,
											   string.Empty, string.Empty, string.Empty, param.Email,
											   string.Empty, string.Empty, param.PartitaIva, "<partner-id>", "4.0", "0");
			client.Close();

			// The reply is a JSON object; JObject.Parse throws if the text is not valid JSON.
			JObject objResult = JObject.Parse(result);

			// On OK the CODAUT property holds the new authorization code; any other status falls
			// through to return the service's MSG text.
			if ((string)objResult["STATUS"] == STATUS_OK)
			{
				string token = (string)objResult["CODAUT"];
				var db = DataDBFactory.DBCreate();
				DataParameters parms = new DataParameters();
				parms.Add(new DataParameter("@Token", DataType.String, token));
				// No WHERE clause, so the token is written to every row of STDParametriAziendaExt.
				var cmdStatus = @"UPDATE STDParametriAziendaExt SET TokenRicercaPartitaIVA = @Token";
				db.ExecuteCommand(cmdStatus, parms);
				// Clears the cached company parameters so later reads pick up the new token.
				this.ClearEDICache("ParametriAzienda");
				return string.Empty;
			}

			// Returned undecoded, unlike the other services' errors; a non-empty result means
			// failure.
			return (string)objResult["MSG"];

		}

		/// <summary>
		/// Esegue il servizio Credit Score.
		/// </summary>
		/// <returns></returns>
		public CreditScoreAnticipayResult GetCreditScore(DatiAnticipayParamEntity datiAnticipay)
		{
			CreditScoreAnticipayResult anagraficaArricchita = new CreditScoreAnticipayResult();
			// Wraps the VAT number or numbers to search as a JSON array string, as the score
			// service expects (see SetArrayPartiteIVA).
			var arrayPartiteIVA = SetArrayPartiteIVA(datiAnticipay.PartitaIvaDaCercare);

			var resultRaw = Run_ServizioCreditScore(datiAnticipay, arrayPartiteIVA);

			// A null reply returns the empty result object, with Success and Messaggio left at
			// their defaults.
			if (resultRaw != null)
			{
				var objResult = JObject.Parse(resultRaw);

				// Count is the number of top-level properties; a reply holding only one property
				// is read as a registry without prospect_end_date.
				if (objResult.Count == decimal.One)
				{
					// Risposta senza il tag prospect_end_date: cancella la data di fine Try & Buy.
					this.CancellaDataFineTryAndBuy(datiAnticipay.IsTryAndBuy);
					ValorizzaCreditScoreSingolo(anagraficaArricchita, objResult);

				}
				else
				{
					// Presence of prospect_end_date marks a successful reply that also carries a
					// Try & Buy end date.
					JToken checkProspectEndDate = objResult.Children<JProperty>().FirstOrDefault(x => x.Name == "prospect_end_date");

					if(checkProspectEndDate != null)
					{
						// Looks the property up again to take its value, the date token passed on
						// to be saved.
						checkProspectEndDate = objResult.Children<JProperty>().FirstOrDefault(x => x.Name == "prospect_end_date").Value;
						this.SalvaDataFineTryAndBuy(checkProspectEndDate, false);
						ValorizzaCreditScoreSingolo(anagraficaArricchita, objResult);
					}
					else if((checkProspectEndDate = objResult["MSG"].Children<JProperty>().FirstOrDefault(x => x.Name == "ERRORDESC")) != null )
					{
						// With neither the single-property shape nor prospect_end_date, the reply
						// is an error; MSG is an object whose ERRORDESC holds the text.
						anagraficaArricchita.Messaggio = DecodificaMessaggioErrore((string)(objResult["MSG"]["ERRORDESC"]));
					}
					else
					{
						// Otherwise MSG is read whole as the error text.
						anagraficaArricchita.Messaggio = DecodificaMessaggioErrore((string)(objResult["MSG"]));
					}
					
				}
			}

			return anagraficaArricchita;
		}

		/// <summary>
		/// Esegue il servizio Credit Score, che restituisce una lista di anagrafiche arricchiteAnticipay, 
		/// basandosi su un array di partite iva da cercare.
		/// </summary>
		/// <returns></returns>
		public List<CreditScoreAnticipayResult> GetListaCreditScore(DatiAnticipayParamEntity datiAnticipay)
		{
			// Stays the caller's object until ValorizzaListaCreditScore replaces it through ref;
			// only the empty-registry and error paths use this first instance.
			CreditScoreAnticipayResult anagraficaArricchita = new CreditScoreAnticipayResult();
			List<CreditScoreAnticipayResult> anagraficheArricchite = new List<CreditScoreAnticipayResult>();

			var arrayPartiteIVA = SetArrayPartiteIVA(datiAnticipay.PartitaIvaDaCercare);

			var resultRaw = Run_ServizioCreditScore(datiAnticipay, arrayPartiteIVA);

			if (resultRaw != null)
			{
				var objResult = JObject.Parse(resultRaw);

				if (objResult.Count == decimal.One)
				{
					// Risposta senza il tag prospect_end_date: cancella la data di fine Try & Buy.
					this.CancellaDataFineTryAndBuy(datiAnticipay.IsTryAndBuy);
					// Same branching as GetCreditScore, but each registry entry becomes its own
					// list item.
					ValorizzaListaCreditScore(ref anagraficaArricchita,anagraficheArricchite, objResult);

				}
				else
				{
					JToken checkProspectEndDate = objResult.Children<JProperty>().FirstOrDefault(x => x.Name == "prospect_end_date");

					if(checkProspectEndDate != null)
					{
						checkProspectEndDate = objResult.Children<JProperty>().FirstOrDefault(x => x.Name == "prospect_end_date").Value;
						this.SalvaDataFineTryAndBuy(checkProspectEndDate, false);
						ValorizzaListaCreditScore(ref anagraficaArricchita, anagraficheArricchite, objResult);
					}
					else
					{
						var msg = objResult["MSG"];
						// Takes ERRORDESC when MSG is an object containing it, otherwise MSG's
						// full text; the error is returned as a single failed item.
						anagraficaArricchita.Messaggio = DecodificaMessaggioErrore(msg is JObject && msg["ERRORDESC"] != null ? (string)msg["ERRORDESC"] : msg.ToString());
						anagraficaArricchita.Success = false;
						anagraficheArricchite.Add(anagraficaArricchita);
					}
				}
			}

			// Sorted by VAT number; a failed item with no VAT number set has a null key, which
			// OrderBy places first.
			return anagraficheArricchite.OrderBy(a => a.PartitaIva).ToList();
		}

		/// <summary>
		/// Valorizza la lista delle anagrafiche arricchite.
		/// </summary>
		/// <param name="anagraficaArricchita"></param>
		/// <param name="anagraficheArricchite"></param>
		/// <param name="objResult"></param>
		/// <returns></returns>
		private static JToken ValorizzaListaCreditScore(ref CreditScoreAnticipayResult anagraficaArricchita, List<CreditScoreAnticipayResult> anagraficheArricchite, JObject objResult)
		{
			// Takes the value of enriched_registry; the callers only reach here for replies
			// expected to hold that property.
			var enrichedRegistry = objResult.Children<JProperty>().FirstOrDefault(x => x.Name == "enriched_registry").Value;

			// Zero children means the service answered but found no data for the VAT numbers
			// searched.
			if (enrichedRegistry.Children().Count() > 0)
			{
				foreach (var item in enrichedRegistry.Children())
				{
					// A fresh result per entry; because the parameter is ref, the caller's
					// variable ends on the last entry created.
					anagraficaArricchita = new CreditScoreAnticipayResult();
					RiempiAnagraficaArricchita(anagraficaArricchita, item);

					anagraficaArricchita.Success = true;

					anagraficheArricchite.Add(anagraficaArricchita);
				}

			}
			else
			{
				// Empty registry: the caller's current object becomes the only, failed, list item.
				anagraficaArricchita.Messaggio = MSG_CREDITSCORE_NON_TROVATO;
				anagraficaArricchita.Success = false;
				anagraficheArricchite.Add(anagraficaArricchita);
			}

			return enrichedRegistry;
		}

		/// <summary>
		/// Valorizza le anagrafiche arricchite.
		/// </summary>
		/// <param name="anagraficaArricchita"></param>
		/// <param name="objResult"></param>
		/// <returns></returns>
		private static JToken ValorizzaCreditScoreSingolo(CreditScoreAnticipayResult anagraficaArricchita, JObject objResult)
		{
			// Same lookup as ValorizzaListaCreditScore, but the result is filled into the single
			// object passed in.
			var enrichedRegistry = objResult.Children<JProperty>().FirstOrDefault(x => x.Name == "enriched_registry").Value;

			if (enrichedRegistry.Children().Count() > 0)
			{
				// Every entry is written into the same object, so with several entries the last
				// one's value wins for each property it contains.
				foreach (var item in enrichedRegistry.Children())
				{
					RiempiAnagraficaArricchita(anagraficaArricchita, item);
				}
				anagraficaArricchita.Success = true;
			}
			else
			{
				anagraficaArricchita.Messaggio = MSG_CREDITSCORE_NON_TROVATO;
				anagraficaArricchita.Success = false;
			}

			return enrichedRegistry;
		}

		/// <summary>
		/// Esegue il servizio Credit Check, che restituisce il risultato in formato pdf.
		/// </summary>
		/// <returns></returns>
		public CreditCheckReportAnticipayResult GetPDFCreditCheck(DatiAnticipayParamEntity datiAnticipay)
		{
			// Success is only ever set to false here, on an empty reply; callers judge the outcome
			// by EsitoRichiesta.
			CreditCheckReportAnticipayResult anagraficaArricchita = new CreditCheckReportAnticipayResult();

			var resultRaw = Run_ServizioCreditCheck(datiAnticipay);

			if (!String.IsNullOrEmpty(resultRaw))
			{
				var objResult = JObject.Parse(resultRaw);
				
				// A reply without STATUS is taken as success; for example, an object holding only
				// filename and file gives OK.
				if (objResult.Children<JProperty>().FirstOrDefault(x => x.Name == "STATUS") != null)
				{
					anagraficaArricchita.EsitoRichiesta = objResult["STATUS"].ToString();
				}
				else
				{
					anagraficaArricchita.EsitoRichiesta = STATUS_OK;
				}

				// Any status other than KO, including unexpected values, is treated as success and
				// the file fields are read.
				if (anagraficaArricchita.EsitoRichiesta != STATUS_KO)
				{
					anagraficaArricchita.NomeFile = (string)objResult["filename"];
					anagraficaArricchita.FileCreditCheck = (string)objResult["file"];
				}
				else
				{
					anagraficaArricchita.Messaggio = DecodificaMessaggioErrore(objResult["MSG"].ToString());
				}
			}
			else
			{
				// An empty reply is recorded as KO with the generic no-result message.
				anagraficaArricchita.EsitoRichiesta = STATUS_KO;
				anagraficaArricchita.Success = false;
				anagraficaArricchita.Messaggio = MSG_RESULT_VUOTA;
			}

			if (anagraficaArricchita != null)
			{
				// Logs every call, success or failure; the success flag is simply whether the
				// status differs from KO.
				this.UpdateTabellaLog(TipoOperazioneAnticipay.CreditCheck, anagraficaArricchita.EsitoRichiesta != STATUS_KO, anagraficaArricchita.Messaggio, string.Empty);
			}
			return anagraficaArricchita;
		}


		/// <summary>
		/// Chiama il servizio per richiedere tassativamente la stampa del Credit Report e gestisce il risultato.
		/// </summary>
		/// <param name="datiAnticipay"></param>
		/// <returns></returns>
		public CreditCheckReportAnticipayResult RichiediCreditReport(DatiAnticipayParamEntity datiAnticipay)
		{
			CreditCheckReportAnticipayResult anagraficaArricchita = new CreditCheckReportAnticipayResult();

			var resultRaw = Run_ServizioCreditReport(datiAnticipay);

			if (!String.IsNullOrEmpty(resultRaw))
			{
				var objResult = JObject.Parse(resultRaw);

				// Same STATUS handling as GetPDFCreditCheck: missing means OK.
				if (objResult.Children<JProperty>().FirstOrDefault(x => x.Name == "STATUS") != null)
				{
					anagraficaArricchita.EsitoRichiesta = objResult["STATUS"].ToString();
				}
				else
				{
					anagraficaArricchita.EsitoRichiesta = STATUS_OK;
				}

				// The service sends the report to the given email itself, so success needs no data
				// from the reply beyond its status.
				if (anagraficaArricchita.EsitoRichiesta == STATUS_KO)
				{
					anagraficaArricchita.Messaggio = DecodificaMessaggioErrore(objResult["MSG"].ToString());
				}
				else
				{
					// Unlike the credit check path, success is marked explicitly here.
					anagraficaArricchita.Success = true;
				}
				
			}
			else
			{
				anagraficaArricchita.EsitoRichiesta = STATUS_KO;
				anagraficaArricchita.Success = false;
				anagraficaArricchita.Messaggio = MSG_RESULT_VUOTA;
			}

			if (anagraficaArricchita != null)
			{
				// Logs the request together with the email address the report was sent to.
				this.UpdateTabellaLog(TipoOperazioneAnticipay.CreditReport, anagraficaArricchita.EsitoRichiesta != STATUS_KO, anagraficaArricchita.Messaggio, datiAnticipay.EmailInvioReport);
			}

			return anagraficaArricchita;
		}

		/// <summary>
		/// Richiama il servizio per far aggiornare ad Anticipay le scadenze in base alle fatture caricate da eDiWeb.
		/// </summary>
		/// <param name="datiAnticipay"></param>
		/// <returns></returns>
		public InvioFileAnticipayResult InviaFileScadenze(InvioFileAnticipayParamEntity datiAnticipay)
		{
			var anagraficaArricchita = new InvioFileAnticipayResult();

			var resultRaw = Run_ServizioInvioFileScadenze(datiAnticipay);
			// A null or empty reply returns the result with EsitoRichiesta null and no message.
			if(resultRaw != null && resultRaw != "")
			{
				var objResult = JObject.Parse(resultRaw);
				// If the reply has no STATUS, EsitoRichiesta stays null; only KO produces a
				// message.
				anagraficaArricchita.EsitoRichiesta = (string)objResult["STATUS"];

				if (anagraficaArricchita.EsitoRichiesta == STATUS_KO)
				{
					anagraficaArricchita.Messaggio = DecodificaMessaggioErrore((string)objResult["MSG"]);
				}
			}
			return anagraficaArricchita;
		}

		/// <summary>
		/// Esegue il Run del servizio di Credit Score.
		/// </summary>
		/// <param name="datiAnticipay"></param>
		/// <param name="arrayPIDaCercare"></param>
		/// <returns></returns>
		private string Run_ServizioCreditScore(DatiAnticipayParamEntity datiAnticipay, string arrayPIDaCercare)
		{
			string endPointAddress = "https://servizi-credito.example:443/servlet/spiv_fgetzscore?wsdl";
			spiv_fgetzscoreWSClient client = new spiv_fgetzscoreWSClient(GetBinding(), new System.ServiceModel.EndpointAddress(endPointAddress));
			client.Open();

			// Returns the raw JSON text; the client is opened before the call and closed after it
			// returns.
			var result = client.spiv_fgetzscore_Run(USERNAME_SERVIZI, PASSWORD_SERVIZI, datiAnticipay.CodiceAutorizzazione, datiAnticipay.CodiceFiscale, datiAnticipay.PartitaIva, arrayPIDaCercare);

			client.Close();

			return result;
		}

		/// <summary>
		/// Esegue il Run del servizio Credit Check.
		/// </summary>
		/// <param name="datiAnticipay"></param>
		/// <returns></returns>
		private static string Run_ServizioCreditCheck(DatiAnticipayParamEntity datiAnticipay)
		{
			string endPointAddress = "https://servizi-credito.example/servlet/spiv_fgetcreditcheck?wsdl";
			spiv_fgetcreditcheckWSClient client = new spiv_fgetcreditcheckWSClient(GetBinding(), new System.ServiceModel.EndpointAddress(endPointAddress));
			client.Open();

			// The authorization code and caller's VAT number identify the requester; VAT and
			// fiscal code to search identify the company checked.
			var result = client.spiv_fgetcreditcheck_Run(USERNAME_SERVIZI, PASSWORD_SERVIZI, datiAnticipay.CodiceAutorizzazione,
											datiAnticipay.PartitaIva, datiAnticipay.PartitaIvaDaCercare, datiAnticipay.CodiceFiscaleDaCercare);
			client.Close();

			return result;
		}

		/// <summary>
		/// Esegue il Run del servizio Credit Report.
		/// </summary>
		/// <param name="datiAnticipay"></param>
		/// <returns></returns>
		private static string Run_ServizioCreditReport(DatiAnticipayParamEntity datiAnticipay)
		{
			string endPointAddress = "https://servizi-credito.example/servlet/spiv_fgetcreditreport?wsdl";
			spiv_fgetcreditreportWSClient client = new spiv_fgetcreditreportWSClient(GetBinding(), new System.ServiceModel.EndpointAddress(endPointAddress));
			client.Open();

			// Same arguments as the credit check plus the address the service emails the report
			// to.
			var result = client.spiv_fgetcreditreport_Run(USERNAME_SERVIZI, PASSWORD_SERVIZI, datiAnticipay.CodiceAutorizzazione,
											datiAnticipay.PartitaIva, datiAnticipay.PartitaIvaDaCercare, datiAnticipay.CodiceFiscaleDaCercare, datiAnticipay.EmailInvioReport);

			client.Close();

			return result;
		}

		/// <summary>
		/// Esegue il Run del servizio Invio file scadenze.
		/// </summary>
		/// <param name="datiAnticipay"></param>
		/// <returns></returns>
		private string Run_ServizioInvioFileScadenze(InvioFileAnticipayParamEntity datiAnticipay)
		{
			string endPointAddress = "https://servizi-credito.example/servlet/spiv_fputscadenze?wsdl";
			spiv_fputscadenzeWSClient client = new spiv_fputscadenzeWSClient(GetBinding(), new System.ServiceModel.EndpointAddress(endPointAddress));
			client.Open();

			// FileScadenze is passed through unchanged as the JSONFILE body field.
			var result = client.spiv_fputscadenze_Run(USERNAME_SERVIZI, PASSWORD_SERVIZI, datiAnticipay.CodiceAutorizzazione, datiAnticipay.PartitaIva, datiAnticipay.FileScadenze);

			client.Close();
			return result;
		}

		/// <summary>
		/// Aggiorna la tabella di log.
		/// </summary>
		/// <param name="tipoOperazione"></param>
		/// <param name="esitoRichiesta"></param>
		/// <param name="messaggioErrore"></param>
		private void UpdateTabellaLog(TipoOperazioneAnticipay tipoOperazione, bool esitoRichiesta, string messaggioErrore, string mailCreditReport)
		{
			// Inserimento in tabella STDLogAnticipay
			var db = DataDBFactory.DBCreate();
			// The request id comes from GetNextCounter for STDLogAnticipay, giving each log row
			// its own key.
			var idRichiesta = this.GetNextCounter("STDLogAnticipay");

			DataParameters parms = new DataParameters();
			parms.Add(new DataParameter("@IdRichiesta", DataType.Int, idRichiesta));
			parms.Add(new DataParameter("@TipoOperazione", DataType.Int, (int)tipoOperazione));
			parms.Add(new DataParameter("@CurrentUser", DataType.String, UserContext.Current.User));
			parms.Add(new DataParameter("@Email", DataType.String, mailCreditReport));
			// The boolean outcome is bound as a string parameter and stored in EsitoPositivo.
			parms.Add(new DataParameter("@EsitoRichiesta", DataType.String, esitoRichiesta));
			parms.Add(new DataParameter("@Messaggio", DataType.String, messaggioErrore));

			// DataRichiesta is set by the database server's GetDate(), not the application clock.
			var cmdStatement = @"INSERT INTO STDLogAnticipay(IdRichiesta, TipoRichiesta, DataRichiesta, UtenteRichiesta, MailRichiestaReport, EsitoPositivo, Errore) " +
																   " VALUES(@IdRichiesta, @TipoOperazione, GetDate(), @CurrentUser, @Email, @EsitoRichiesta, @Messaggio)";
			db.ExecuteCommand(cmdStatement, parms);
		}

		/// <summary>
		/// Cancella la data di fine Try & Buy nella tabella STDParametriDH.
		/// </summary>
		/// <param name="isTryAndBuy"></param>
		private void CancellaDataFineTryAndBuy(bool isTryAndBuy)
		{
			// Runs only for Try & Buy installations; otherwise nothing is changed.
			if (isTryAndBuy)
			{
				var db = DataDBFactory.DBCreate();
				// Clears the end date on every row of STDParametriDH, then the cache is cleared so
				// the change is visible.
				var cmdStatus = $@"UPDATE STDParametriDH SET DataFineTryAndBuy = NULL";
				db.ExecuteCommand(cmdStatus);
				this.ClearEDICache("Anticipay");
			}
		}

		/// <summary>
		/// Salva nella tabella STDParametriDH la data di fine Try & Buy.
		/// </summary>
		/// <param name="dataFineTryAndBuy"></param>
		private void SalvaDataFineTryAndBuy(JToken dataFineTryAndBuy, bool fromError)
		{
			string formattedData = string.Empty;
			var db = DataDBFactory.DBCreate();

			// From a normal reply the date token's text is used with dashes removed, so YYYY-MM-DD
			// becomes YYYYMMDD before the SQL CAST.
			if (!fromError)
			{
				formattedData = dataFineTryAndBuy.ToString().Replace("-", "");
			}
			else
			{
				// From an expired-trial error there is no date token, the parameter may be null,
				// and a fixed value is stored instead.
				formattedData= "20200101";
			}
			
			DataParameters parms = new DataParameters();
			parms.Add(new DataParameter("@DataFineTryAndBuy", DataType.String, formattedData));
			// The database converts the string, so a value it cannot read as a date makes the
			// command fail.
			var cmdStatus = @"UPDATE STDParametriDH SET DataFineTryAndBuy = CAST(@DataFineTryAndBuy AS DATETIME)";
			db.ExecuteCommand(cmdStatus, parms);
			this.ClearEDICache("Anticipay");
		}

		/// <summary>
		/// Racchiude la lista di partite iva tra parentesi quadre se ne contiene più di una,
		/// altrimenti racchiude la singola partita iva tra virgolette e parentesi quadre.
		/// </summary>
		/// <param name="partiteIVA"></param>
		/// <returns></returns>
		private static string SetArrayPartiteIVA(string partiteIVA)
		{
			// Inputs longer than 16 characters are wrapped as they are, so they must already be
			// quoted, comma-separated items for the result to be a JSON array.
			if (partiteIVA.Length > 16)
			{
				return "[" + partiteIVA + "]";
			}
			else
			{
				// A single VAT number is quoted, so an input such as 12345678901 becomes
				// ["12345678901"].
				return "[\"" + partiteIVA + "\"]";
			}

		}

		/// <summary>
		/// Decodifica il messaggio di errore, verificando se si tratta di un Try & Buy scaduto.
		/// </summary>
		/// <param name="message"></param>
		/// <returns></returns>
		public string DecodificaMessaggioErrore(string message)
		{
			// Se il Try & Buy è scaduto salva la data di fine Try & Buy a '20200101'.
			message = message.Replace("{", "");
			// With the line above, removes braces, newlines and backslashes; for example {x\n}
			// becomes x and the method returns Attenzione: x. message must not be null.
			message = message.Replace("}", "");
			message = message.Replace("\n", "");
			message = message.Replace("\\", "");
			// The expired-trial marker is matched case-sensitively after stripping, and as a side
			// effect stores the fixed Try & Buy end date.
			if (message.Contains("TRY & BUY SCADUTO SU ANTICIPAY"))
			{
				this.SalvaDataFineTryAndBuy(null, true);
			}
			// Decodifica il messaggio
			return "Attenzione: " + message;
		}

		/// <summary>
		/// Configura il binding
		/// </summary>
		/// <returns></returns>
		private static BasicHttpBinding GetBinding()
		{
			// Transport security means HTTPS; the receive limit is Int32.MaxValue so large replies
			// such as PDF files are accepted.
			return new BasicHttpBinding(BasicHttpSecurityMode.Transport)
			{
				MaxReceivedMessageSize = 2147483647L
			};
		}

		/// <summary>
		/// Riempi Anagrafica Arricchita.
		/// </summary>
		/// <param name="anagraficaArricchita"></param>
		/// <param name="item"></param>
		private static void RiempiAnagraficaArricchita(CreditScoreAnticipayResult anagraficaArricchita, JToken item)
		{
			// Each entry is a JSON object whose properties are mapped by name; property names not
			// listed below are ignored.
			foreach (JProperty prop in item)
			{
				int numeroRitorno = 0;

				switch (prop.Name)
				{
					case "balance_year":
						// ND becomes 0; any other value must be convertible to int or the cast
						// throws.
						if ((string)prop.Value == NON_VALORIZZATO)
						{
							anagraficaArricchita.UltimoAnnoBilancio = 0;
						}
						else
						{
							anagraficaArricchita.UltimoAnnoBilancio = (int)prop.Value;
						}
						break;
					case "belongs_to_group":
						anagraficaArricchita.AppartieneaGruppo = (bool)prop.Value;
						break;
					case "has_foreclosures":
						anagraficaArricchita.Scioglimenti = (bool)prop.Value;
						break;
					case "has_insolvency_procedures":
						anagraficaArricchita.ProcedureConcorsuali = (bool)prop.Value;
						break;
					case "has_protests":
						anagraficaArricchita.Protesti = (bool)prop.Value;
						break;
					case "in_review":
						anagraficaArricchita.PunteggioInRevisione = (bool)prop.Value;
						break;
					case "invoice_financing_elegibility":
						anagraficaArricchita.DescrizioneRating = (string)prop.Value;
						break;
					case "rating":
						anagraficaArricchita.ValoreRating = (string)prop.Value;
						break;
					case "last_update_at":
						// ParseExact throws FormatException unless the value is exactly eight
						// digits in yyyyMMdd form.
						anagraficaArricchita.UltimoAggiornamento = DateTime.ParseExact((string)prop.Value, "yyyyMMdd", CultureInfo.InvariantCulture);
						break;
					case "legal_form":
						anagraficaArricchita.NaturaGiuridica = (string)prop.Value;
						break;
					case "net_assets":
						if ((string)prop.Value == NON_VALORIZZATO)
						{
							anagraficaArricchita.PatrimonioNetto = 0;
						}
						else
						{
							anagraficaArricchita.PatrimonioNetto = (decimal)prop.Value;
						}

						break;
					case "net_profits":
						if ((string)prop.Value == NON_VALORIZZATO)
						{
							anagraficaArricchita.ProfittoNetto = 0;
						}
						else
						{
							anagraficaArricchita.ProfittoNetto = (decimal)prop.Value;
						}
						break;
					case "organization_address":
						anagraficaArricchita.IndirizzoAzienda = (string)prop.Value;
						break;
					case "organization_name":
						anagraficaArricchita.NomeAzienda = (string)prop.Value;
						break;
					case "organization_status":
						anagraficaArricchita.StatoAzienda = (string)prop.Value;
						break;
					case "pec_mail_address":
						anagraficaArricchita.EmailPec = (string)prop.Value;
						break;
					case "revenues":
						if ((string)prop.Value == NON_VALORIZZATO)
						{
							anagraficaArricchita.Fatturato = 0;
						}
						else
						{
							anagraficaArricchita.Fatturato = (decimal)prop.Value;
						}
						break;
					case "risk_score":
						anagraficaArricchita.PunteggioRischio = (string)prop.Value;
						break;
					case "risk_score_description":
						anagraficaArricchita.DescrizionePunteggioRischio = (string)prop.Value;
						break;
					case "tax":
						anagraficaArricchita.CodiceFiscale = (string)prop.Value;
						break;
					case "vat":
						anagraficaArricchita.PartitaIva = (string)prop.Value;
						break;
					case "risk_severity":
						if (prop.Value == null)
						{
							anagraficaArricchita.SeveritaRischio = 0;
						}
						else
						{
							// A failed parse leaves numeroRitorno at 0, so non-numeric text and a
							// real 0 both end up as 0.
							Int32.TryParse(prop.Value.ToString(), out numeroRitorno);
							// Only a non-zero parse reads the value again through the int cast.
							if (numeroRitorno != 0)
							{
								anagraficaArricchita.SeveritaRischio = (int)prop.Value;
							}
							else
							{
								anagraficaArricchita.SeveritaRischio = 0;
							}
						}
						break;
					case "invoice_financing_eligibility_severity":
						if (prop.Value == null)
						{
							anagraficaArricchita.SeveritaRating = 0;
							
						}
						else
						{
							Int32.TryParse(prop.Value.ToString(), out numeroRitorno);
							if (numeroRitorno != 0)
							{
								anagraficaArricchita.SeveritaRating = (int)prop.Value;
							}
							else
							{
								anagraficaArricchita.SeveritaRating = 0;
							}
						}
						break;
					case "operational_credit_limit":
						if (prop.Value == null)
						{
							anagraficaArricchita.FidoCommerciale = 0;
							
						}
						else
						{
							decimal numeroRitondo = new decimal();
							// Same rule as the severities: text that does not parse, or parses to
							// 0, gives a credit limit of 0.
							decimal.TryParse(prop.Value.ToString(), out numeroRitondo);
							if (numeroRitondo != 0)
							{
								anagraficaArricchita.FidoCommerciale = (decimal)prop.Value;
							}
							else
							{
								anagraficaArricchita.FidoCommerciale = 0;
							}
						}
						break;
					case "split_payment_insert_date":
						// An empty value leaves DataInizioSP unset.
						if (String.IsNullOrEmpty(prop.Value.ToString()) == false)
						{
							// Dashes are removed so a dashed date matches the yyyyMMdd pattern.
							var data = prop.Value.ToString().Replace("-", "");
							anagraficaArricchita.DataInizioSP = DateTime.ParseExact(data, "yyyyMMdd", CultureInfo.InvariantCulture);

						}
						break;
					case "split_payment_list":
						anagraficaArricchita.DenominazioneSP = (string)prop.Value;
						break;
				}
			}
		}
	}
}
