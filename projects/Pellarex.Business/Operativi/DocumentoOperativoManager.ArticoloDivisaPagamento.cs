/*
 * Handles field changes on an operational document and its rows, and builds the filters for the
 * lookup lists of VAT sectional, warehouse causals and payment conditions. Row handlers re-read
 * prices or totals through Entity and gather warnings into one MessageList, shown in a single
 * dialog at the end. Header handlers for currency, payment condition and property may refuse a
 * change: they put the old value back and return before any further work. The property handler
 * then runs the causal handler, so a property change also reloads the header warehouse causal.
 * mOldProprieta and mOldCausaleMagazzino1 keep the values last accepted by these handlers.
 */
using System;
using System.Linq;
using Pellarex.Common;
using Pellarex.CRM;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Factories;
using Pellarex.Listini;
using Pellarex.Magazzino;
using Pellarex.Scadenziario;
using AlbeTorCommon = Pellarex.Common.AlbeTorCommon;

namespace Pellarex.Operativi
{
	public partial class DocumentoOperativoManager : UIManagerBase
	{
		/// <summary>
		/// Fills the row for the article just set: the module reads the row defaults and prices
		/// from its own rules, applies them and then runs OnDataSlaveChanged_Articolo_Comune.
		/// </summary>
		protected abstract void OnDataSlaveChanged_Articolo(RigaDocumentoOperativo riga);

		/// <summary>
		/// Adds the row chosen from the price history: like an article change, but the prices of
		/// the chosen row are kept.
		/// </summary>
		protected abstract void InserimentoRigaStoricoPrezzi(RigaDocumentoOperativo riga);

		/// <summary>
		/// Reads the row defaults again after the description of a comment row changes.
		/// </summary>
		protected abstract void OnDataSlaveChanged_Descrizione(DataSlaveChangedEventArgs e);

		/// <summary>
		/// Brings the row back to the values of a new row of the module, keeping its document,
		/// id, number, type and state. Runs when the row type changes.
		/// </summary>
		protected abstract void SvuotaRigaDocumento(RigaDocumentoOperativo riga);

		/// <summary>
		/// False when the document has rows imported from other documents, which the
		/// counterpart may then not change. Each module names the links that do not count.
		/// </summary>
		protected abstract bool ControlloRigheImportate();

