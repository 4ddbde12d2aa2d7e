/*
 * Handles the movement-detail popup for the document's rows, plus a date filter for the carrier
 * browser. On opening, it picks the detail form from the current row's causale flag and builds
 * parameters, including the linked-document ids. It then fetches the detail entity from the
 * server. On closing, it snapshots the row quantities and applies the returned details without
 * notifications. The row then either follows the detail quantities or is reset to the snapshot.
 * Warnings gathered along the way are shown together at the end.
 */
using Pellarex.Common;
using Pellarex.Contabilita;
using Pellarex.CRM;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Tabelle;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pellarex.Operativi
{
	public partial class DocumentoOperativoManager : UIManagerBase
	{
		protected virtual void RigheDocumento_OnDetailGetEntity(OpenDetailArg arg)
		{
			RigaDocumentoOperativo riga = RigheDocumento.CurrentItem as RigaDocumentoOperativo;
			// Everything below runs only when no cancel message is returned for the row.
			arg.CancelMessage = GetMessaggioAbilitazioneDettagli(riga);

			if (arg.CancelMessage == null)
			{
				if (riga.Causale1_MovimentoDaDepositoADeposito)
				{
					RigheDocumento.DetailItemName = "DettagliMovimentazioneDepADep";
				}
				else
				{
					RigheDocumento.DetailItemName = "DettagliMovimentazione";
				}

				// The second argument is true only when the row is imported and already has a
				// detail numbered 1.
				ParametriDettagli param = Entity.GeneraParametriDettagli(riga, riga.RigaImportata && Entity.DettagliMovimentazione.Where(a => a.IdRiga == riga.IdRiga && a.NrDettaglio == 1).Count() > 0);
				// The three FirstOrDefault calls repeat the same filter, so with several
				// fulfilment entries only the first supplies the linked document.
				if (Entity.DettaglioEvasione.Where(a => a.IdRiga == riga.IdRiga
					).Count() > 0)
				{
					param.IdDocumentoCollegato = Entity.DettaglioEvasione.Where(a => a.IdRiga == riga.IdRiga).FirstOrDefault().IdDocumentoCollegato;
					param.IdRigaDocumentoCollegata = Entity.DettaglioEvasione.Where(a => a.IdRiga == riga.IdRiga).FirstOrDefault().IdRigaDocumentoCollegato;
					param.TipoDocumentoCollegato = Entity.DettaglioEvasione.Where(a => a.IdRiga == riga.IdRiga).FirstOrDefault().TipoDocumentoCollegato;
				}
				DettagliMovimentazioneModalEntity dettagli = mServerCommand.GetEntity<DettagliMovimentazioneModalEntity>("DettagliMovimentazione", param);

				arg.InputEntity = dettagli;
				arg.ClientParam = dettagli.CodiciCategorieVarianti;
			}
		}

		protected virtual void RigheDocumento_OnDetailClose(object result)
		{
			bool aggiornaDettagli;
			RigaDocumentoOperativo riga = RigheDocumento.CurrentItem as RigaDocumentoOperativo;
			// Any result that is not a list of detail rows skips all processing.
			List<RigaDettaglioMovimentazioneBase> dettagliInseriti = result as List<RigaDettaglioMovimentazioneBase>;
			if (dettagliInseriti != null)
			{
				// The quantities are snapshotted before AggiornaDettagli, which may overwrite
				// them; the else branch below restores them.
				decimal quantita = riga.Quantita;
				decimal quantitaBase = riga.QuantitaBase;
				decimal qtaNonFatturata = riga.QuantitaNonFatturata;
				decimal qtabaseNonFatturata = riga.QuantitaNonFatturataBase;

				MessageList messageList = new MessageList();
				CheckSostituzione(dettagliInseriti, messageList);

				aggiornaDettagli = false;

				// aggiornaDettagli stays false unless the update reports a change.
				RunWithoutNotification(delegate{ aggiornaDettagli = Entity.AggiornaDettagli(riga, dettagliInseriti,true); });

				if (aggiornaDettagli)
				{
					// When the setting lets details drive the row quantity, dependent
					// recalculation gets the old quantity. Otherwise the row is reset: a row of 10
					// whose details sum to 12 goes back to 10, and a warning names its row number.
					if (Entity.ModificaQtaRigaQtaDettagli)
					{
						messageList.Add(new MessageItem("La quantità di riga è stata modificata in base alle quantità dei dettagli", -1, MessageType.Warning));
						OnDataSlaveChanged_Qta(riga, quantita);
						RicalcolaRigheDistintaBase(quantita, riga);
					}
					else
					{
						bool modifica = false;
						if (riga.Quantita != quantita)
						{
							modifica = true;
						}
						riga.Quantita = quantita;
						riga.QuantitaBase = quantitaBase;
						riga.QuantitaNonFatturata = qtaNonFatturata;
						riga.QuantitaNonFatturataBase = qtabaseNonFatturata;

						if (modifica)
						{
							MessageList messages = new MessageList();
							messages.Add(new MessageItem(string.Format("La quantità della riga {0} è diversa dalla quantità dei dettagli", riga.NumeroRiga), -1, MessageType.Warning));
							ClientCommand.ShowUserMessage(new TextItem("Attenzione:", -1), messages);
						}
					}
				}

				if (messageList.Count > 0)
				{
					ClientCommand.ShowUserMessage(new TextItem("Attenzione:", -1), messageList);
				}
			}
		}

		private void CheckSostituzione(List<RigaDettaglioMovimentazioneBase> dettagliInseriti, MessageList messageList)
		{
			// A detail with a non-zero DettaglioSostituzione replaces that detail number; if the
			// replaced detail is still Unchanged, a warning is added. Example: detail 3 pointing
			// to 1 while detail 1 is Unchanged gives "Nr 1".
			foreach (RigaDettaglioMovimentazioneBase riga in dettagliInseriti.Where(a => a.DettaglioSostituzione != 0))
			{
				if (dettagliInseriti.Where(a => a.NrDettaglioMovimentazione == riga.DettaglioSostituzione && a.State == EntityState.Unchanged).Count() > 0)
				{
					messageList.Add(new MessageItem("Il dettaglio Nr {0} è stato sostituito ma non è stata modificata la quantità", -1, MessageType.Warning, riga.DettaglioSostituzione.ToString()));
				}
			}
			
		}

		protected virtual void IdVettore_BrowserFilter(BrowserFilterArg arg)
		{
			// ForceWherePattern ORs the two named filters, so only carriers whose validity ends on
			// or after the registration date, or has no end, are listed.
			if (Entity.Impostazioni.AbilitaGestioneDateValidita)
			{
				arg.Filters.ForceWherePattern = "(DataFineValidita OR FineValiditaNulla)";
				arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", "STDAnagraficaVettori", DataType.Date, Operator.GreatEqual, Entity.DataRegistrazione));
				arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "STDAnagraficaVettori", DataType.Date, Operator.Equal, null));
			}
		}
	}
}
