/*
 * Runs the card for a sales intervention document. It configures controls and their browse
 * filters, then reacts to edits of the header, of the CodaIntervento section and of the rows.
 * Call-fee, travel and duration service rows are kept in step with the times, kilometres and flags
 * entered: each edit clamps the interval, lets the entity work out the billable amount, then adds,
 * updates or deletes the matching row. Tickets and products come in through modal dialogs, and
 * once they are added the contract is locked. mTipoDocumentiPrepagati holds the last accepted
 * prepaid type, so a rejected change to that field can be rolled back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pellarex.CRM;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Operativi;

namespace Pellarex.Vendite
{
    /// <summary>
    /// Extends the sales-document manager with rules specific to interventions. Every row it
    /// creates is a RigaDocumentoIntervento, and the hard casts on RigheDocumento.CurrentItem in
    /// the Gratuita handlers rely on that.
    /// </summary>
    public class InterventoManager : DocumentoVenditaManager
	{
		public ComboControlDescriptor TipoDocumentoPrepagati { get; protected set; }
		public CodeControlDescriptor RigheDocumento_ServizioPrepagato { get; protected set; }

		public GridControlDescriptor RigheInterventoTicket { get; protected set; }

		public ControlDescriptor OreViaggio{ get; protected set; }
		public ControlDescriptor KMViaggio { get; protected set; }
		public ControlDescriptor OreDurataIntervento { get; protected set; }

		public CodeControlDescriptor Contratto { get; protected set; }

		/// <summary>
		/// Last accepted value of TipoDocumentoPrepagati. It is captured on load, on entering edit
		/// mode, after an accepted change and when a ticket-type contract is applied.
		/// ControlloRigheDocumentoPrepagati compares against it and writes it back when it rejects
		/// a change.
		/// </summary>
		private TipoOrdinePrepagati mTipoDocumentiPrepagati;

		/// <summary>
		/// Hides the base Entity with a typed view of the same mEntity object; the cast fails if
		/// the loaded entity is not an InterventoEntity.
		/// </summary>
		public new InterventoEntity Entity { get { return ((InterventoEntity)mEntity); } }

		protected override string GetViewNameProprietaDocumento { get { return ("ProprietaInterventi"); } }

		protected override string GetItemNameStampa { get { return ("RptStampaInterventi"); } }

		protected override string GetViewNameAnagrafica { get { return ("AnagraficaClienti"); } }

		/// <summary>
		/// The base manager calls this to build new rows, so every row added through the grid is an
		/// intervention row that carries Gratuita, TipoServizio and LinkIdTicket.
		/// </summary>
		protected override RigaDocumentoVendita CreateRiga()
		{
			return new RigaDocumentoIntervento();
		}

		public InterventoManager()
		{
			return;
		}

		public override void OnInit()
		{
			base.OnInit();

			// Limits the class browser to classes for the year of DataRegistrazione; when there is
			// no entity, no filter is added.
			CodClasse.BrowserFilter = CodClasse_BrowserFilter;
			CodClasse.ViewName = "CodClasseInterventi";

			RigheDocumento_ServizioPrepagato.ViewName = "AnagraficaServizi";
			RigheDocumento_ServizioPrepagato.BrowserFilter = RigheDocumento_ServizioPrepagato_BrowserFilter;

			// TicketPrepagati is removed from the choices of the prepaid-type combo, so the user
			// cannot pick it here.
			TipoDocumentoPrepagati.HiddenValues.Add((int)TipoOrdinePrepagati.TicketPrepagati);

			// Ticket rows cannot be added by hand; they come only from AssociaTicket. Deleting one
			// triggers removal of the service rows that reference it.
			RigheInterventoTicket.AfterDelete = RigheInterventoTicket_AfterDelete;
			RigheInterventoTicket.AllowAddNew = false;

			Contratto.ViewName = "ContrattiTicketIntervento";
			Contratto.BrowserFilter = Contratto_BrowserFilter;
		}

		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();

			// Captured before any edit, so the first change to the prepaid type is compared with
			// the value as it was loaded.
			mTipoDocumentiPrepagati = Entity.TipoDocumentoPrepagati;
			ImpostaVisibilitaCampiIntervento();

			// After the document number has been assigned, the class that drives the numbering can
			// no longer change.
			CodClasse.IsReadOnly = Entity.NumerazioneGiaAssegnata;

			// The ServizioPrepagato column appears only for prepaid types other than Prepagato and
			// Ordinario, such as Ticket. The same show/hide rule is repeated after a prepaid-type
			// change and after a property-code change.
			if (Entity.TipoDocumentoPrepagati == TipoOrdinePrepagati.Prepagato || Entity.TipoDocumentoPrepagati == TipoOrdinePrepagati.Ordinario)
			{
				RigheDocumento.HiddenColumns.Add("ServizioPrepagato");
			}
			else if (RigheDocumento.HiddenColumns.Contains("ServizioPrepagato"))
			{
				RigheDocumento.HiddenColumns.Remove("ServizioPrepagato");
			}

			// Runs after the entity is loaded because both methods read TipoSpeseViaggio and
			// DurataIntervento from CodaIntervento.
			AbilitaControlliViaggio();
			AbilitaControlliDurataIntervento();
		}

		protected override void ImpostaDocumentoInModifica()
		{
			base.ImpostaDocumentoInModifica();

			mTipoDocumentiPrepagati = Entity.TipoDocumentoPrepagati;
		}

		protected override void RigheDocumento_Sconti_BeforeOpen(BeforeOpenArg arg)
		{
			// On a free row the discount editor does not open: the cancel message is set and the
			// base check is skipped.
			if (((RigaDocumentoIntervento)RigheDocumento.CurrentItem).Gratuita == true)
			{
				arg.CancelMessage = new TextItem("Riga Gratuita");
				return;
			}

			base.RigheDocumento_Sconti_BeforeOpen(arg);
		}

		protected override void RigheDocumento_ValoreUnitario_BeforeOpen(BeforeOpenArg arg)
		{
			// Same rule as for discounts: on a free row the unit value cannot be opened for
			// editing.
			if (((RigaDocumentoIntervento)RigheDocumento.CurrentItem).Gratuita == true)
			{
				arg.CancelMessage = new TextItem("Riga Gratuita");
				return;
			}

			base.RigheDocumento_ValoreUnitario_BeforeOpen(arg);
		}

		protected override void RigheDocumento_CurrentPositionChanged(CurrentPositionArg arg)
		{
			base.RigheDocumento_CurrentPositionChanged(arg);

			RigaDocumentoIntervento lRigaDocumentoIntervento;
			// The soft cast leaves the read-only state unchanged when the new current item is null
			// or is not an intervention row.
			lRigaDocumentoIntervento = RigheDocumento.CurrentItem as RigaDocumentoIntervento;
			if (lRigaDocumentoIntervento != null)
			{
				if (lRigaDocumentoIntervento.Gratuita == true)
				{
					AbilitazioneImportiSconti(false);
				}
				else
				{
					AbilitazioneImportiSconti(true);
				}
			}
		}

		/// <summary>
		/// One switch for both amount columns. Passing false makes unit value and discounts
		/// read-only, matching what AzzeraImportiScontiRigaGratuita zeroes on free rows.
		/// </summary>
		private void AbilitazioneImportiSconti(bool abilita)
		{
			RigheDocumento_ValoreUnitario.IsReadOnly = !abilita;
			RigheDocumento_Sconti.IsReadOnly = !abilita;
		}

		protected override void RigheDocumento_AfterDelete(AfterDeleteArg arg)
		{
			// Base handling and the contract unlock run only when a row was actually removed.
			if (arg.CurrentItem != null)
			{
				base.RigheDocumento_AfterDelete(arg);

				// The contract was locked when tickets or products were brought in. It becomes
				// editable again only once neither product rows nor ticket rows remain.
				if (Entity.EsistonoRigheProdotto() == false
					&& Entity.EsistonoRigheTicket() == false)
				{
					Contratto.IsReadOnly = false;
				}
			}
		}

		private void RigheInterventoTicket_AfterDelete(AfterDeleteArg arg)
		{
			if (arg.CurrentItem != null)
			{
				var lRigaInterventiTicket = arg.CurrentItem as RigaInterventiTicket;
				// Removes the service rows that were created for this ticket along with it, using
				// the deleted ticket row's IdTicket.
				Entity.EliminaRigheServizioCollegateTicket(lRigaInterventiTicket.IdTicket);
			}

			// Unlike the main-row handler, this check runs even when no row was passed, so the
			// contract can unlock after any delete event on the ticket grid.
			if (Entity.EsistonoRigheTicket() == false
				&& Entity.EsistonoRigheProdotto() == false)
			{
				Contratto.IsReadOnly = false;
			}
		}

		private void RigheDocumento_ServizioPrepagato_BrowserFilter(BrowserFilterArg filters)
		{
			// The service browser on rows lists only services whose TipoServizioPrepagato equals
			// 1.
			filters.Filters.Add(new DataParameter("TipoServizioPrepagato", "TipoServizioPrepagato", null, DataType.Int, Operator.Equal, 1));
		}

		private void CodClasse_BrowserFilter(BrowserFilterArg filters)
		{
			if (Entity != null)
			{
				filters.Filters.Add(new DataParameter("Anno", "Anno", null, DataType.Int, Operator.Equal, Entity.DataRegistrazione.Year));
			}
		}

		private void Contratto_BrowserFilter(BrowserFilterArg arg)
		{
			// Without a client (IdAnagrafica 0), no filter is added and the browser lists
			// contracts unfiltered.
			if (Entity != null)
			{
				if (Entity.IdAnagrafica != 0)
				{
					// Where pattern: the client matches either on the contract header (alias C) or
					// on its rows (alias CC), and the contract's Disattivo flag is either null or
					// 0. The four parameter names below are the tokens this pattern refers to.
					arg.Filters.ForceWherePattern = "(ClienteTesta OR ClienteRighe) AND (DisattivoNullo OR DisattivoZero) ";
					arg.Filters.Add(new DataParameter("ClienteTesta", "IdAnagrafica", "C", DataType.Int, Operator.Equal, Entity.IdAnagrafica));
					arg.Filters.Add(new DataParameter("ClienteRighe", "IdAnagrafica", "CC", DataType.Int, Operator.Equal, Entity.IdAnagrafica));
					arg.Filters.Add(new DataParameter("DisattivoNullo", "Disattivo", "C", DataType.Boolean, Operator.Equal, null));
					arg.Filters.Add(new DataParameter("DisattivoZero", "Disattivo", "C", DataType.Boolean, Operator.Equal, 0));
				}
			}
		}

		protected override void OnDataChanged(DataChangedEventArgs e)
		{
			base.OnDataChanged(e);
			switch (e.Property)
			{
				// A contract chosen by hand calls ImpostaInfoContratto with true, so
				// IdDocContratto is not overwritten and the prepaid type is not forced. Only the
				// supply conditions and the analytic fields are refreshed.
				case "IdDocContratto":
					ImpostaInfoContratto(true, e);
					break;
				case "TipoDocumentoPrepagati":
					// The change is rejected and reverted when row documents already exist. Only
					// an accepted change updates mTipoDocumentiPrepagati and refreshes the column,
					// the row type and the product view.
					if (ControlloRigheDocumentoPrepagati(e) == true)
					{
						mTipoDocumentiPrepagati = Entity.TipoDocumentoPrepagati;

						if (Entity.TipoDocumentoPrepagati == TipoOrdinePrepagati.Prepagato || Entity.TipoDocumentoPrepagati == TipoOrdinePrepagati.Ordinario)
						{
							RigheDocumento.HiddenColumns.Add("ServizioPrepagato");
						}
						else if (RigheDocumento.HiddenColumns.Contains("ServizioPrepagato"))
						{
							RigheDocumento.HiddenColumns.Remove("ServizioPrepagato");
						}

						ImpostaTipoRiga();
						ImpostaViewNameProdotto(null);
					}
					break;
				default:
					break;
			}
		}

		protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
		{
			base.OnDataSlaveChanged(e);

			switch (e.DataSlave)
			{
				case "CodaIntervento":
					switch (e.Property)
					{
						case "DirittoChiamata":
							// Ticking DirittoChiamata adds the call-fee service row and unticking
							// it deletes that row, so the flag and the row stay in step.
							if (Entity.CodaIntervento.DirittoChiamata == true)
							{
								InserisciRigaViaggioDirittoChiamata(TipoServizio.DirittoChiamata);
							}
							else
							{
								Entity.EliminaRigaViaggioDirittoChiamata(TipoServizio.DirittoChiamata);
							}
							break;
						case "CondizioneGeneraleFornitura":
							// A non-blank condition is looked up on the server. When it is valid,
							// it is copied into the entity and the call-fee row is re-synced with
							// the flag. An unknown code leaves the document as it is.
							if(!String.IsNullOrWhiteSpace(Entity.CodaIntervento.CondizioneGeneraleFornitura))
							{
								var lCondizioneGeneraleFornitura = AlbeTorCommon.GetCondizioneGeneraleFornitura(mServerCommand.AlbeTor, Entity.CodaIntervento.CondizioneGeneraleFornitura);
								if (lCondizioneGeneraleFornitura.IsValid == true)
								{
									Entity.SetCondizioneGeneraleFornitura(lCondizioneGeneraleFornitura, true);
									if (Entity.CodaIntervento.DirittoChiamata == true)
									{
										InserisciRigaViaggioDirittoChiamata(TipoServizio.DirittoChiamata);
									}
									else
									{
										Entity.EliminaRigaViaggioDirittoChiamata(TipoServizio.DirittoChiamata);
									}
								}
							}
							else
							{
								//Untick DirittoChiamata, reset the travel expense type and delete the rows if they exist
								Entity.CodaIntervento.DirittoChiamata = false;
								// Clearing the supply condition also sets the travel type to
								// Nessuno, so no travel row can be rebuilt until a condition and a
								// type are chosen again.
								Entity.CodaIntervento.TipoSpeseViaggio = TipoSpeseViaggio.Nessuno;
								Entity.EliminaRigaViaggioDirittoChiamata(TipoServizio.DirittoChiamata);
								Entity.EliminaRigaViaggioDirittoChiamata(TipoServizio.Viaggio);
							}
							// Runs for either branch so that both the travel fields and the
							// duration fields reflect the new flags.
							AbilitaControlliViaggio();
							AbilitaControlliDurataIntervento();
							break;
						case "ClasseIntervento":
							// Recomputes the document number from the new class; for documents
							// that are not new, nothing happens.
							RunWithoutNotification(() => OnDataChanged_CodClasse());
							break;
						case "TipoSpeseViaggio":
							// Changing the billing basis (km, hours or none) drops the existing
							// travel row and the billable quantities. A new row is built when km
							// or hours are entered again under the new type.
							Entity.EliminaRigaViaggioDirittoChiamata(TipoServizio.Viaggio);
							Entity.AzzeraOreKmViaggioDaFatturare();
							AbilitaControlliViaggio();
							break;
						case "DataInizioAndata":
							// Keeps the outbound leg from ending before it starts. If the start
							// date passes the end date, the end date is moved to the start date,
							// and a later start hour also moves the end hour. Example: start 12th
							// at 15:00, end 10th at 09:00 becomes end 12th at 15:00.
							if (Entity.CodaIntervento.DataInizioAndata.Date > Entity.CodaIntervento.DataFineAndata.Date)
							{
								Entity.CodaIntervento.DataFineAndata = Entity.CodaIntervento.DataInizioAndata.Date;
								if (Entity.CodaIntervento.OraInizioAndata > Entity.CodaIntervento.OraFineAndata)
								{
									Entity.CodaIntervento.OraFineAndata = Entity.CodaIntervento.OraInizioAndata;
								}
							}
							// The true argument selects the outbound leg; the return-leg cases
							// pass false. After the entity recomputes the billable hours, the
							// travel row is resynced.
							Entity.AssegnaOraDaFatturare(true);
							OnDataSlaveChangedOreViaggio();
							break;
						case "DataFineAndata":
							// An end date moved before the start is reset to the start date, with
							// the end hour raised if it is earlier. The interval is never
							// negative.
							if (Entity.CodaIntervento.DataFineAndata.Date < Entity.CodaIntervento.DataInizioAndata.Date)
							{
								Entity.CodaIntervento.DataFineAndata = Entity.CodaIntervento.DataInizioAndata.Date;
								if (Entity.CodaIntervento.OraFineAndata < Entity.CodaIntervento.OraInizioAndata)
								{
									Entity.CodaIntervento.OraFineAndata = Entity.CodaIntervento.OraInizioAndata;
								}
							}
							Entity.AssegnaOraDaFatturare(true);
							OnDataSlaveChangedOreViaggio();
							break;
						case "OraInizioAndata":
							// Hours are compared only when both ends fall on the same day. Across
							// different days, an earlier end hour is valid.
							if (Entity.CodaIntervento.DataInizioAndata.Date == Entity.CodaIntervento.DataFineAndata.Date)
							{
								if (Entity.CodaIntervento.OraInizioAndata > Entity.CodaIntervento.OraFineAndata)
								{
									Entity.CodaIntervento.OraFineAndata = Entity.CodaIntervento.OraInizioAndata;
								}
							}
							Entity.AssegnaOraDaFatturare(true);
							OnDataSlaveChangedOreViaggio();
							break;
						case "OraFineAndata":
							if (Entity.CodaIntervento.DataInizioAndata.Date == Entity.CodaIntervento.DataFineAndata.Date)
							{
								if (Entity.CodaIntervento.OraFineAndata < Entity.CodaIntervento.OraInizioAndata)
								{
									Entity.CodaIntervento.OraFineAndata = Entity.CodaIntervento.OraInizioAndata;
								}
							}
							Entity.AssegnaOraDaFatturare(true);
							OnDataSlaveChangedOreViaggio();
							break;
						case "DataInizioRitorno":
							// Same clamping as the outbound leg, applied to the return dates and
							// hours.
							if (Entity.CodaIntervento.DataInizioRitorno.Date > Entity.CodaIntervento.DataFineRitorno.Date)
							{
								Entity.CodaIntervento.DataFineRitorno = Entity.CodaIntervento.DataInizioRitorno.Date;
								if (Entity.CodaIntervento.OraInizioRitorno > Entity.CodaIntervento.OraFineRitorno)
								{
									Entity.CodaIntervento.OraFineRitorno = Entity.CodaIntervento.OraInizioRitorno;
								}
							}
							// false makes the entity recompute the return leg's billable hours.
							Entity.AssegnaOraDaFatturare(false);
							OnDataSlaveChangedOreViaggio();
							break;
						case "DataFineRitorno":
							if (Entity.CodaIntervento.DataFineRitorno.Date < Entity.CodaIntervento.DataInizioRitorno.Date)
							{
								Entity.CodaIntervento.DataFineRitorno = Entity.CodaIntervento.DataInizioRitorno.Date;
								if (Entity.CodaIntervento.OraFineRitorno < Entity.CodaIntervento.OraInizioRitorno)
								{
									Entity.CodaIntervento.OraFineRitorno = Entity.CodaIntervento.OraInizioRitorno;
								}
							}
							Entity.AssegnaOraDaFatturare(false);
							OnDataSlaveChangedOreViaggio();
							break;
						case "OraInizioRitorno":
							if (Entity.CodaIntervento.DataInizioRitorno.Date == Entity.CodaIntervento.DataFineRitorno.Date)
							{
								if (Entity.CodaIntervento.OraInizioRitorno > Entity.CodaIntervento.OraFineRitorno)
								{
									Entity.CodaIntervento.OraFineRitorno = Entity.CodaIntervento.OraInizioRitorno;
								}
							}
							Entity.AssegnaOraDaFatturare(false);
							OnDataSlaveChangedOreViaggio();
							break;
						case "OraFineRitorno":
							if (Entity.CodaIntervento.DataInizioRitorno.Date == Entity.CodaIntervento.DataFineRitorno.Date)
							{
								if (Entity.CodaIntervento.OraFineRitorno < Entity.CodaIntervento.OraInizioRitorno)
								{
									Entity.CodaIntervento.OraFineRitorno = Entity.CodaIntervento.OraInizioRitorno;
								}
							}
							Entity.AssegnaOraDaFatturare(false);
							OnDataSlaveChangedOreViaggio();
							break;
						case "KMAndataDaFatturare":
						// Editing billable km directly skips the time clamping and only resyncs
						// the travel row.
						case "KMRitornoDaFatturare":
							OnDataSlaveChangedKMViaggio();
							break;
						case "OreAndataDaFatturare":
						// Editing billable hours directly resyncs the travel row without
						// recomputing them from the times.
						case "OreRitornoDaFatturare":
							OnDataSlaveChangedOreViaggio();
							break;
						case "DurataIntervento":
							// The duration flag adds or removes the duration service row. The same
							// row-delete method is used for all three service kinds, chosen by
							// TipoServizio.
							if (Entity.CodaIntervento.DurataIntervento == true)
							{
								InserisciRigaDurataIntervento(TipoServizio.DurataIntervento);
							}
							else
							{
								Entity.EliminaRigaViaggioDirittoChiamata(TipoServizio.DurataIntervento);
							}
							AbilitaControlliDurataIntervento();
							break;
						case "DataInizioDurataIntervento":
							// The duration interval follows the same clamping rules as the travel
							// legs, then the billable duration is recomputed and the duration row
							// resynced.
							if (Entity.CodaIntervento.DataInizioDurataIntervento.Date > Entity.CodaIntervento.DataFineDurataIntervento.Date)
							{
								Entity.CodaIntervento.DataFineDurataIntervento = Entity.CodaIntervento.DataInizioDurataIntervento.Date;
								if (Entity.CodaIntervento.OraInizioDurataIntervento > Entity.CodaIntervento.OraFineDurataIntervento)
								{
									Entity.CodaIntervento.OraFineDurataIntervento = Entity.CodaIntervento.OraInizioDurataIntervento;
								}
							}
							Entity.AssegnaOraDaFatturareDurataIntervento();
							OnDataSlaveChangedOreIntervento();
							break;
						case "DataFineDurataIntervento":
							if (Entity.CodaIntervento.DataFineDurataIntervento.Date < Entity.CodaIntervento.DataInizioDurataIntervento.Date)
							{
								Entity.CodaIntervento.DataFineDurataIntervento = Entity.CodaIntervento.DataInizioDurataIntervento.Date;
								if (Entity.CodaIntervento.OraFineDurataIntervento < Entity.CodaIntervento.OraInizioDurataIntervento)
								{
									Entity.CodaIntervento.OraFineDurataIntervento = Entity.CodaIntervento.OraInizioDurataIntervento;
								}
							}
							Entity.AssegnaOraDaFatturareDurataIntervento();
							OnDataSlaveChangedOreIntervento();
							break;
						case "OraInizioDurataIntervento":
							if (Entity.CodaIntervento.DataInizioDurataIntervento.Date == Entity.CodaIntervento.DataFineDurataIntervento.Date)
							{
								if (Entity.CodaIntervento.OraInizioDurataIntervento > Entity.CodaIntervento.OraFineDurataIntervento)
								{
									Entity.CodaIntervento.OraFineDurataIntervento = Entity.CodaIntervento.OraInizioDurataIntervento;
								}
							}
							Entity.AssegnaOraDaFatturareDurataIntervento();
							OnDataSlaveChangedOreIntervento();
							break;
						case "OraFineDurataIntervento":
							if (Entity.CodaIntervento.DataInizioDurataIntervento.Date == Entity.CodaIntervento.DataFineDurataIntervento.Date)
							{
								if (Entity.CodaIntervento.OraFineDurataIntervento < Entity.CodaIntervento.OraInizioDurataIntervento)
								{
									Entity.CodaIntervento.OraFineDurataIntervento = Entity.CodaIntervento.OraInizioDurataIntervento;
								}
							}
							Entity.AssegnaOraDaFatturareDurataIntervento();
							OnDataSlaveChangedOreIntervento();
							break;
						case "OreDurataInterventoDaFatturare":
							// A direct edit of the billable duration only resyncs the row.
							OnDataSlaveChangedOreIntervento();

							break;
						default:
							break;
					}
					break;
				case "RigheDocumento":
					// The soft cast yields null when the current item is not an intervention row;
					// the Gratuita branch reads it without a check.
					var lRigaDocumentoIntervento = RigheDocumento.CurrentItem as RigaDocumentoIntervento;
					switch (e.Property)
					{
						case "Gratuita":
							if (lRigaDocumentoIntervento.Gratuita == true)
							{
								// Marking a row free zeroes its amounts and discounts and locks
								// both columns. Unmarking only unlocks them and leaves the zeroed
								// values in place.
								Entity.AzzeraImportiScontiRigaGratuita(lRigaDocumentoIntervento);
								AbilitazioneImportiSconti(false);
							}
							else
							{
								AbilitazioneImportiSconti(true);
							}
							break;
					}
					break;
			}
		}

		protected override void OnAction(string action)
		{
			// The base actions run first; the cases below add the intervention-only commands.
			base.OnAction(action);

			switch (action)
			{
				case "AssociaTicket":
					AssociaTicket();
					break;
				case "CruscottoGestioneAssistenza":
					// Opens the assistance dashboard for this client, with the range limited to
					// the single registration date.
					var lParametri = new ParametriAperturaCruscottoGestioneAssistenza();
					lParametri.IdAnagrafica = Entity.IdAnagrafica;
					lParametri.DataInizio = Entity.DataRegistrazione;
					lParametri.DataFine = Entity.DataRegistrazione;

					ClientCommand.ShowDataView("CruscottoGestioneAssistenza", null, lParametri);
					break;
				case "FatturazioneInterventi":
					var lParametriApertura = new ParametriAperturaFatturazioneInterventi();
					lParametriApertura.TipoAnagrafica = Entity.TipologiaAnagrafica;
					lParametriApertura.IdAnagrafica = Entity.IdAnagrafica;
					lParametriApertura.NumeroDocumento = Entity.NumeroDocumento;
					lParametriApertura.DataRegistrazione = Entity.DataRegistrazione;
					ClientCommand.ShowWizard("FatturazioneInterventi", null, lParametriApertura);
					break;
				case "SelezioneProdotti":
					SelezioneProdotti();
					break;
				case "ImportatoreOrdiniDaCliente":
					// The boolean passed to ApriImportatore is false for both importers.
					ApriImportatore("ImportatoreOrdiniDaCliente", TipologiaDocumento.OrdineDaCliente, false);
					break;
				case "ImportatoreDDTEmessi":
					ApriImportatore("ImportatoreDDTEmessi", TipologiaDocumento.DDTEmesso, false);
					break;
				default:
					break;
			}
		}

		protected override bool OnAllowAction(string action)
		{
			switch (action)
			{
				case "SKTipoRigaOmaggio":
					// Gift rows can be added only while the document is being edited and only on
					// an Ordinario document.
					if (Entity.EntityState == CardEntityState.Added || Entity.EntityState == CardEntityState.Modified)
					{
						if (Entity.TipoDocumentoPrepagati == TipoOrdinePrepagati.Ordinario)
						{
							return (true);
						}
					}
					return (false);
				case "SKTipoRigaArticolo":
					if (Entity.EntityState == CardEntityState.Added || Entity.EntityState == CardEntityState.Modified)
					{
						// Item rows are allowed on any prepaid type except Prepagato, and only
						// while editing.
						if (Entity.TipoDocumentoPrepagati != TipoOrdinePrepagati.Prepagato)
						{
							return (true);
						}
					}
						return (false);
				case "CMImportaProdotti":
				case "CMDettaglioAgenti":
				case "SKIncollaRigheXLS":
				case "CMImportaNote":
				case "CMIncollaRigheDaXls":
				case "CMImportaBarCode":
				case "CMImportaBarCodeDaFile":
				case "CMEsplosioneDistintaBase":
                case "SKEsplosioneDistintaBase":
				case "CMEsplosioneDistintaBaseKit":
				case "CMEsplosioneDistintaBaseBundle":
				case "CMImplodiDistintaBase":
                case "FidoCliente":
                case "CMStampaEtichetteBarCodeDocumenti":
						// These base commands are never available on interventions, whatever the
						// document state.
						return (false);
				case "AssociaTicket":
					if (Entity.EntityState == CardEntityState.Added || Entity.EntityState == CardEntityState.Modified)
					{
						// Ticket association needs a client and a supply condition, because both
						// are passed to the AssociazioneTicket dialog.
						if (Entity.IdAnagrafica > 0 && !String.IsNullOrWhiteSpace(Entity.CodaIntervento.CondizioneGeneraleFornitura))
						{
							return (true);
						}
					}
					return (false);
               case "FatturazioneInterventi":
                case "CruscottoGestioneAssistenza":
					// Invoicing and the dashboard open only when the document is not in Added or
					// Modified state.
					if (Entity.EntityState == CardEntityState.Added || Entity.EntityState == CardEntityState.Modified)
					{
                        return (false);
					}
					return (true);
				case "SelezioneProdotti":
					if (Entity.EntityState == CardEntityState.Added || Entity.EntityState == CardEntityState.Modified)
					{
						// Product selection needs both a client and a contract.
						if (Entity.IdAnagrafica > 0 && Entity.IdDocContratto > 0)
						{
							return (true);
						}
					}
					return (false);
				case "ImportatoreOrdiniDaCliente":
					// The customer-order importer also requires the CRM module licence on top of
					// the base rule.
					return (base.OnAllowAction(action) && LicenseHelper.IsEnabled(ModuliGestionali.CRM));
				case "ImportatoreDDTEmessi":
					return (base.OnAllowAction(action));
				default:
					return base.OnAllowAction(action);
			}
		}

		protected override void OnDataChanged_CodProprieta(DataChangedEventArgs e)
		{
			base.OnDataChanged_CodProprieta(e);

			// The property code can change the prepaid type, so the column visibility, row type
			// and product view are recalculated.
			if (Entity.TipoDocumentoPrepagati == TipoOrdinePrepagati.Prepagato || Entity.TipoDocumentoPrepagati == TipoOrdinePrepagati.Ordinario)
			{
				RigheDocumento.HiddenColumns.Add("ServizioPrepagato");
			}
			else if (RigheDocumento.HiddenColumns.Contains("ServizioPrepagato"))
			{
				RigheDocumento.HiddenColumns.Remove("ServizioPrepagato");
			}

			ImpostaTipoRiga();
			ImpostaViewNameProdotto(null);
		}

		protected override void OnDataChanged_IdAnagrafica(DataChangedEventArgs e)
		{
			// The base handler runs inside RunWithoutNotification. Afterwards the travel and
			// duration controls are refreshed, and ImpostaInfoContratto is called with false so
			// the client's contract, and for TipoContratto 1 the Ticket type, are applied.
			RunWithoutNotification(() => base.OnDataChanged_IdAnagrafica(e));
			AbilitaControlliViaggio();
			AbilitaControlliDurataIntervento();
			ImpostaInfoContratto(false, e);
		}

		protected override OperazioniDocumentiParamEntity ImpostaOperazioniDocumentiParamEntity()
		{
			var lOperazioniDocumentiParamEntity = base.ImpostaOperazioniDocumentiParamEntity();

			// Interventions are numbered on save but not posted or printed. A stock movement is
			// registered only when a stock causal is set, stock rows exist and the setting
			// RegistraMagazzinoInterventi is on. Stock values are never updated.
			lOperazioniDocumentiParamEntity.NumeraDocumento = true;
			lOperazioniDocumentiParamEntity.RegistraDocumento = false;
			lOperazioniDocumentiParamEntity.StampaDocumento = false;
			lOperazioniDocumentiParamEntity.RegistraMagazzino = !string.IsNullOrWhiteSpace(Entity.CausaleMagazzino) && RigheMagazzinoPresenti() && Entity.Impostazioni.RegistraMagazzinoInterventi;
			lOperazioniDocumentiParamEntity.AggiornaValoriMagazzino = false;

			return (lOperazioniDocumentiParamEntity);
		}

		protected override void RigheDocumento_BeforeDataEdit(BeforeDataEditArg args)
		{
			base.RigheDocumento_BeforeDataEdit(args);
            var lRigaDocumentoIntervento = args.CurrentItem as RigaDocumentoIntervento;
			if (lRigaDocumentoIntervento != null)
			{
				// Call-fee and travel rows are driven by the CodaIntervento fields, so their
				// Articolo and Quantita cannot be edited directly.
				if (lRigaDocumentoIntervento.TipoServizio == TipoServizio.DirittoChiamata || lRigaDocumentoIntervento.TipoServizio == TipoServizio.Viaggio)
				{
					if (args.Property == "Articolo" || args.Property == "Quantita")
					{
						args.CancelMessage = new TextItem("Impossibile modificare, la riga {0} è relativa al {1} ", -1, lRigaDocumentoIntervento.NumeroRiga.ToString(), lRigaDocumentoIntervento.TipoServizio == TipoServizio.DirittoChiamata? "Diritto di Chiamata" : "Viaggio");
					}
				}
			}

		}

		protected override void RigheDocumento_BeforeDelete(BeforeDeleteArg arg)
		{
			base.RigheDocumento_BeforeDelete(arg);

			var lRigaDocumentoIntervento = arg.CurrentItem as RigaDocumentoIntervento;
			if (lRigaDocumentoIntervento != null)
			{
				// Call-fee and travel rows cannot be deleted directly; unticking the flag or
				// clearing km and hours removes them.
				if (lRigaDocumentoIntervento.TipoServizio == TipoServizio.DirittoChiamata || lRigaDocumentoIntervento.TipoServizio == TipoServizio.Viaggio)
				{
					arg.CancelMessage = new TextItem("Impossibile cancellare, la riga {0} è relativa al {1} ", -1, lRigaDocumentoIntervento.NumeroRiga.ToString(), lRigaDocumentoIntervento.TipoServizio == TipoServizio.DirittoChiamata ? "Diritto di Chiamata" : "Viaggio");
				}
				// A row linked to a ticket asks for confirmation, and answering No cancels the
				// delete. On call-fee or travel rows, No replaces the earlier cancel message,
				// while Yes leaves that earlier message in place.
				if (lRigaDocumentoIntervento.LinkIdTicket != 0)
				{
					if(ClientCommand.ShowUserMessage(new TextItem("La riga {0} è collegata al Ticket {1}.\nSi vuole precedere con la cancellazione della riga? ", -1, lRigaDocumentoIntervento.NumeroRiga.ToString(), lRigaDocumentoIntervento.LinkIdTicket.ToString()), UserMessageButton.YesNo) == UserMessageResult.No)
					{
						arg.CancelMessage = new TextItem("Operazione interrotta dall'utente");
					}
				}
			}
		}

		private void AssociaTicket()
		{
			// Copies the header data the AssociazioneTicket dialog needs, including contract,
			// exchange data and property code.
			AssociazioneTicketParamEntity lParame = new AssociazioneTicketParamEntity();
			lParame.CondizioneGeneraleFornitura = Entity.CodaIntervento.CondizioneGeneraleFornitura;
			lParame.IdAnagrafica = Entity.IdAnagrafica;
			lParame.TipoAnagrafica = Entity.TipologiaAnagrafica;
			lParame.TipoDocumento = Entity.TipoDocumento;
			lParame.TipoFamigliaDocumento = Entity.TipoFamiglia;
			lParame.DataDocumento = Entity.DataDocumento;
			lParame.DataRegistrazione = Entity.DataRegistrazione;
			lParame.Proprieta = Entity.CodiceProprieta;
			lParame.IdDocContratto = Entity.IdDocContratto;
			lParame.CambioDocumentoEDI = Entity.CambioDocumentoEDI;

			if (Entity.RigheInterventoTicket.Count > 0)
			{
				// The ids of tickets already associated are passed along with the header data.
				foreach (RigaInterventiTicket lRigaInterventiTicket in Entity.RigheInterventoTicket)
				{
					lParame.IdTicketAssociati.Add(lRigaInterventiTicket.IdTicket);
				}
			}

			RigheAssociazioneTicketResult retResult = ClientCommand.ShowModal<RigheAssociazioneTicketResult>("AssociazioneTicket", serverParam: lParame);

			// A null result, such as from a dialog closed without a choice, leaves the document
			// unchanged. The contract is locked only when a contract id was set at the time the
			// dialog opened.
			if (retResult != null)
			{
				InserisciRigheTicket(retResult);
				if (lParame.IdDocContratto != 0)
				{
					Contratto.IsReadOnly = true;
				}
			}
		}

		private void InserisciRigheTicket(RigheAssociazioneTicketResult result)
		{
			RunWithoutNotification(() =>
			{
				// Ticket rows are created from the dialog result and appended to
				// RigheInterventoTicket.
				foreach (RigaAssociazioneTicket lRigaAssociazioneTicket in result.RigheTicket)
				{
					RigaInterventiTicket lRigaInterventiTicket = Entity.RigheInterventoTicket.CreateRow();
					Entity.SetRigaIntervento(lRigaInterventiTicket, lRigaAssociazioneTicket);
					Entity.RigheInterventoTicket.Add(lRigaInterventiTicket);
				}

				foreach (RigaDocumentoVenditaResult lRigaServizio in result.RigheServizio)
				{
					// Each service row gets its totals computed right away with the document's
					// exchange, VAT, pricing and discount settings. Document totals are computed
					// once, after the loop.
					var lRiga = (RigaDocumentoIntervento)Entity.GetRigheDocumento<RigaDocumentoIntervento>().CreateRow();
					Entity.SetRigaDocumento(lRiga, lRigaServizio);
					Entity.CalcolaTotaliRiga(lRiga, Entity.CambioDocumentoEDI, Entity.Impostazioni.NoScontoSuOmaggio, Entity.TipoDocumento, Entity.CastellettoIvaEDI.LeggiAliquotaIva(lRiga.Iva), Entity.ValoreUnitarioIvato,
							Entity.QuadraImpostaInValuta, Entity.DettaglioAgentiEDI, Entity.Impostazioni.TipoScontoListino, Entity.Impostazioni.ScontoAValoreUnitario);
					Entity.GetRigheDocumento<RigaDocumentoIntervento>().Add(lRiga);
				}
			});

			Entity.CalcolaTotali(false);
		}

		private void SelezioneProdotti()
		{
			SelezioneProdottiParamEntity lParame = new SelezioneProdottiParamEntity();
			lParame.IdAnagrafica = Entity.IdAnagrafica;
			lParame.DataElaborazione = Entity.DataDocumento;
			// A zero contract id is not copied, so the parameter keeps its own default.
			if (Entity.IdDocContratto != 0)
			{
				lParame.IdDocContratto = Entity.IdDocContratto;
			}
			lParame.DataRegistrazione = Entity.DataRegistrazione;
			lParame.DataDocumento = Entity.DataDocumento;
			lParame.TipoDocumento = Entity.TipoDocumento;
			lParame.Proprieta = Entity.CodiceProprieta;
			lParame.TipoFamiglia = Entity.TipoFamiglia;
			lParame.CambioDocumentoEDI = Entity.CambioDocumentoEDI;
			lParame.Divisa = Entity.Divisa;
			lParame.DataListino = Entity.DataDocumento;
			lParame.CodCausale = Entity.CausaleMagazzino;
			lParame.CodDeposito = Entity.Deposito;
			// The marker "I" identifies this card as the caller of the SelezioneProdotti dialog.
			lParame.TipoCardChiamante = "I";
			SelezioneProdottiVenditeResult retResult = ClientCommand.ShowModal<SelezioneProdottiVenditeResult>("SelezioneProdotti", serverParam: lParame);

			if (retResult != null)
			{
				InserisciRigaManutenzioneProdotti(retResult);
			}
		}

		private void OnDataSlaveChangedKMViaggio()
		{
			// With travel type Nessuno nothing happens, so an existing travel row is neither
			// updated nor removed here.
			if (Entity.CodaIntervento.TipoSpeseViaggio != TipoSpeseViaggio.Nessuno)
			{
				// Example: outbound 30 km plus return 30 km gives 60, which is greater than 0, so
				// the travel row is added or updated; 0 plus 0 deletes it.
				if (Entity.CodaIntervento.KMAndataDaFatturare + Entity.CodaIntervento.KMRitornoDaFatturare > 0)
				{
					InserisciRigaViaggioDirittoChiamata(TipoServizio.Viaggio);
				}
				else
				{
					Entity.EliminaRigaViaggioDirittoChiamata(TipoServizio.Viaggio);
				}
			}
		}

		private void OnDataSlaveChangedOreViaggio()
		{
			// Same rule as for km, driven by the billable hours: a positive total keeps the row, a
			// zero total deletes it.
			if (Entity.CodaIntervento.TipoSpeseViaggio != TipoSpeseViaggio.Nessuno)
			{
				if (Entity.CodaIntervento.OreAndataDaFatturare + Entity.CodaIntervento.OreRitornoDaFatturare > 0)
				{
					InserisciRigaViaggioDirittoChiamata(TipoServizio.Viaggio);
				}
				else
				{
					Entity.EliminaRigaViaggioDirittoChiamata(TipoServizio.Viaggio);
				}
			}
		}

		private void OnDataSlaveChangedOreIntervento()
		{
			// A positive billable duration keeps the duration row; zero deletes it.
			if (Entity.CodaIntervento.OreDurataInterventoDaFatturare > 0)
			{
				InserisciRigaDurataIntervento(TipoServizio.DurataIntervento);
			}
			else
			{
				Entity.EliminaRigaViaggioDirittoChiamata(TipoServizio.DurataIntervento);
			}
		}

		private void InserisciRigaDurataIntervento(TipoServizio tipoServizio)
		{
			RigaDocumentoVenditaResult lRigaDirittoChiamataResult;
			// Without a ServizioIntervento service in the settings, no row is added and the call
			// does nothing.
			if (tipoServizio == TipoServizio.DurataIntervento && !String.IsNullOrWhiteSpace(Entity.Impostazioni.ServizioIntervento))
			{
				RigaDocumentoVenditeParamEntity lParame = new RigaDocumentoVenditeParamEntity();
				lParame.Articolo = Entity.Impostazioni.ServizioIntervento;
				lParame.TipoRiga = TipoRigaDocumento.Articolo;
				lParame.IdAnagrafica = Entity.IdAnagrafica;
				
				lParame.DataRegistrazione = Entity.DataRegistrazione;
				lParame.DataDocumento = Entity.DataDocumento;
				lParame.TipoDocumento = Entity.TipoDocumento;
				lParame.Proprieta = Entity.CodiceProprieta;
				lParame.TipoFamiglia = Entity.TipoFamiglia;
				lParame.TipoAnagrafica = Entity.TipologiaAnagrafica;
				lParame.CambioDocumentoEDI = Entity.CambioDocumentoEDI;

				if (Entity.Impostazioni.AddebitaCostoOrarioServizioIntervento)
				{
					// With hourly charging, the billable duration is divided by 3600 and rounded
					// to PrecisioneQuantita. Example: 5400 / 3600 = 1.5, which stays 1.50 at
					// precision 2. Otherwise one unit is billed.
					lParame.Quantita = Math.Round(Convert.ToDecimal((decimal)Entity.CodaIntervento.OreDurataInterventoDaFatturare / 3600), (int)Entity.Impostazioni.PrecisioneQuantita);
				}
				else
				{
					lParame.Quantita = 1;
				}
				lParame.Divisa = Entity.Divisa;
				lParame.DataListino = Entity.DataDocumento;


				// The server builds the priced row from the parameters, and the entity inserts it
				// inside RunWithoutNotification.
				lRigaDirittoChiamataResult = AlbeTorVendite.GetRigaDocumentoVenditaResult(mServerCommand.AlbeTor, lParame);
				RunWithoutNotification(() => Entity.InserisciRigaDurataIntervento(lRigaDirittoChiamataResult, tipoServizio));
			}
		}

		private void InserisciRigaViaggioDirittoChiamata(TipoServizio tipoServizio)
		{
			RigaDocumentoVenditaResult lRigaDirittoChiamataResult;

			// Call fee needs its service configured. Travel needs its service configured and a
			// positive total of either billable km or billable hours; otherwise nothing is added.
			if ((tipoServizio == TipoServizio.DirittoChiamata && !String.IsNullOrWhiteSpace(Entity.Impostazioni.ServizioDirittoChiamata)) ||
				(tipoServizio == TipoServizio.Viaggio && !String.IsNullOrWhiteSpace(Entity.Impostazioni.ServizioViaggio) && (Entity.CodaIntervento.KMAndataDaFatturare + Entity.CodaIntervento.KMRitornoDaFatturare > 0 || Entity.CodaIntervento.OreAndataDaFatturare + Entity.CodaIntervento.OreRitornoDaFatturare > 0)))
			{
				RigaDocumentoVenditeParamEntity lParame = new RigaDocumentoVenditeParamEntity();
				// The item is the configured call-fee service or the configured travel service,
				// depending on the kind requested.
				lParame.Articolo = tipoServizio == TipoServizio.DirittoChiamata ? Entity.Impostazioni.ServizioDirittoChiamata : Entity.Impostazioni.ServizioViaggio;
				lParame.TipoRiga = TipoRigaDocumento.Articolo;
				lParame.IdAnagrafica = Entity.IdAnagrafica;

				lParame.DataRegistrazione = Entity.DataRegistrazione;
				lParame.DataDocumento = Entity.DataDocumento;
				lParame.TipoDocumento = Entity.TipoDocumento;
				lParame.Proprieta = Entity.CodiceProprieta;
				lParame.TipoFamiglia = Entity.TipoFamiglia;
				lParame.TipoAnagrafica = Entity.TipologiaAnagrafica;
				lParame.CambioDocumentoEDI = Entity.CambioDocumentoEDI;

				if (tipoServizio == TipoServizio.Viaggio)
				{
					var lQuantita = 0m;
					switch (Entity.CodaIntervento.TipoSpeseViaggio)
					{
						case TipoSpeseViaggio.Km:
							// Km: the quantity is the km sum. Ore: the hour sum is divided by 3600
							// and rounded; for example 3600 + 1800 = 5400 gives 1.5. Nessuno
							// leaves the quantity at 0.
							lQuantita = (decimal)(Entity.CodaIntervento.KMAndataDaFatturare + Entity.CodaIntervento.KMRitornoDaFatturare);
							break;
						case TipoSpeseViaggio.Ore:
							lQuantita = Math.Round(Convert.ToDecimal((decimal)(Entity.CodaIntervento.OreAndataDaFatturare + Entity.CodaIntervento.OreRitornoDaFatturare) / 3600), (int)Entity.Impostazioni.PrecisioneQuantita);
							break;
						case TipoSpeseViaggio.Nessuno:
							break;
						default:
							break;
					}
					lParame.Quantita = lQuantita;

					// The travel unit cost is converted with the document exchange rate only when
					// the document currency differs from the base currency.
					if (Entity.ValutaDocumento.Divisa != Entity.ValutaBase.Divisa)
					{
						lParame.ValoreUnitario = Entity.CambioDocumentoEDI.Controvalore(Entity.CodaIntervento.CostoUnitarioSpeseViaggio);
					}
					else
					{
						lParame.ValoreUnitario = Entity.CodaIntervento.CostoUnitarioSpeseViaggio;
					}

					// When a travel row already exists, only its quantity is refreshed.
					// QuantitaBase becomes quantity times FattoreConversione, rounded; for example
					// 1.5 × 60 = 90. The row and document totals are then recomputed, and the
					// method returns without a server call.
					if (Entity.GetRigheDocumento<RigaDocumentoIntervento>().Where(a => a.TipoServizio == TipoServizio.Viaggio).Count() > 0)
					{
						var lRigaViaggio = Entity.GetRigheDocumento<RigaDocumentoIntervento>().Where(a => a.TipoServizio == TipoServizio.Viaggio).FirstOrDefault();
						lRigaViaggio.Quantita = lQuantita;
						lRigaViaggio.QuantitaBase = ProdottiBase.ArrotondaQuantita(lRigaViaggio.Quantita * lRigaViaggio.FattoreConversione);

						Entity.CalcolaTotaliRiga(lRigaViaggio, Entity.CambioDocumentoEDI, Entity.Impostazioni.NoScontoSuOmaggio, Entity.TipoDocumento,
							Entity.CastellettoIvaEDI.LeggiAliquotaIva(lRigaViaggio.Iva), Entity.ValoreUnitarioIvato,
							Entity.QuadraImpostaInValuta, Entity.DettaglioAgentiEDI, Entity.Impostazioni.TipoScontoListino, Entity.Impostazioni.ScontoAValoreUnitario);

						CalcolaTotali(false);

						return;
					}
					else
					{
						lRigaDirittoChiamataResult = AlbeTorVendite.GetRigaDocumentoVenditaResult(mServerCommand.AlbeTor, lParame);
						RunWithoutNotification(() => Entity.InserisciRigaViaggioDirittoChiamata(lRigaDirittoChiamataResult, tipoServizio));
					}
				}
				else
				{
					// The call fee is always one unit at list price as of DataDocumento.
					lParame.Quantita = 1;
					lParame.Divisa = Entity.Divisa;
					lParame.DataListino = Entity.DataDocumento;

					lRigaDirittoChiamataResult = AlbeTorVendite.GetRigaDocumentoVenditaResult(mServerCommand.AlbeTor, lParame);
					RunWithoutNotification(() => Entity.InserisciRigaViaggioDirittoChiamata(lRigaDirittoChiamataResult, tipoServizio));
				}
			}
		}

		private void InserisciRigaManutenzioneProdotti(SelezioneProdottiResult result)
		{
			RunWithoutNotification(() =>
			{
				RigaDocumentoIntervento lRiga = null;

				RigaDocumentoIntervento lRigaDocumentoIntervento = RigheDocumento.CurrentItem as RigaDocumentoIntervento;
				// Rows are inserted just below the current intervention row, or after the existing
				// rows when there is none. SetRigaDocumento may move the counter passed by ref, and
				// the next position is taken from it.
				int lNumeroRiga = lRigaDocumentoIntervento != null ? lRigaDocumentoIntervento.NumeroRiga + 1 : Entity.GetRigheDocumento<RigaDocumentoIntervento>().Count() + 1;
				// Used as the parent id for linked rows. It starts as the current row's IdRiga, or
				// 0 when there is no current row, and is replaced by the first new row's id only
				// if the first result entry is valid.
				int lId = lRigaDocumentoIntervento != null ? lRigaDocumentoIntervento.IdRiga : 0;

				for (int lIndexRighe = 0; lIndexRighe <= result.Righe.Count() - 1; lIndexRighe++)
				{
					// Invalid entries create no row, yet still advance the position counter at the
					// bottom of the loop.
					if (result.Righe[lIndexRighe].IsValid)
					{
						lRiga = (RigaDocumentoIntervento)Entity.GetRigheDocumento<RigaDocumentoIntervento>().CreateRow();
						Entity.GetRigheDocumento<RigaDocumentoIntervento>().Add(lRiga, lNumeroRiga);

						var lIdRiga = lNumeroRiga;
						Entity.SetRigaDocumento(lRiga, result.Righe[lIndexRighe], ref lIdRiga);

						// Index 0 is the main product, and every later row is linked to it through
						// RigaCollegata.
						if (lIndexRighe == 0)
						{
							lId = lRiga.IdRiga;
						}
						else
						{
							lRiga.RigaCollegata = lId;
						}
						Entity.CalcolaTotaliRiga(lRiga, Entity.CambioDocumentoEDI, Entity.Impostazioni.NoScontoSuOmaggio, Entity.TipoDocumento, Entity.CastellettoIvaEDI.LeggiAliquotaIva(lRiga.Iva), Entity.ValoreUnitarioIvato,
								Entity.QuadraImpostaInValuta, Entity.DettaglioAgentiEDI, Entity.Impostazioni.TipoScontoListino, Entity.Impostazioni.ScontoAValoreUnitario);

						// After a valid entry the next position is the returned counter plus one,
						// past this line and any line SetRigaDocumento added after it. An invalid
						// entry still uses up one position. Example: with current row 3 the first
						// row goes to 4; if the counter comes back as 4, the next row goes to 5.
						lNumeroRiga = lIdRiga;
					}
					lNumeroRiga += 1;
				}

				// After products are added, the contract is locked until all product and ticket
				// rows are gone again; mImportaArticoli is reset before the totals are computed.
				Contratto.IsReadOnly = true;
				mImportaArticoli = false;
				CalcolaTotali(false);
			});
		}

		private void AbilitaControlliDurataIntervento()
		{
			// The switch has only a default branch, so the duration hours become editable exactly
			// when DurataIntervento is ticked, whatever the travel type.
			switch (Entity.CodaIntervento.TipoSpeseViaggio)
			{
				default:
					OreDurataIntervento.IsReadOnly = !Entity.CodaIntervento.DurataIntervento;
					break;
			}
		}

		private void AbilitaControlliViaggio()
		{
			// Only the field matching the billing basis can be edited. A value outside the three
			// listed leaves both fields as they are.
			switch (Entity.CodaIntervento.TipoSpeseViaggio)
			{
				case TipoSpeseViaggio.Nessuno:
					OreViaggio.IsReadOnly = true;
					KMViaggio.IsReadOnly = true;
					break;
				case TipoSpeseViaggio.Km:
					OreViaggio.IsReadOnly = true;
					KMViaggio.IsReadOnly = false;
					break;
				case TipoSpeseViaggio.Ore:
					OreViaggio.IsReadOnly = false;
					KMViaggio.IsReadOnly = true;
					break;
				default:

					break;
			}
		}

		private void ImpostaInfoContratto(bool daidDocContratto, DataChangedEventArgs e)
		{
			// Nothing happens without a client. The contract is looked up by client and
			// DataDocumento even when the call comes from a manual IdDocContratto change.
			if (Entity.IdAnagrafica != 0)
			{
				var lContratto = AlbeTorCRM.GetContratto(mServerCommand.AlbeTor, Entity.IdAnagrafica, Entity.DataDocumento);

				if (lContratto != null && lContratto.IsValid == true)
				{
					// A cancelled contract only raises a warning showing its number and
					// cancellation date; its data is still applied.
					if (lContratto.Disdettato == true)
					{
						MessageList lMessageList = new MessageList();
						lMessageList.Add(new MessageItem("Il contratto {0} è stato disdetto in data {1}", -1, MessageType.Warning, lContratto.NumeroContratto, lContratto.DataDisdetta.ToString()));
						ClientCommand.ShowUserMessage(new TextItem("Attenzione"), lMessageList);
					}

					if (daidDocContratto == false)
					{
						// Only when the call comes from a client change does the contract become
						// the document's contract. A TipoContratto of 1 switches the document to
						// Ticket, and mTipoDocumentiPrepagati is updated too, so the prepaid-type
						// check does not roll the switch back.
						Entity.IdDocContratto = lContratto.IdDoc;

						if (lContratto.TipoContratto == 1)
						{
							Entity.TipoDocumentoPrepagati = TipoOrdinePrepagati.Ticket;
							mTipoDocumentiPrepagati = Entity.TipoDocumentoPrepagati;
						}
					}

					// The supply condition always follows the contract, which the AssociaTicket
					// rule and the travel rows depend on.
					Entity.CodaIntervento.CondizioneGeneraleFornitura = lContratto.Fornitura;

					if (Entity.Impostazioni.GestioneAnaliticaInterventi)
					{
						// The analytic causal, job and sub-job are copied from the contract. The
						// causal change handler runs only when the causal actually changed, so an
						// unchanged causal does not reapply its defaults.
						var lCodCausaleAnaCom = Entity.CodCausaleCommessa;
						Entity.CodCausaleCommessa = lContratto.CodCausaleAnaCom;
						Entity.Commessa = lContratto.CodCommessa;
						Entity.Sottocommessa = lContratto.CodSottoCommessa;
						if (lCodCausaleAnaCom != Entity.CodCausaleCommessa)
						{
							OnDataChanged_CodCausaleCommessa(e);
						}
					}
				}
			}
		}

		//Imposta il numero di documento solo in inserimento e solo se fatto cambiare il tipo di documento
		private void OnDataChanged_CodClasse()
		{
			// New documents only; once saved, the number is kept even if the class changes.
			if (Entity.EntityState == CardEntityState.Added)
			{
				Entity.NumeroDocumento = GetNumeroDocumento();
			}
		}

		private void ImpostaVisibilitaCampiIntervento()
		{
			// These two accounting options are hidden on interventions.
			OpzioniContabili.HiddenValues.Add("SegueFattura");
			OpzioniContabili.HiddenValues.Add("Accompagnatoria");

			// PA fields can be edited only when the settings mark the company as a public body;
			// the PA state is always read-only.
			ControlliPA.IsReadOnly = !((ImpostazioniVendite)Entity.Impostazioni).IsEntePubblico;
			StatoDocumentoPA.IsReadOnly = true;

			//Ripristino la visibbilità delle righe di tipo operative
			RigheDocumento_TipoRiga.HiddenValues.Remove((int)TipoRigaDocumento.Operativa);

			// The Analitica container is shown when analytic tracking is enabled. With tracking
			// off, it is hidden on new documents, and on saved documents it is shown only if they
			// already carry a CodCausaleCommessa.
			if (Entity.Impostazioni.GestioneAnaliticaInterventi)
			{
				DynamicContainers.HiddenContainers.Remove("Analitica");
			}
			else if (Entity.EntityState == CardEntityState.Added)
			{
				DynamicContainers.HiddenContainers.Add("Analitica");
			}
			else if (!String.IsNullOrWhiteSpace(Entity.CodCausaleCommessa))
			{
				DynamicContainers.HiddenContainers.Remove("Analitica");
			}
			else
			{
				DynamicContainers.HiddenContainers.Add("Analitica");
			}
		}

		private bool ControlloRigheDocumentoPrepagati(DataChangedEventArgs e)
		{
			var lRit = true;

			// The change is rejected only when the type differs from the last accepted one and at
			// least one RigaDocumentoOperativo row exists. Example: a document with two rows
			// changed from Ordinario to Ticket shows the warning and goes back to Ordinario.
			if (Entity.TipoDocumentoPrepagati != mTipoDocumentiPrepagati
				&& Entity.GetRigheDocumento<RigaDocumentoOperativo>().Count() > 0)
			{
				MessageList lMessageList = new MessageList();
				lMessageList.Add(new MessageItem("Non è possibile modificare il Tipo Documento Prepagati in quanto sono già state inserite delle righe documento"));
				ClientCommand.ShowUserMessage(new TextItem("Attenzione", 1), lMessageList);

				// The previous value is written back, and returning false stops the caller from
				// refreshing columns and row type.
				Entity.TipoDocumentoPrepagati = mTipoDocumentiPrepagati;

				lRit = false;
			}
			return lRit;
		}
	}
}