		/// <summary>
		/// Only a non-null, valid result leads to the price-list checks and to clearing the row's
		/// stock-movement details. A null or invalid result skips both, but views, totals, analytic
		/// rows and the final dialog still run.
		/// </summary>
		protected virtual void OnDataSlaveChanged_Articolo_Comune(RigaDocumentoOperativo riga, RigaDocumentoOperativoResult rigaDocumentoResult)
		{
			var messageList = new MessageList();
			if (rigaDocumentoResult != null
				&& rigaDocumentoResult.IsValid)
			{
				if (rigaDocumentoResult.PrezziProdotto.IsValid)
				{
					// A price or discount taken from an expired list adds one warning; the
					// not-yet-active check below is separate, so one row can get both.
					if (rigaDocumentoResult.PrezziProdotto.ValoreUnitarioDaListinoScaduto ||
						rigaDocumentoResult.PrezziProdotto.ScontoDaListinoScaduto)
					{
						messageList.Add(
							new MessageItem(
								"E' stato selezionato un prezzo per l'articolo {0}, tramite un listino scaduto",
								-1, riga.Articolo,
								riga.Articolo));
					}
					if (rigaDocumentoResult.PrezziProdotto.ValoreUnitarioDaListinoNonAttivo ||
						rigaDocumentoResult.PrezziProdotto.ScontoDaListinoNonAttivo)
					{
						messageList.Add(
							new MessageItem(
								"E' stato selezionato un prezzo per l'articolo {0}, tramite un listino non ancora attivo",
								-1, riga.Articolo,
								riga.Articolo));
					}
				}

				Entity.CancellaDettagliMovimentazione(riga);
			}
			// As in OnDataSlaveChanged_PrezziSconti, a RestSource of "calcolatotali" skips row
			// work; here it skips setting weights and packages.
			if (Entity.RestSource != "calcolatotali")
			{
				if (riga.TipoRiga == TipoRigaDocumento.Articolo || riga.TipoRiga == TipoRigaDocumento.Servizio
					|| riga.TipoRiga == TipoRigaDocumento.Intestazione)
				{
					// Only article, service and header rows with a non-blank article code get
					// weights and packages; other row types keep what they have.
					if (!string.IsNullOrWhiteSpace(riga.Articolo))
					{
						ImpostaPesiColliArticolo(riga);
					}
				}
			}

			ImpostaViewNameProdotto(riga);
			ImpostaViewNameListino(riga);
			// Totals are recomputed before the availability and analytic messages are added, so
			// those messages never stop the recalculation.
			CalcolaTotali(false);

			if (rigaDocumentoResult?.MessaggiDisponibilita != null && rigaDocumentoResult.MessaggiDisponibilita.Count() > 0)
			{
				messageList.Add(rigaDocumentoResult.MessaggiDisponibilita);
			}

			// Analytic rows are matched to this row by LinkIdRiga. The delete helpers get the same
			// messageList, so their messages join the warnings above in one dialog.
			if (Entity.GetMovimentoAnaliticoCom() != null && Entity.GetMovimentoAnaliticoCom().Righe.Count(r => r.LinkIdRiga == riga.IdRiga) > 0)
			{
				Entity.DeleteRigheMovimentoAnaliticoCom(riga, messageList);
			}
			if (Entity.GetMovimentoAnaliticoCdc() != null && Entity.GetMovimentoAnaliticoCdc().Righe.Count(r => r.LinkIdRiga == riga.IdRiga) > 0)
			{
				Entity.DeleteRigheMovimentoAnaliticoCdcDettagli(riga, messageList);
			}

			// The dialog titled "Attenzione" shows only when at least one message was collected;
			// an empty list shows nothing.
			if (!messageList.IsEmpty)
			{
				ClientCommand.ShowUserMessage(new TextItem("Attenzione"), messageList);
			}

			ImpostaVisibilitaColonneRateiRisconti();

		}

		/// <summary>
		/// The year always comes from DataRegistrazione. Provisional documents and accounting
		/// documents on the sales register filter sectionals by CodEsercizio; every other document
		/// filters by Anno.
		/// </summary>
		protected virtual void SezionaleIva_BrowserFilter(BrowserFilterArg arg)
		{
			var annoDoc = Entity.DataRegistrazione.Year;
			if (Entity.Provvisoria || (Entity.TipoRegistro == TipoRegistro.Vendite && Entity.DocumentoContabile))
			{
				arg.Filters.Add(new DataParameter("CodEsercizio", "CodEsercizio", null, DataType.Int, Operator.Equal, annoDoc));
			}
			else
			{
				arg.Filters.Add(new DataParameter("Anno", "Anno", null, DataType.Int, Operator.Equal, annoDoc));
			}
		}

		/// <summary>
		/// Loads the price list named by riga.IdListino. Only a valid list sets the row's list
		/// type, re-reads its prices and discounts and recomputes its totals. The list is returned
		/// even when invalid, so the caller can test IsValid.
		/// </summary>
		protected virtual Listino OnDataSlaveChanged_Listino(RigaDocumentoOperativo riga)
		{
			var listino = AlbeTorListini.GetListino(mServerCommand.AlbeTor, riga.IdListino);

			if (listino.IsValid)
			{
				riga.TipoListino = listino.TipoListino;
				PrezziScontiProdottoRigaDocumento prezzi = AlbeTorOperativo.GetPrezziScontiProdottoRigaDocumento(mServerCommand.AlbeTor, Entity, riga);
				Entity.SetPrezziArticolo(riga, prezzi);

				Entity.CalcolaTotaliRiga(riga, Entity.CambioDocumentoEDI, Entity.Impostazioni.NoScontoSuOmaggio, Entity.TipoDocumento, Entity.CastellettoIvaEDI.LeggiAliquotaIva(riga.Iva), Entity.ValoreUnitarioIvato, Entity.QuadraImpostaInValuta, Entity.DettaglioAgentiEDI, Entity.Impostazioni.TipoScontoListino, Entity.Impostazioni.ScontoAValoreUnitario);
			}

			// The view name is set whether or not the list is valid.
			ImpostaViewNameListino(riga);

			return listino;
		}

