/*
 * Computes company INPS and INAIL contributions for the scadenze being closed, in proportion to
 * each one's share of its parcella, and records per-row percipient data in the entity. Also blocks
 * a second parcella per prima nota, opens the provisional posting wizard and the modal windows for
 * accruals/deferrals and for commessa and cost-centre analytic movements, and cleans up dependent
 * data when an accounting row is deleted. Most openers read parameters from Entity, pass them to
 * ClientCommand and write a non-null result back to Entity. The percipient list from
 * Entity.GetContiPercipientiDaScadenze is shared state that both the calculation and the delete
 * handler purge by accounting row id.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data;
using System.Linq;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.Scadenziario;

namespace Pellarex.Contabilita
{
	public partial class PrimeNoteManager: UIManagerBase
	{
		/// <summary>
		/// The four ref totals are added to, never reset, so the caller must initialise them; each
		/// ends as an absolute value in its own currency (document currency, or base currency for
		/// the VB ones).
		/// </summary>
		private void CalcolaContributiAziendaInpsInail(TipoSezioneContabile sezioneContabile, List<RigaScadenza> scadenze, int idRigaContabile, ref decimal contributiInpsAzienda, ref decimal contributiInpsAziendaVB, ref decimal contributiInailAzienda, ref decimal contributiInailAziendaVB)
		{
			List<ContiPercipientiDaScadenze> lista = Entity.GetContiPercipientiDaScadenze();

			// Purging this row's existing entries first makes a recalculation replace them rather
			// than appending duplicates to the list that is saved back.
			RimuoviRigaContabileDaPercipientiScadenze(idRigaContabile, lista);

			foreach (RigaScadenza rig in scadenze)
			{
				Parcella parcella = AlbeTorCommon.GetDatiParcella(this.cz.AlbeTor, rig.LinkApertura);
				
				if (parcella.IsValid)
				{
					// Gives the fraction of the document covered by this scadenza, using
					// ImportoDare when SaldoChiusura is positive and ImportoAvere otherwise; a
					// zero document total yields 0 to avoid dividing by zero. Example: total 1000,
					// ImportoDare 250 gives 0.25, so a ContributoAzienda of 80 contributes 20.
					decimal rateoImportoEuro = parcella.TotaleDocumento == 0 ? 0 : ((rig.SaldoChiusura > 0 ? rig.ImportoDare : rig.ImportoAvere) / parcella.TotaleDocumento);
					
					// The sign of the closing balance decides whether the share is added or
					// subtracted; a zero balance adds, using ImportoAvere as numerator.
					if (rig.SaldoChiusura >= 0)
					{
						// Each share is rounded in document currency before summing, so the total
						// can differ by rounding from rounding the sum once.
						contributiInpsAzienda += Entity.CambioEDI.ValutaDocumento.Arrotonda((parcella.ContributoAzienda * rateoImportoEuro));
						contributiInailAzienda += Entity.CambioEDI.ValutaDocumento.Arrotonda((parcella.ContributoInailAzienda * rateoImportoEuro));
					}
					else
					{
						contributiInpsAzienda -= Entity.CambioEDI.ValutaDocumento.Arrotonda((parcella.ContributoAzienda * rateoImportoEuro));
						contributiInailAzienda -= Entity.CambioEDI.ValutaDocumento.Arrotonda((parcella.ContributoInailAzienda * rateoImportoEuro));
					}


					// Same proportioning repeated on base-currency fields, with its own ratio and
					// ValutaBase rounding, so the two currencies are computed independently.
					decimal rateoImportoEuroVB = parcella.TotaleDocumentoVB == 0 ? 0 : ((rig.SaldoChiusuraVB > 0 ? rig.ImportoDareVB : rig.ImportoAvereVB) / parcella.TotaleDocumentoVB);
					
					if (rig.SaldoChiusuraVB >= 0)
					{
						contributiInpsAziendaVB += Entity.CambioEDI.ValutaBase.Arrotonda((parcella.ContributoAziendaVB * rateoImportoEuroVB));
						contributiInailAziendaVB += Entity.CambioEDI.ValutaBase.Arrotonda((parcella.ContributoInailAziendaVB * rateoImportoEuroVB));
					}
					else
					{
						contributiInpsAziendaVB -= Entity.CambioEDI.ValutaBase.Arrotonda((parcella.ContributoAziendaVB * rateoImportoEuroVB));
						contributiInailAziendaVB -= Entity.CambioEDI.ValutaBase.Arrotonda((parcella.ContributoInailAziendaVB * rateoImportoEuroVB));
					}
				}

				// An entry is added for every scadenza, whether or not the parcella is valid, and
				// stores the full parcella contributions and totals rather than the proportioned
				// shares.
				ContiPercipientiDaScadenze pers = new ContiPercipientiDaScadenze();
				pers.IdRiga = rig.IdRiga;
				pers.LinkApertura = rig.LinkApertura;
				// Erario and Enasarco accounts come from the percipient causal referenced by the
				// parcella.
				CausaliPercipienti cp = AlbeTorCommon.GetCausaliPercipienti(this.cz.AlbeTor, parcella.Causale);
				pers.ContoEnasarcoPercipiente = cp.ContoEnasarcoPercipiente;
				pers.ContoErario = cp.ContoErario;
				pers.ContributoAziendaInail = parcella.ContributoInailAzienda;
				pers.ContributoAziendaInps = parcella.ContributoAzienda;
				pers.ContributoAziendaInailVB = parcella.ContributoInailAziendaVB;
				pers.ContributoAziendaInpsVB = parcella.ContributoAziendaVB;

				pers.TotaleDocumento = parcella.TotaleDocumento;
				pers.TotaleDocumentoVB = parcella.TotaleDocumentoVB;
				lista.Add(pers);
			}

			Entity.SetContiPercipientiDaScadenza(lista);

			// Only magnitudes are returned: a +20 share and a −30 share net to −10, which becomes
			// 10, so the sign is lost to callers.
			contributiInpsAzienda = Math.Abs(contributiInpsAzienda);
			contributiInailAzienda = Math.Abs(contributiInailAzienda);
			contributiInpsAziendaVB = Math.Abs(contributiInpsAziendaVB);
			contributiInailAziendaVB = Math.Abs(contributiInailAziendaVB);
		}

		/// <summary>
		/// Drops every entry whose IdRiga matches; a null list is a no-op. The matches are copied
		/// with ToList so removing them does not alter the sequence being iterated.
		/// </summary>
		private static void RimuoviRigaContabileDaPercipientiScadenze(int idRigaContabile, List<ContiPercipientiDaScadenze> contiPercipiente)
		{
			if (contiPercipiente != null)
			{
				List<ContiPercipientiDaScadenze> daRimuovere = contiPercipiente.Where(a => a.IdRiga == idRigaContabile).ToList();

				if (daRimuovere != null)
				{
					foreach (ContiPercipientiDaScadenze dati in daRimuovere)
					{
						contiPercipiente.Remove(dati);
					}
				}
			}
		}

		/// <summary>
		/// Adds an error when the prima nota would carry a second parcella. For a fattura passiva
		/// the row checked is the first one of type Cliente, otherwise the grid's current row; with
		/// no such row nothing is checked.
		/// </summary>
		private void VerificaApriDatiParcella(MessageList messageList)
		{
			if (Entity.GetDatiParcelle() != null)
			{
				PrimaNotaRigaContabileBase primaNotaRigaContabile;

				if (Entity.TipoPrimaNotaContDoc == TipoPrimaNotaContabileDoc.FatturaPassiva)
				{
					primaNotaRigaContabile = Entity.GetRigheContabili().FirstOrDefault(a => a.TipoAnagrafica == TipoAnagraficaOperativa.Cliente);
				}
				else
				{
					primaNotaRigaContabile = this.RigheContabili.CurrentItem as PrimaNotaRigaContabileBase;
				}

				if (primaNotaRigaContabile != null)
				{
					// IdParcella 0 or −1 marks a parcella without a stored id, so ownership is
					// judged by the accounting row id; otherwise the parcella ids must match.
					if (Entity.GetDatiParcelle().IdParcella == 0 || Entity.GetDatiParcelle().IdParcella == -1)
					{
						if (primaNotaRigaContabile.IdRiga != Entity.GetDatiParcelle().IdRigaContabile)
						{
							messageList.Add(new MessageItem("Impossibile inserire più di una parcella per prima nota", -1));
						}
					}
					else if (primaNotaRigaContabile.IdParcella != Entity.GetDatiParcelle().IdParcella)
					{
						messageList.Add(new MessageItem("Impossibile inserire più di una parcella per prima nota", -1));
					}
					
				}
			}
		}

		/// <summary>
		/// Restricts the provisional posting wizard to this prima nota: the same registration date
		/// as both bounds, its causal, movement types, counterpart and id.
		/// </summary>
		private void ContabilizzaProvvisoria()
		{
			ContabilizzazioneProvvisorieStandardEntity entity = this.cz.GetEntity<ContabilizzazioneProvvisorieStandardEntity>("ContabilizzazioneExtra");
			entity.DataRegistrazioneDal = this.Entity.DataRegistrazione;
			entity.DataRegistrazioneAl = this.Entity.DataRegistrazione;
			entity.CausaleContabile = this.Entity.CausaleEDI.CodiceCausale;
			entity.TipiMovimenti = this.Entity.CausaleEDI.TipoMovimento;
			entity.TipoControparte = this.GetTipoAnagraficaOperativa();
			entity.Controparte = this.Entity.IdAnagrafica;
			entity.TipoPrimaNota = this.Entity.TipoPrimaNotaContDoc;
			entity.IdPrimaNota = this.Entity.IdPrimaNota;

			this.ClientCommand.ShowWizard("ContabilizzazioneExtra", entity);
		}

		private void ApriDefinizioneRateiRisconti()
		{
			var param = this.Entity.GeneraParametriRateiRisconti();

			// The modal is read-only when the entity is not in an editing state.
			List<RigaDefinizioneRateiRisconti> result = ClientCommand.ShowModal<List<RigaDefinizioneRateiRisconti>>("DefinizioneRateiRisconti", serverParam: param, isReadonly: this.Entity.EntityState == CardEntityState.None);

			if (result != null)
			{
				Entity.SetRateiRisconti(result);

				//Controllo righe senza durata o importi vuoti e li segnalo nelle informazioni
				if (Entity.RigheDefinizioneRateiRisconti.Where(r => r.NrGiorniCompetenza == 0 || r.ImportoVB == 0).Count() > 0)
				{
					MessageList ml = new MessageList
					{
						{ new MessageItem("Ci sono righe di definizione periodo competenza con Durata o Importo non compilati. Queste righe non verranno salvate", -1, MessageType.Warning) }
					};

					ClientCommand.ShowUserMessage(new TextItem("Attenzione"), ml);
				}
			}
		}

		private void ApriMovimentoAnaliticoCom()
		{
			// When editable, the commessa movement is refreshed before parameters are generated so
			// the modal receives current data.
			if (this.Entity.EntityState != CardEntityState.None)
			{
				Entity.AggiornaMovimentoCommessa();
			}

			var param = this.Entity.GeneraParametriMovimentoAnaliticoCom();
			MovimentoAnaliticoComCollegatoResult result = ClientCommand.ShowModal<MovimentoAnaliticoComCollegatoResult>("MovimentoAnaliticoCom", serverParam: param, isReadonly: this.Entity.EntityState == CardEntityState.None);

			if (result != null)
			{
				Entity.SetMovimentoAnaliticoCom(result.MovimentoAnaliticoCom);
			}
		}

		private void ApriMovimentiAnaliticiCDC()
		{
			if (this.Entity.EntityState != CardEntityState.None)
			{
				if (Entity.DettagliCdc)
				{
					Entity.AggiornaMovimentoCdcDettagli();
				}
			}

			var param = this.Entity.GeneraParametriMovimentiAnaliticiCDC();

			// DettagliCdc chooses between the detailed cost-centre modal and the linked-movements
			// modal, each with its own result type and setter.
			if (Entity.DettagliCdc)
			{
				MovimentoAnaliticoCdc result = ClientCommand.ShowModal<MovimentoAnaliticoCdc>("MovimentoAnaliticoCdcDettagli", serverParam: param,  isReadonly: this.Entity.EntityState == CardEntityState.None);

				if (result != null)
				{
					Entity.SetMovimentoAnaliticoCdcDettagli(result);
				}
			}
			else
			{
				MovimentiAnaliticiCdcCollegatiResult result = ClientCommand.ShowModal<MovimentiAnaliticiCdcCollegatiResult>("MovimentiAnaliticiCDC", serverParam: param, isReadonly: this.Entity.EntityState == CardEntityState.None);

				if (result != null)
				{
					var movimenti = result.MovimentiAnaliticiCollegati;
					var warn = new MessageList();

					// se non ci sono righe per qualche codice di collegamento allora avvisa
					foreach (var testa in movimenti.Master)
					{
						// A header with no non-deleted ripartition rows triggers one message;
						// break stops further checks since the text is the same for all.
						if (movimenti.UnfilteredSlave.Where(r => r.State != EntityState.Deleted && r.IdRelation == testa.IdRelation).Count() == 0)
						{
							warn.Add(new MessageItem("I movimenti analitici per Centri di Costo collegati per i quali non sono state definite righe di ripartizione non verrano generati oppure verranno cancellati", -1, MessageType.Info));
							break;
						}
					}

					//Controllo righe di Costi con tipo ripartizione Ricavi
					if (movimenti.Master.Count(t => (t.SezioneBilancio == SezioneBilancio.Costi || t.SezioneBilancio == SezioneBilancio.Attivo) && t.TipoRipartizione == TipoRipartoAnalitico.Ricavo) > 0)
					{
						warn.Add(new MessageItem("Esistono conti contabili di Costo ripartiti come Ricavi", -1, MessageType.Info));
					}
					//Controllo righe di Ricavi con tipo ripartizione Costi
					if (movimenti.Master.Count(t => t.SezioneBilancio == SezioneBilancio.Ricavi && t.TipoRipartizione == TipoRipartoAnalitico.Costo) > 0)
					{
						warn.Add(new MessageItem("Esistono conti contabili di Ricavo ripartiti come Costi", -1, MessageType.Info));
					}

					if (warn.HasInfos)
					{
						ClientCommand.ShowUserMessage(new TextItem("Attenzione"), warn);
					}

					// Movements are stored even when warnings were shown; the warnings do not
					// block saving.
					Entity.SetMovimentiAnaliticiCDC(movimenti);
					// Ids to delete are appended, so they accumulate across repeated openings of
					// the modal.
					Entity.MovimentiAnaliticiCDCDaCancellare.AddRange(result.IdMovCdcDaCancellare);
				}
			}
		}

		private void RigheContabili_AfterDelete(AfterDeleteArg arg)
		{
			// Scadenze are matched on the field mIdScadenzaRigaCancellata, not on the deleted row,
			// so the handler depends on that field's current value.
			PrimaNotaRigaContabileBase rigaContabile = arg.CurrentItem as PrimaNotaRigaContabileBase;

			//Cancello eventuali righe di scadenza corrispondenti
			foreach (RigaScadenza scadenza in Entity.ScadenzeApertura.Where(a => a.IdScadenza == mIdScadenzaRigaCancellata).ToList())
			{
				Entity.ScadenzeApertura.Remove(scadenza);
			}
			// Closing scadenze go through RimuoveScadenzeChiusura instead of a direct Remove; the
			// ToList copy keeps removal from altering the sequence being iterated.
			foreach (RigaScadenza scadenza in Entity.ScadenzeChiusura.Where(a => a.IdScadenza == mIdScadenzaRigaCancellata).ToList())
			{
				this.RimuoveScadenzeChiusura(scadenza);
			}

			//rimozione da ContiPercipienti
			RimuoviRigaContabileDaPercipientiScadenze(rigaContabile.IdRiga, Entity.GetContiPercipientiDaScadenze());

			// Clearing the parcella data lets VerificaApriDatiParcella accept a new parcella
			// afterwards.
			if (rigaContabile.IdParcella != 0)
			{
				Entity.SetDatiParcelle(null);
			}

			if (rigaContabile.IdFiscalitaAgevolata != 0)
			{
				Entity.SetFiscalitaAgevolata(null);
			}


			// Totals are recalculated only after all dependent scadenze and data have been
			// removed.
			Entity.CalcolaTotali();

			// The document currency stays locked while any closing scadenza remains.
			ValutaDoc.IsReadOnly = Entity.ScadenzeChiusura.Count != 0;

			MessageList lista = new MessageList();

			// The four sub-handlers share one message list, shown once at the end if it holds any
			// infos.
			RigheContabili_AfterDelete_RateiRisconti(rigaContabile, lista);
			RigheContabili_AfterDelete_CentriDiCosto(rigaContabile, lista);
			RigheContabili_AfterDelete_Commesse(rigaContabile, lista);
			RigheContabili_AfterDelete_CdcDettagli(rigaContabile, lista);

			// Se la riga cancellata è stata verificata, allora setto la proprietà
			if (rigaContabile.Verificata)
			{
				Entity.RigaVerificataCancellata = true;
			}

			if (lista.HasInfos)
			{
				ClientCommand.ShowUserMessage(new TextItem("Attenzione"), lista);
			}
		}
	}
}