		protected virtual void OnDataSlaveChanged_PrezziSconti(RigaDocumentoOperativo riga)
		{
			// Se arrivo DA REST devo skippare il calcolo delle righe
			if (Entity.RestSource != "calcolatotali")
			{
				Entity.CalcolaTotaliRiga(riga, Entity.CambioDocumentoEDI, Entity.Impostazioni.NoScontoSuOmaggio, Entity.TipoDocumento, Entity.CastellettoIvaEDI.LeggiAliquotaIva(riga.Iva), Entity.ValoreUnitarioIvato, Entity.QuadraImpostaInValuta, Entity.DettaglioAgentiEDI, Entity.Impostazioni.TipoScontoListino, Entity.Impostazioni.ScontoAValoreUnitario);
				
				// Finds the gift row linked to this one through RigaCollegata. With
				// PromozioniScontoMerce off it is a service row; with it on it is an article row
				// with Sconto1 equal to 100. FirstOrDefault means that only the first match is
				// updated.
				var rigaOmaggioFiglia = Entity.GetRigheDocumento<RigaDocumentoOperativo>().FirstOrDefault(a => a.RigaCollegata == riga.IdRiga && ((a.TipoRiga == TipoRigaDocumento.Servizio && !Entity.Impostazioni.PromozioniScontoMerce) || (a.TipoRiga == TipoRigaDocumento.Articolo && a.Sconto1 == 100 && Entity.Impostazioni.PromozioniScontoMerce)));
				if (rigaOmaggioFiglia != null)
				{
					// The child takes the parent's unit value and VAT code and gets its totals
					// recomputed. All of this runs inside RunWithoutNotification.
					RunWithoutNotification(() =>
					{
						rigaOmaggioFiglia.ValoreUnitario = riga.ValoreUnitario;
						rigaOmaggioFiglia.Iva = riga.Iva;
						Entity.CalcolaTotaliRiga(rigaOmaggioFiglia, Entity.CambioDocumentoEDI, Entity.Impostazioni.NoScontoSuOmaggio, Entity.TipoDocumento, Entity.CastellettoIvaEDI.LeggiAliquotaIva(rigaOmaggioFiglia.Iva), Entity.ValoreUnitarioIvato, Entity.QuadraImpostaInValuta, Entity.DettaglioAgentiEDI, Entity.Impostazioni.TipoScontoListino, Entity.Impostazioni.ScontoAValoreUnitario);
					});
				}
			}
		}

		protected virtual void OnDataSlaveChanged_Imballaggio(RigaDocumentoOperativo riga)
		{
			// ricalcolo gli imballaggi solo in caso di imballo automatico
			if (Entity.CodaDocumento.ImballaggioAutomatico)
			{
				Entity.CalcolaTotaleImballaggio();
			}
		}

		/// <summary>
		/// Lists causals with the document's counterpart type and with FlagQtaDisponibile above 0,
		/// excluding valued movements. For IncDDT a Proforma counts as Documento.
		/// </summary>
		protected virtual void CodCausale_BrowserFilter(BrowserFilterArg arg)
		{
			arg.Filters.Add(new DataParameter("TipoControparte", "TipoControparte", null, DataType.Int, Operator.Equal, Entity.TipologiaControparte));
			arg.Filters.Add(new DataParameter("IncrementaBollettario", "IncDDT", null, DataType.Int, Operator.Equal, Entity.TipoFamiglia == TipoFamigliaDocumento.Proforma ? TipoFamigliaDocumento.Documento : Entity.TipoFamiglia));
			arg.Filters.Add(new DataParameter("MovimentoAValore", "MovimentoAValore", null, DataType.Boolean, Operator.Equal, false));
			arg.Filters.Add(new DataParameter("FlagQtaDisponibile", "FlagQtaDisponibile", null, DataType.Int, Operator.Greater, 0));
			// The depot-to-depot filter is added only when the header causal is loaded, the
			// blocking setting is on, and at least one fulfilment detail has IdDocumentoCollegato
			// above 0.
			if (Entity.CausaleMagazzinoEDI != null && Entity.Impostazioni.BloccoCausaleDaDepADep && Entity.DettaglioEvasione != null)
			{
				if (Entity.DettaglioEvasione.Any(a => a.IdDocumentoCollegato > 0))
				{
					arg.Filters.Add(new DataParameter("MovDaDepADep", "MovDaDepADep", null, DataType.Boolean, Operator.Equal, Entity.Impostazioni.CausaleTestaDaDepADep));
				}
			}
		}

		/// <summary>
		/// When the header causal is set, valid and moves stock, the second causal must move it the
		/// other way. For example, a header flag with int value 1 filters for -1. Otherwise any
		/// causal with the flag above 0 is listed.
		/// </summary>
		private void Causale2_BrowserFilter(BrowserFilterArg arg)
		{
			if (!String.IsNullOrWhiteSpace(Entity.CausaleMagazzino) && Entity.CausaleMagazzinoEDI != null && Entity.CausaleMagazzinoEDI.IsValid
				&& Entity.CausaleMagazzinoEDI.FlagQtaDisponibile != (Segno?)Segno.Nessuno)
			{
				arg.Filters.Add(new DataParameter("FlagQtaDisponibile", "FlagQtaDisponibile", null, DataType.Int, Operator.Equal, (int)Entity.CausaleMagazzinoEDI.FlagQtaDisponibile * -1));
			}
			else
			{
				arg.Filters.Add(new DataParameter("FlagQtaDisponibile", "FlagQtaDisponibile", null, DataType.Int, Operator.Greater, 0));
			}
			//Ora sto filtrando anche i tipi di causali
			if (Entity.CausaleMagazzinoEDI != null && Entity.CausaleMagazzinoEDI.IsValid)
			{
				// The counterpart type follows the header causal, and value movements are excluded
				// only when the header moves stock between depots. Depot-to-depot causals are
				// always excluded, whatever the header.
				arg.Filters.Add(new DataParameter("TipoControparte", "TipoControparte", null, DataType.Int, Operator.Equal, Entity.CausaleMagazzinoEDI.TipoControparte));
				if (Entity.CausaleMagazzinoEDI.MovimentoDaDepositoADeposito)
				{
					arg.Filters.Add(new DataParameter("MovimentoAValore", "MovimentoAValore", null, DataType.Boolean, Operator.Equal, false));
				}
			}
			arg.Filters.Add(new DataParameter("MovDaDepADep", "MovDaDepADep", null, DataType.Boolean, Operator.Equal, false));
		}

		protected virtual void CodPagamento_BrowserFilter(BrowserFilterArg arg)
		{
			// With deferred VAT payability, conditions that close due dates automatically are left
			// out; otherwise the list is unfiltered.
			if (Entity.IvaEsigibilitaDifferita)
			{
				arg.Filters.Add(new DataParameter("ChiusuraAutomaticaScadenze", "ChiusuraAutomaticaScadenze", null, DataType.Boolean, Operator.Equal, false));
			}
		}

		protected void OnDataChanged_CodDivisa(DataChangedEventArgs e)
		{
			// When installments are already closed, the currency goes back to e.OldValue and
			// nothing else runs, not even the payment check at the end.
			if (ControlloRateChiuse())
			{
				MessageList messageList = new MessageList();
				messageList.Add(new MessageItem("Impossibile modificare la divisa.\nIl documento ha già delle rate chiuse", -1, nameof(Entity.Divisa)));
				ClientCommand.ShowUserMessage(new TextItem("Attenzione"), messageList);
				Entity.Divisa = (string)e.OldValue;
				return;
			}
			// A blank currency falls back to the base currency, and then takes the base-currency
			// branch below.
			if (string.IsNullOrWhiteSpace(Entity.Divisa))
			{
				Entity.Divisa = Entity.ValutaBase.Divisa;
			}

			Cambio cambio;

			// The base currency reads the rate with no currency or date and locks Fixing. Any
			// other currency reads the rate at DataDocumento, but only if
			// DataCambioDaDataDocumento is on and that date is not null; otherwise it uses
			// DataRegistrazione, and Fixing stays editable.
			if (Entity.Divisa == Entity.ValutaBase.Divisa)
			{
				cambio = AlbeTorCommon.GetCambio(mServerCommand.AlbeTor);
				Fixing.IsReadOnly = true;
			}
			else
			{
				cambio = AlbeTorCommon.GetCambio(mServerCommand.AlbeTor, Entity.Divisa, Entity.Impostazioni.DataCambioDaDataDocumento && !DBHelper.IsNullDate(Entity.DataDocumento) ? Entity.DataDocumento : Entity.DataRegistrazione);
				Fixing.IsReadOnly = false;
			}
			Entity.SetCambio(cambio, true);
			ImpostaCambio();
			
			// The question about recalculating counter-values is asked only when the currency
			// really changed and there are rows. Answering No keeps the row values, but the new
			// rate stays set on the document.
			if (Entity.Divisa!=(string)e.OldValue && Entity.GetRigheDocumento<RigaDocumentoOperativo>().Count()>0 && ClientCommand.ShowUserMessage(new TextItem("La divisa del documento è stata modificata.\nSi desidera effettuare il ricalcolo dei controvalori?"), UserMessageButton.YesNo) == UserMessageResult.Yes)
			{
				Entity.RicalcolaRighe();
			}

			VerificaCondizionePagamento();
		}

		protected virtual void OnDataChanged_CodProprieta(DataChangedEventArgs e)
		{
			// Nothing happens unless ControlloRigheDocumentoProprieta accepts the change.
			if (ControlloRigheDocumentoProprieta(e))
			{
				// in caso di valore NULL faccio il Default
				if (string.IsNullOrWhiteSpace(Entity.CodiceProprieta))
				{
					Entity.CodiceProprieta = Entity.ImpostaProprietaDefault();
				}

				// The commessa causal is saved before SetProprieta, so a change it causes can be
				// detected below and passed to OnDataChanged_CodCausaleCommessa.
				var codCausaleCommesaPrecedente = Entity.CodCausaleCommessa;

				ProprietaDocumentoOperativo proprieta = AlbeTorCommon.GetProprietaDocumentoOperativo(mServerCommand.AlbeTor, Entity.TipoFamiglia, Entity.CodiceProprieta);

				Entity.SetProprieta(proprieta, true);
				ImpostaViewNameSezionale();

				Entity.SetCastellettoIva(Entity.CastellettoIvaEDI);
				// Runs after SetProprieta and SetCastellettoIva, so the warehouse causal is
				// reloaded from the value the new property left on Entity.
				OnDataChanged_CodCausale();

				mOldProprieta = Entity.CodiceProprieta;

				// A new document of the Documento family, or a customer order, takes the number
				// GetNumeroDocumento returns. In every other case the method is still called, but
				// its result is discarded.
				if (Entity.EntityState == CardEntityState.Added)
				{
					if (Entity.TipoFamiglia == TipoFamigliaDocumento.Documento || (Entity.TipoFamiglia == TipoFamigliaDocumento.Ordine && Entity.TipoDocumento == TipologiaDocumento.OrdineDaCliente))
					{
						Entity.NumeroDocumento = GetNumeroDocumento();
					}
					else
					{
						GetNumeroDocumento();
					}
				}
				else
				{
					GetNumeroDocumento();
				}
				if (Entity.DocumentoContabile)
				{
					AbilitaCausaliDepositi();
				}

				if (codCausaleCommesaPrecedente != Entity.CodCausaleCommessa)
					OnDataChanged_CodCausaleCommessa(e);

				Entity.CheckAbilitazioneQuantitaNonFatturata();
				// The not-invoiced quantity column becomes editable only when the check above
				// enabled editing.
				RigheDocumento_QtaNonFatturata.IsReadOnly = !Entity.AbilitaEditingQuantitaNonFatturata;
			}
		}

		/// <summary>
		/// Loads the causal named by Entity.CausaleMagazzino, sets it on the header and checks the
		/// counterpart. The first depot causals are enabled only for accounting documents; the
		/// second ones always.
		/// </summary>
		protected void OnDataChanged_CodCausale()
		{
			CausaliMagazzino causaleMagazzino = AlbeTorCommon.GetCausaliMagazzino(mServerCommand.AlbeTor, Entity.CausaleMagazzino);
			Entity.SetCausaleMagazzinoTesta(causaleMagazzino, true);
			ControlloControparte();

			if (Entity.DocumentoContabile)
			{
				AbilitaCausaliDepositi();
			}

			AbilitaCausaliDepositi2();
			ImpostaVisibilitaColonneMagazzinoSulleRighe();

			//Se non ho righe sulla causale magazzino imposto il valore della old causale
			if (Entity.GetRigheDocumento<RigaDocumentoOperativo>().Count() == 0)
			{
				mOldCausaleMagazzino1 = Entity.CausaleMagazzino;
			}
		}

		protected void OnDataChanged_CodCausale2()
		{
			// A blank second causal loads nothing, and the header keeps whatever second causal it
			// already had.
			if (!String.IsNullOrWhiteSpace(Entity.CausaleMagazzino2))
			{
				CausaliMagazzino causaleMagazzino2 = AlbeTorCommon.GetCausaliMagazzino(mServerCommand.AlbeTor, Entity.CausaleMagazzino2);
				Entity.SetCausaleMagazzino2Testa(causaleMagazzino2, true);
			}
		}

		protected virtual void RigheDocumento_CurrentPositionChanged(CurrentPositionArg arg)
		{
			// The as cast gives null for an item that is not a RigaDocumentoOperativo, and that
			// null is passed to both view setters.
			var riga = arg.CurrentItem as RigaDocumentoOperativo;
			ImpostaViewNameProdotto(riga);
			ImpostaViewNameListino(riga);
		}

		protected virtual void OnDataChanged_CodPagamento(DataChangedEventArgs e)
		{
			// When the old value is blank, as on the first choice of a condition, the checks are
			// skipped and defaults are applied at once.
			if (!string.IsNullOrWhiteSpace((string)e.OldValue))
			{
				// If any opening due date has a manual edit to amount, date, note, document date
				// or number, the user must confirm. No restores the old condition and stops.
				if (Entity.ScadenzeApertura.Where(a => a.ImportoModificato || a.DataModificata || a.AnnotazioneModificata || a.DataDocumentoModificata || a.NumeroDocumentoModificato).Count() > 0)
				{
					if (ClientCommand.ShowUserMessage(new TextItem("Le scadenze sono state modificate manualmente. Rigenerarle?"), UserMessageButton.YesNo) == UserMessageResult.No)
					{
						Entity.CondizionePagamento = (string)e.OldValue;
						return;
					}

					CheckRateChiuse((string)e.OldValue);
				}
				else
				{
					CheckRateChiuse((string)e.OldValue);
				}

				// CheckRateChiuse restores the old condition when it refuses the change; this
				// comparison detects that and stops before the defaults are rebuilt. It also stops
				// when the new value equals the old one.
				if (Entity.CondizionePagamento == (string)e.OldValue)
				{
					return;
				}
			}

			// Defaults are rebuilt from the new condition, and then the totals are recalculated.
			SetDefaultPagamento();
			CalcolaTotali(false);
		}

		/// <summary>
		/// Check if some rate is closed or not if we need to do or not a local rollback
		/// </summary>
		/// <param name="oldPagamento"></param>
		private void CheckRateChiuse(string oldPagamento)
		{
			// With automatic closing of due dates on, closed installments do not block the change;
			// otherwise any closed installment restores oldPagamento and shows the warning.
			if (!Entity.Impostazioni.ChiusuraAutomaticaScadenze && ControlloRateChiuse())
			{
				MessageList messageList = new MessageList();
				messageList.Add(new MessageItem("Impossibile modificare la condizione di pagamento. Esistono delle rate chiuse.\nUtilizzare il flag Scadenze Manuali per poter modificare le rate", -1, nameof(Entity.CondizionePagamento)));
				ClientCommand.ShowUserMessage(new TextItem("Attenzione"), messageList);
				Entity.CondizionePagamento = oldPagamento;
				return;
			}
		}
	}
}
