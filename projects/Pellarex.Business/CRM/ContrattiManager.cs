/*
 * Drives the contract card: it wires lookup views, browser filters and modal openers onto the
 * card's control descriptors, then reacts to header and row edits by fetching master data through
 * mServerCommand.AlbeTor and recalculating row totals on the entity. OnInit must run first,
 * because it creates mServerCommand, which every later lookup uses. Two snapshot fields hold the
 * last accepted property code and prepaid type; OnDataLoaded and the "Modify" action refresh them,
 * and the change handlers compare against them to revert edits that rows already present forbid.
 * Action gating, row-edit vetoes and header read-only rules all read the entity's state,
 * TipoContratto and TestaNonModificabile.
 */
using System;
using System.Collections.Generic;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Common;
using System.Linq;
using Pellarex.Analitica;
using Pellarex.Magazzino;
using Pellarex.Vendite;
using Pellarex.Enum;
using AlbeTorCommon = Pellarex.Common.AlbeTorCommon;

namespace Pellarex.CRM
{
	public class ContrattiManager : UIManagerBase
	{
		/// <summary>
		/// Created in OnInit; its AlbeTor is passed to every server lookup, so any handler that
		/// runs before OnInit has no command to use.
		/// </summary>
		protected CardCommand mServerCommand;
		/// <summary>
		/// Last accepted CodiceProprieta; ControlloRigheDocumentoProprieta writes it back into the
		/// entity when a change has to be refused.
		/// </summary>
		private string mOldProprieta;
		/// <summary>
		/// Last accepted TipoContratto; ControlloRigheDocumentoPrepagati uses it both to detect a
		/// real change and as the value to restore.
		/// </summary>
		private TipoOrdinePrepagati mTipoDocumentiPrepagati;
		public ContrattiManager()
		{
		}

		/// <summary>
		/// Cast with "as", so it yields null when the loaded entity is of another type; nearly
		/// every handler below dereferences it without a check.
		/// </summary>
		public ContrattiEntity Entity => mEntity as ContrattiEntity;

		/// <summary>
		/// OnInit dereferences these descriptors without null checks, so they must already be
		/// assigned when OnInit runs.
		/// </summary>
		public CodeControlDescriptor Anagrafica { get; protected set; }
		//TESTATA DOCUMENTO
		public CodeControlDescriptor IdAgente { get; protected set; }
		public CodeControlDescriptor TipologiaContratto { get; protected set; }
		public CodeControlDescriptor CodProprieta { get; protected set; }
		public CodeControlDescriptor CodClasse { get; protected set; }
		public ControlDescriptor DataDisdetta { get; protected set; }
		public ControlDescriptor NumeroContratto { get; protected set; }

		//PREPAGATI
		public ComboControlDescriptor TipoDocumentoPrepagati { get; protected set; }

		//GRIGLIA CANONI
		public GridControlDescriptor RigheCanoni { get; protected set; }
		public CodeControlDescriptor RigheCanoni_Canone { get; protected set; }
		public GraphicComboControlDescriptor RigheCanoni_TipoRiga { get; protected set; }
		public CodeControlDescriptor RigheCanoni_Articolo { get; protected set; }
		public ModalControlDescriptor RigheCanoni_ValoreUnitario { get; protected set; }
		public ModalControlDescriptor RigheCanoni_Sconti { get; protected set; }
		public CodeControlDescriptor RigheCanoni_ContoContabile { get; protected set; }

		//GRIGLIA PRODOTTI
		public GridControlDescriptor RigheProdotti { get; protected set; }
		public CodeControlDescriptor RigheProdotti_Prodotto { get; protected set; }
		public CodeControlDescriptor RigheProdotti_TipologiaProdotto { get; protected set; }
		public CodeControlDescriptor RigheProdotti_FamigliaProdotto { get; protected set; }
		public CodeControlDescriptor RigheProdotti_ClasseProdotto { get; protected set; }
		public ModalControlDescriptor RigheProdotti_CanoneCollegato { get; protected set; }

		//GRIGLIA CLIENTI
		public GridControlDescriptor RigheClienti { get; protected set; }
		public CodeControlDescriptor RigheClienti_Anagrafica { get; protected set; }

		//GRIGLIA PREPAGATI
		public GridControlDescriptor RighePrepagati { get; protected set; }
		public CodeControlDescriptor RighePrepagati_Articolo { get; protected set; }
		/// <summary>
		/// Made read-only in OnInit; its value is recomputed through Entity.ImpostaDateScadenza
		/// whenever the start date, the cancellation or the contract type changes.
		/// </summary>
		public DateControlDescriptor DataScadenza { get; protected set; }
		public DateControlDescriptor DataDecorrenza { get; protected set; }
		public ControlDescriptor FatturazioneFineMese { get; protected set; }

		//CENTRI DI COSTO E COMMESSE
		public CodeControlDescriptor CausaleCommessa { get; protected set; }
		public CodeControlDescriptor Commessa { get; protected set; }
		public CodeControlDescriptor Sottocommessa { get; protected set; }
		public CodeControlDescriptor RigheCanoni_Iva { get; protected set; }
		public CodeControlDescriptor CentroDiCosto { get; protected set; }
		public CodeControlDescriptor SottocentroDiCosto { get; protected set; }
		public ControlDescriptor DettagliCdc { get; protected set; }

		/// <summary>
		/// Configures each control once: lookup view names, browser-start helpers, filter
		/// callbacks, grid edit and delete vetoes, and modal openers with their default item names.
		/// </summary>
		public override void OnInit()
		{
			// Created before anything else, because every data-change, action and modal handler
			// reaches the server through this command.
			mServerCommand = CreateCommand<CardCommand>();

			TipologiaContratto.ViewName = "TipologieContratti";

			CodProprieta.ViewName = "ProprietaContratti";

			Anagrafica.ViewName = "AnagraficaClienti";
			Anagrafica.BrowserStart = UIUtility.BrowserStartAnagrafiche;
			Anagrafica.BrowserFilter = Anagrafica_BrowserFilter;

			CodClasse.ViewName = "CodClasseContratti";
			CodClasse.BrowserFilter = CodClasse_BrowserFilter;

			// Removes the two hours-based prepaid types from the combo, so only the remaining
			// TipoOrdinePrepagati values can be picked for a contract.
			TipoDocumentoPrepagati.HiddenValues.Add((int)TipoOrdinePrepagati.ProgressiviOreUomini);
			TipoDocumentoPrepagati.HiddenValues.Add((int)TipoOrdinePrepagati.ProgressiviOre);

			IdAgente.ViewName = "AnagraficaAgenti";
			IdAgente.BrowserStart = UIUtility.BrowserStartAnagrafiche;
			IdAgente.BrowserFilter = IdAgente_BrowserFilter;

			DataScadenza.IsReadOnly = true;

			RigheCanoni_Canone.ViewName = "Canoni";
			RigheCanoni_Articolo.ViewName = "AnagraficaServizi";
			RigheCanoni_Articolo.BrowserFilter = RigheCanoni_Articolo_BrowserFilter;
			RigheCanoni.BeforeDataEdit = RigheCanoni_BeforeDataEdit;
			RigheCanoni.BeforeDelete = RigheCanoni_BeforeDelete;

			RigheCanoni_ContoContabile.ViewName = "PianoDeiContiSoloSottoconti";
			// The account mask is resolved once from the user context at init and is not refreshed
			// per record.
			RigheCanoni_ContoContabile.Mask = (string)UserContext.Current.ResolveFormula("$MaskConto");
			RigheCanoni_ContoContabile.BrowserStart = UIUtility.BrowserStartPDC;
			RigheCanoni_ContoContabile.BrowserFilter = RigheCanoni_ContoContabile_BrowserFilter;
			// Validation is off for both price and discount modals; the ItemName set here is only
			// a default, because the BeforeOpen handlers replace it for each row.
			RigheCanoni_ValoreUnitario.BeforeOpen = RigheCanoni_ValoreUnitario_BeforeOpen;
			RigheCanoni_ValoreUnitario.ModalValidation = false;
			RigheCanoni_ValoreUnitario.ItemName = "PrezziArticolo";
			RigheCanoni_Sconti.BeforeOpen = RigheCanoni_Sconti_BeforeOpen;
			RigheCanoni_Sconti.ModalValidation = false;
			RigheCanoni_Sconti.ItemName = "ScontiArticolo";
			RigheCanoni_Iva.ViewName = "AliquoteIvaNonIndetraibili";
			RigheCanoni_Iva.BrowserFilter = RigheCanoni_Iva_BrowserFilter;

			RigheProdotti_Prodotto.ViewName = "Prodotti";
			RigheProdotti_Prodotto.BrowserFilter = RigheProdotti_Prodotto_BrowserFilter;
			RigheProdotti.BeforeDataEdit = RigheProdotti_BeforeDataEdit;
			RigheProdotti_TipologiaProdotto.ViewName = "TipologieProdotti";
			RigheProdotti_FamigliaProdotto.ViewName = "Famiglie";
			RigheProdotti_FamigliaProdotto.BrowserFilter = RigheProdotti_FamigliaProdotto_BrowserFilter;
			RigheProdotti_ClasseProdotto.ViewName = "ClasseArticoli";
			RigheProdotti_ClasseProdotto.BrowserFilter = RigheProdotti_ClasseProdotto_BrowserFilter;
			RigheProdotti_CanoneCollegato.BeforeOpen = RigheProdotti_CanoneCollegato_BeforeOpen;
			RigheProdotti_CanoneCollegato.ItemName = "ContrattiSelezioneCanoni";

			RigheClienti_Anagrafica.ViewName = "AnagraficaClienti";
			RigheClienti_Anagrafica.BrowserStart = UIUtility.BrowserStartAnagrafiche;
			RigheClienti_Anagrafica.BrowserFilter = RigheClienti_Anagrafica_BrowserFilter;

			RighePrepagati_Articolo.ViewName = "AnagraficaServizi";
			RighePrepagati_Articolo.BrowserFilter = RighePrepagati_Articolo_BrowserFilter;

			// Commesse and cost-centre views are bound only when the Analitica module is licensed;
			// otherwise these controls keep no view name.
			OnInit_Commesse();
			OnInit_CentriDiCosto();
		}


		/// <summary>
		/// Runs after a record is loaded: base first, then currency formats, discount columns and
		/// the snapshots, so later change checks compare against the loaded values and not against
		/// values left over from the previous record.
		/// </summary>
		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();

			ImpostaCambio();
			ImpostaVisibilitaColonneDocumento();
			//Imposta la Disdetta attiva
			DataDisdetta.IsReadOnly = !Entity.Disdettato;
			mOldProprieta = Entity.CodiceProprieta;
			mTipoDocumentiPrepagati = Entity.TipoContratto;
			ImpostaAbilitazioneGrid();
			ImpostaAbilitazioneAnalitica();
			ImpostaAbilitazioneCampiTestaContratto();
		}

		/// <summary>
		/// After Insert, Duplicate or SelectTemplate the number and class stay editable so
		/// numbering can be chosen; after Modify both are locked together with the property code.
		/// </summary>
		protected override void OnAfterAction(string action)
		{
			base.OnAfterAction(action);
			switch (action)
			{
				case "Insert":
				case "Duplicate":
				case "SelectTemplate":
					NumeroContratto.IsReadOnly = false;
					CodClasse.IsReadOnly = false;
					break;
				case "Modify":
					CodProprieta.IsReadOnly = true;
					// Reapplies the currency formats, because the record entering edit mode may
					// carry a currency other than the one used by the last format refresh.
					if (!string.IsNullOrWhiteSpace(Entity.Divisa))
						ImpostaCambio();
					mOldProprieta = Entity.CodiceProprieta;
					mTipoDocumentiPrepagati = Entity.TipoContratto;
					// An empty number is filled from the proposed one before the field is locked,
					// so a contract never enters edit mode with no number.
					if (string.IsNullOrWhiteSpace(Entity.NumeroDocumento))
						Entity.NumeroDocumento = Entity.NumeroDocumentoProposto;
					NumeroContratto.IsReadOnly = true;
					CodClasse.IsReadOnly = true;
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Runs each toolbar action after the base handler; gating happens earlier in OnAllowAction
		/// and OnBeforeAction.
		/// </summary>
		protected override void OnAction(string action)
		{
			base.OnAction(action);
			switch (action)
			{
				case "GenerazioneOrdiniFatturazione":
					{
						// Copies the header keys the billing-order wizard needs so it opens
						// already scoped to this contract.
						var lpar = new ParametriAperturaGenerazioneOrdiniFatturazione();
						lpar.IdAnagrafica = Entity.IdAnagrafica;
						lpar.NumeroContratto = Entity.NumeroDocumento;
						lpar.DataRegistrazione = Entity.DataRegistrazione;
						lpar.ProprietaContratto = Entity.CodiceProprieta;
						lpar.ProprietaEDI = Entity.ProprietaVenditaEDI;
						lpar.TipologiaContratto = Entity.TipologiaContratto;
						lpar.ClasseContratto = Entity.ClasseContratto;

						ClientCommand.ShowWizard("GenerazioneOrdiniFatturazione", null, lpar);
						break;
					}
				case "CreaFatturaPrepagatoDaContratto":
					{
						var i = new CreaFatturaPrepagatoDaContrattoParamEntity();
						i.IdContratto = Entity.IdDoc;
						// The modal returns a ResultEntity; a message appears only when it is
						// non-null and carries info messages, so a cancelled or silent run shows
						// nothing.
						var e = ClientCommand.ShowModal<ResultEntity>("CreaFatturaPrepagatoDaContratto", null, null, i);
						if (e != null && e.MessageList.HasInfos)
						{
							//Mostro il messaggio
							ClientCommand.ShowUserMessage(new TextItem("Operazione Terminata"), e.MessageList);
						}
						break;
					}
				case "ImportatoreProdotti":
					var ip = new ImportatoreProdottiParamEntity();
					ip.IdAnagrafica = Entity.IdAnagrafica;
					// The entity itself is handed to the modal along with the client id, so
					// imported products can land on this contract.
					ClientCommand.ShowModal("ImportatoreProdotti", null, Entity, ip);
					break;

				case "ImportatoreProdottiDaOpi":
					var ipOpi = new ImportatoreProdottiParamEntity();
					ipOpi.IdAnagrafica = Entity.IdAnagrafica;
					//Imposto per richiamare il programma da Opi
					ipOpi.ImportatoreDaOpi = true;
					ClientCommand.ShowModal("ImportatoreProdottiDaOpi", null, Entity, ipOpi);
					break;
				// Prorates the selected canone row when its validity ends before a full period has
				// elapsed.
				case "CMRicalcolaImportoCanone":
					{
						var r = RigheCanoni.CurrentItem as RigaContrattiCanoni;
						if (r != null)
						{
							//Imposto il valore della riga selezionata del contratto in base alle giornate in cui è attivo con la seguente formula
							//in base al nuemro di giorni in cui è attivo il contratto : numero giorni totali del ce X = valore canone : valore del canone
							var dataInizio = DBHelper.IsNullDate(r.DataInizioValidita) ? Entity.DataDecorrenza : r.DataInizioValidita;
							var dataFine = r.DataFineValidita;
							var dataInzioConMesi = dataInizio.AddMonths(r.Periodicita);
							// Recomputed only when the end date falls before the last day of the
							// first period. Example: Periodicita 3 and a start whose next three
							// months hold 91 days; an end 45 days after the start is inside that
							// period, so the row is rescaled.
							if (dataInzioConMesi.AddDays(-1) > dataFine)
							{
								// Adding one day makes the end date inclusive; in the example the
								// active span is 46 days and the full period is 91 days.
								var numeroGiorniContratto = dataFine.AddDays(1) - dataInizio;
								var numeroGiorniTotaliContratto = dataInizio.AddMonths(r.Periodicita) - dataInizio;
								// Flagging the row manual matters later: the end date can no
								// longer be cleared, and the Manuale flag cannot be edited without
								// an end date.
								r.RigaManuale = true;
								//Imposto il nuovo valore unitario
								r.ValoreUnitario = Entity.ValutaDocumento.Arrotonda(r.ValoreUnitario * (decimal)numeroGiorniContratto.TotalDays / (decimal)numeroGiorniTotaliContratto.TotalDays);
								//Ricalcolo
								var aliquotaIva = AlbeTorCommon.GetAliquotaIva(mServerCommand.AlbeTor, r.Iva);
								Entity.CalcolaTotaliRiga(r, Entity.CambioDocumentoEDI, Entity.NoScontoSuOmaggio, Entity.ValoreUnitarioIvato, Entity.TipoScontoListino, Entity.ScontoAValoreUnitario, aliquotaIva);
							}
						}
					}
					break;
				// Adds one client row for each destination client returned for the contract's
				// client; an invalid result adds nothing.
				case "CMImportaClientiDestino":
					var cd = AlbeTorCommon.GetClientiDestinoResult(mServerCommand.AlbeTor, Entity.IdAnagrafica);
					if (cd.IsValid)
					{
						foreach (var c in cd.Clienti)
						{
							var rr = Entity.RigheContrattiClienti.CreateRow();
							rr.IdAnagrafica = c.IdAnagrafica;
							rr.RagioneSociale = c.RagioneSociale;
							Entity.RigheContrattiClienti.Add(rr);
						}
					}

					break;
				default:
					break;
			}
		}

		/// <summary>
		/// For the two importer actions, keeps whatever the base returns, creating a list when it
		/// returns null, and adds an error on the IdAnagrafica field when no client is set.
		/// </summary>
		protected override MessageList OnBeforeAction(string action)
		{
			switch (action)
			{
				case "ImportatoreProdotti":
				case "ImportatoreProdottiDaOpi":
					var ml = base.OnBeforeAction(action);
					if (ml == null)
						ml = new MessageList();
					//Verifica del cliente
					if (Entity.IdAnagrafica == 0)
						ml.Add(new MessageItem("Impostare il cliente", -1, "IdAnagrafica", MessageType.Error));
					return ml;

				default:
					return base.OnBeforeAction(action);
			}

		}


		/// <summary>
		/// Enables actions from the entity state and contract type; any action not listed here
		/// defers to the base.
		/// </summary>
		protected override bool OnAllowAction(string action)
		{
			switch (action)
			{
				case "ImportatoreProdotti":
				case "ImportatoreProdottiDaOpi":
					// Importers work only while the card is being edited, and only for contracts
					// without a prepaid type.
					if (Entity.EntityState == CardEntityState.Added || Entity.EntityState == CardEntityState.Modified)
						if (Entity.TipoContratto == TipoOrdinePrepagati.Nessuno)
							return true;
					return false;
				case "GenerazioneOrdiniFatturazione":
					// Billing-order generation needs a saved record that is not in edit, and no
					// prepaid type.
					if (Entity.EntityState != CardEntityState.Added && Entity.EntityState != CardEntityState.Modified)
						if (Entity.TipoContratto == TipoOrdinePrepagati.Nessuno)
							return true;
					return false;
				case "CreaFatturaPrepagatoDaContratto":
					// Prepaid invoicing needs a saved record that is not in edit, and the
					// ProgressiviValore type.
					if (Entity.EntityState != CardEntityState.Added && Entity.EntityState != CardEntityState.Modified)
						if (Entity.TipoContratto == TipoOrdinePrepagati.ProgressiviValore)
							return true;
					return false;
				case "CMRicalcolaImportoCanone":
					{
						// Recalculation requires a selected canone row that has an end date, while
						// the card is in edit; this is the same end date CMRicalcolaImportoCanone
						// prorates against.
						var r = RigheCanoni.CurrentItem as RigaContrattiCanoni;
						if (r != null)
						{
							if (Entity.EntityState == CardEntityState.Added || Entity.EntityState == CardEntityState.Modified)
								if (!DBHelper.IsNullDate(r.DataFineValidita))
									return true;
						}
					}
					return false;
				case "CMImportaClientiDestino":
					// Importing destination clients requires destination handling enabled, a
					// client that is not itself a destination, and a client set.
					if (Entity.EntityState == CardEntityState.Added || Entity.EntityState == CardEntityState.Modified)
						if (Entity.AbilitaGestioneDestini && !Entity.IsAnagraficaDestino && Entity.IdAnagrafica != 0)
							return true;
					return false;
				default:
					return base.OnAllowAction(action);
			}
		}

		/// <summary>
		/// Header field changes: each case reloads dependent data from the server and keeps related
		/// fields, numbering and editability consistent.
		/// </summary>
		protected override void OnDataChanged(DataChangedEventArgs e)
		{
			base.OnDataChanged(e);
			switch (e.Property)
			{
				case nameof(ContrattiEntity.CodiceProprieta):
					// When canone rows already exist, the check reverts the code and returns
					// false, so defaults, properties and numbering stay untouched.
					if (ControlloRigheDocumentoProprieta(e))
					{
						if (string.IsNullOrWhiteSpace(Entity.CodiceProprieta))
						{
							// A blank property code is replaced with "PCONTR" before the
							// properties are loaded, so the lookup below never runs with an empty
							// code.
							Entity.CodiceProprieta = "PCONTR";
						}

						var p = AlbeTorCommon.GetProprietaDocumentoVendita(mServerCommand.AlbeTor, Entity.CodiceProprieta);

						Entity.SetProprieta(p, true);

						// The number is regenerated after the new properties are applied, then the
						// snapshot moves to the accepted code.
						GetNumeroDocumento();
						mOldProprieta = Entity.CodiceProprieta;
					}
					break;
				case nameof(ContrattiEntity.IdAnagrafica):
					// Only a positive client id triggers the lookup; clearing the client leaves
					// the copied client data as it was.
					if (Entity.IdAnagrafica > 0)
					{
						var a = AlbeTorCommon.GetAnagraficaCliente(mServerCommand.AlbeTor, Entity.IdAnagrafica);
						if (a.IsValid)
						{
							Entity.SetCliente(a);
							// The exchange rate is refreshed only when the client has a currency
							// and the entity's currency differs from the document currency after
							// SetCliente.
							if (!string.IsNullOrWhiteSpace(a.Divisa) && Entity.Divisa != Entity.ValutaDocumento.Divisa)
							{
								Cambio c;
								// The base currency uses the parameterless rate; any other
								// currency uses the rate at the registration date.
								if (Entity.Divisa == Entity.ValutaBase.Divisa)
								{
									c = AlbeTorCommon.GetCambio(mServerCommand.AlbeTor);
								}
								else
								{
									//prendo il cambio attuale che me lo riporti nella divisa del documento
									c = AlbeTorCommon.GetCambio(mServerCommand.AlbeTor, Entity.Divisa, Entity.DataRegistrazione);
								}
								Entity.SetCambio(c);
								ImpostaCambio();
							}
						}
					}
					break;
				case nameof(ContrattiEntity.DataRegistrazione):
					// An empty registration date is replaced with the application date.
					if (DBHelper.IsNullDate(Entity.DataRegistrazione))
						Entity.DataRegistrazione = UserContext.Current.DataApplicazione;
					if (Entity.EntityState == CardEntityState.Added)
						if (string.IsNullOrWhiteSpace(Entity.NumeroDocumento) || ((DateTime)e.OldValue).Year != Entity.DataRegistrazione.Year)
							GetNumeroDocumento();
					break;
				case nameof(ContrattiEntity.DataDecorrenza):
					Entity.ImpostaDateScadenza(true);
					break;
				case nameof(ContrattiEntity.ClasseContratto):
					if (Entity.EntityState == CardEntityState.Added)
						Entity.NumeroDocumento = GetNumeroDocumento();
					break;
				case nameof(ContrattiEntity.CodCausaleCommessa):
					OnDataChanged_CodCausaleCommessa(e);
					break;
				case nameof(ContrattiEntity.Commessa):
					// The subproject is editable only when a project is set and the header is
					// unlocked; picking a project fills its default subproject or clears it.
					Sottocommessa.IsReadOnly = string.IsNullOrWhiteSpace(Entity.Commessa) || Entity.TestaNonModificabile;
					if (!string.IsNullOrWhiteSpace(Entity.Commessa))
					{
						var comm = AlbeTorAnalitica.GetCommessa(mServerCommand.AlbeTor, Entity.Commessa);
						if (!string.IsNullOrWhiteSpace(comm.SottoCommessaDefault))
						{
							Entity.Sottocommessa = comm.SottoCommessaDefault;

						}
						else
							Entity.Sottocommessa = string.Empty;
					}
					else
						Entity.Sottocommessa = string.Empty;
					break;
				case nameof(ContrattiEntity.CentroDiCosto):
					// Same pattern for cost centres: the sub-centre takes the centre's default or
					// is cleared, and is read-only without a centre.
					SottocentroDiCosto.IsReadOnly = string.IsNullOrWhiteSpace(Entity.CentroDiCosto) || Entity.TestaNonModificabile;
					if (!string.IsNullOrWhiteSpace(Entity.CentroDiCosto))
					{
						var comm = AlbeTorAnalitica.GetCentroDiCosto(mServerCommand.AlbeTor, Entity.CentroDiCosto);
						if (!string.IsNullOrWhiteSpace(comm.SottoCentroDefault))
						{
							Entity.SottocentroDiCosto = comm.SottoCentroDefault;
						}
						else
						{
							Entity.SottocentroDiCosto = string.Empty;
						}
					}
					else
						Entity.SottocentroDiCosto = string.Empty;
					break;
				case nameof(ContrattiEntity.DettagliCdc):
					OnDataChanged_DettagliCdc();
					break;
				case nameof(ContrattiEntity.Disdettato):
					// Flagging cancellation unlocks the date and sets it to the application date;
					// unflagging sets it to the null date. Either way the expiry dates are
					// recomputed.
					DataDisdetta.IsReadOnly = !Entity.Disdettato;
					if (Entity.Disdettato)
						Entity.DataDisdetta = UserContext.Current.DataApplicazione.Date;
					else
						Entity.DataDisdetta = DBHelper.NullDateValue;
					Entity.ImpostaDateScadenza(true);
					break;
				case nameof(ContrattiEntity.Divisa):
					// A blank currency falls back to the base currency, then the rate and the
					// display formats are refreshed.
					if (string.IsNullOrWhiteSpace(Entity.Divisa))
						Entity.Divisa = Entity.ValutaBase.Divisa;
					Cambio cb;
					if (Entity.Divisa == Entity.ValutaBase.Divisa)
					{
						cb = AlbeTorCommon.GetCambio(mServerCommand.AlbeTor);
					}
					else
					{
						//prendo il cambio attuale che me lo riporti nella divisa del documento
						cb = AlbeTorCommon.GetCambio(mServerCommand.AlbeTor, Entity.Divisa, Entity.DataRegistrazione);
					}
					Entity.SetCambio(cb);
					ImpostaCambio();
					break;
				case nameof(ContrattiEntity.TipoContratto):
					// The grids are switched only when the check accepts the new type; a refused
					// change has already been reverted inside the check.
					if (ControlloRigheDocumentoPrepagati(e))
					{
						mTipoDocumentiPrepagati = Entity.TipoContratto;
						ImpostaAbilitazioneGrid();
					}
					break;
				case nameof(ContrattiEntity.TipologiaContratto):
					var r = AlbeTorCRM.GetTipologiaContratto(mServerCommand.AlbeTor, Entity.TipologiaContratto);
					// An invalid contract type leaves the entity and its expiry dates unchanged.
					if (r.IsValid)
					{
						Entity.SetTipologiaContratto(r);
						Entity.ImpostaDateScadenza(true);
					}
					break;
			}
		}

		/// <summary>
		/// Row edits in the child grids; the grid's current item is taken to be the row that
		/// changed.
		/// </summary>
		protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
		{
			base.OnDataSlaveChanged(e);
			switch (e.DataSlave)
			{
				case nameof(ContrattiEntity.RigheContrattiCanoni):
					//Prelevo il valore della riga selezionata
					var rigaCanoni = RigheCanoni.CurrentItem as RigaContrattiCanoni;
					RigaContrattiCanoneArticoloResult r = null;
					AliquotaIva aliquotaIva = null;


					// Once one canone row exists the property code is locked, matching the refusal
					// in ControlloRigheDocumentoProprieta.
					if (!CodProprieta.IsReadOnly)
					{
						if (Entity.RigheContrattiCanoni.Count > 0)
							CodProprieta.IsReadOnly = true;
					}
					switch (e.Property)
					{
						case nameof(RigaContrattiCanoni.Articolo):
							// Value and quantity are zeroed before the article lookup so that no
							// price from the previous article survives; the false flag tells the
							// lookup the trigger is the article, not the canone.
							rigaCanoni.ValoreUnitario = 0;
							rigaCanoni.Quantita = 0;
							r = AlbeTorCRM.GetRigaContrattiCanoneArticoloResult(mServerCommand.AlbeTor, Entity.GeneraRigaContrattiCanoneArticoloParamEntity(rigaCanoni, false));
							Entity.SetRigaRigaContrattiCanoneArticolo(rigaCanoni, r, false);
							if (r != null && r.IsValid)
							{
								aliquotaIva = AlbeTorCommon.GetAliquotaIva(mServerCommand.AlbeTor, rigaCanoni.Iva);
								Entity.CalcolaTotaliRiga(rigaCanoni, Entity.CambioDocumentoEDI, Entity.NoScontoSuOmaggio,
									Entity.ValoreUnitarioIvato, Entity.TipoScontoListino, Entity.ScontoAValoreUnitario, aliquotaIva);
							}
							else
								Entity.AzzeraRiga(rigaCanoni);
							break;
						case nameof(RigaContrattiCanoni.Canone):
							// Picking a canone uses the same lookup with the flag set to true.
							r = AlbeTorCRM.GetRigaContrattiCanoneArticoloResult(mServerCommand.AlbeTor, Entity.GeneraRigaContrattiCanoneArticoloParamEntity(rigaCanoni, true));
							Entity.SetRigaRigaContrattiCanoneArticolo(rigaCanoni, r, true);
							if (r != null && r.IsValid)
							{
								aliquotaIva = AlbeTorCommon.GetAliquotaIva(mServerCommand.AlbeTor, rigaCanoni.Iva);
								Entity.CalcolaTotaliRiga(rigaCanoni, Entity.CambioDocumentoEDI, Entity.NoScontoSuOmaggio,
									Entity.ValoreUnitarioIvato, Entity.TipoScontoListino, Entity.ScontoAValoreUnitario, aliquotaIva);
							}
							else
								Entity.AzzeraRiga(rigaCanoni);
							break;
						case nameof(RigaContrattiCanoni.Sconto1):
							// Each discount must be within 0–100; on success ControlloValoreSconto
							// has already recalculated totals, otherwise the previous value is put
							// back from OldValue.
							if (!ControlloValoreSconto(rigaCanoni, rigaCanoni.Sconto1))
								rigaCanoni.Sconto1 = (decimal)e.OldValue;
							break;
						case nameof(RigaContrattiCanoni.Sconto2):
							if (!ControlloValoreSconto(rigaCanoni, rigaCanoni.Sconto2))
								rigaCanoni.Sconto2 = (decimal)e.OldValue;
							break;
						case nameof(RigaContrattiCanoni.Sconto3):
							if (!ControlloValoreSconto(rigaCanoni, rigaCanoni.Sconto3))
								rigaCanoni.Sconto3 = (decimal)e.OldValue;
							break;
						case nameof(RigaContrattiCanoni.Sconto4):
							if (!ControlloValoreSconto(rigaCanoni, rigaCanoni.Sconto4))
								rigaCanoni.Sconto4 = (decimal)e.OldValue;
							break;
						// VAT code, discount amount and unit value all feed the totals, so any of
						// them triggers a full row recalculation.
						case nameof(RigaContrattiCanoni.Iva):
						case nameof(RigaContrattiCanoni.ScontoAValore):
						case nameof(RigaContrattiCanoni.ValoreUnitario):
							aliquotaIva = AlbeTorCommon.GetAliquotaIva(mServerCommand.AlbeTor, rigaCanoni.Iva);
							Entity.CalcolaTotaliRiga(rigaCanoni, Entity.CambioDocumentoEDI, Entity.NoScontoSuOmaggio,
								Entity.ValoreUnitarioIvato, Entity.TipoScontoListino, Entity.ScontoAValoreUnitario, aliquotaIva);
							break;
						case nameof(RigaContrattiCanoni.DataFineValidita):
							// A manual row must keep its end date, since its prorated value
							// depends on it; clearing it shows a message and restores the old
							// date.
							if (DBHelper.IsNullDate(rigaCanoni.DataFineValidita) && rigaCanoni.RigaManuale)
							{
								ClientCommand.ShowUserMessage(new TextItem("Non è possibile cancellare la data fine validità in quanto la riga è manuale."));
								rigaCanoni.DataFineValidita = Convert.ToDateTime(e.OldValue);
							}
							break;
						default:
							break;
					}
					break;
				case nameof(ContrattiEntity.RigheContrattiProdotti):
					var rigaProdotti = RigheProdotti.CurrentItem as RigaContrattiProdotti;
					switch (e.Property)
					{
						case nameof(RigaContrattiProdotti.IdProdotto):
							// The description comes from the product control's last browser
							// selection, so it matches what was picked in the browser, not a fresh
							// lookup.
							if (rigaProdotti.IdProdotto != 0)
								rigaProdotti.Descrizione = RigheProdotti_Prodotto.LastBrowserResult.Description;
							else
								rigaProdotti.Descrizione = string.Empty;
							break;
						case nameof(RigaContrattiProdotti.TipologiaProdotto):
							// Clearing the product type also clears family and class, because both
							// depend on it.
							if (!string.IsNullOrWhiteSpace(rigaProdotti.TipologiaProdotto))
								rigaProdotti.DescrizioneTipologiaProdotto = RigheProdotti_TipologiaProdotto.LastBrowserResult.Description;
							else
							{
								rigaProdotti.DescrizioneTipologiaProdotto = string.Empty;
								rigaProdotti.Famiglia = string.Empty;
								rigaProdotti.DescrizioneFamiglia = string.Empty;
								rigaProdotti.Classe = string.Empty;
								rigaProdotti.DescrizioneClasse = string.Empty;
							}
							break;
						case nameof(RigaContrattiProdotti.Famiglia):
							// A chosen family sets its own product type and description; clearing
							// the family clears the whole type/family/class chain.
							if (!string.IsNullOrWhiteSpace(rigaProdotti.Famiglia))
							{
								var fm = Pellarex.Common.AlbeTorCommon.GetFamiglieProdotto(mServerCommand.AlbeTor, rigaProdotti.Famiglia);
								if (fm.IsValid)
								{
									rigaProdotti.DescrizioneFamiglia = fm.Descrizione;
									rigaProdotti.TipologiaProdotto = fm.TipologiaProdotto;
									if (!string.IsNullOrWhiteSpace(rigaProdotti.TipologiaProdotto))
									{
										var tp = Pellarex.Common.AlbeTorCommon.GetTipologieProdotto(mServerCommand.AlbeTor, rigaProdotti.TipologiaProdotto);
										if (tp.IsValid)
											rigaProdotti.DescrizioneTipologiaProdotto = tp.Descrizione;
										else
											rigaProdotti.DescrizioneTipologiaProdotto = string.Empty;
									}
									else
										rigaProdotti.DescrizioneTipologiaProdotto = string.Empty;
								}
							}
							else
							{
								rigaProdotti.TipologiaProdotto = string.Empty;
								rigaProdotti.DescrizioneTipologiaProdotto = string.Empty;
								rigaProdotti.Famiglia = string.Empty;
								rigaProdotti.DescrizioneFamiglia = string.Empty;
								rigaProdotti.Classe = string.Empty;
								rigaProdotti.DescrizioneClasse = string.Empty;
							}
							break;
						case nameof(RigaContrattiProdotti.Classe):
							// A chosen class pulls its family, and that family pulls its type, so
							// the row stays consistent upward; a class without a family clears
							// type and family.
							if (!string.IsNullOrWhiteSpace(rigaProdotti.Classe))
							{
								var cl = Pellarex.Common.AlbeTorCommon.GetClasseArticolo(mServerCommand.AlbeTor, rigaProdotti.Classe);
								if (cl.IsValid)
								{
									rigaProdotti.DescrizioneClasse = cl.Descrizione;
									rigaProdotti.Famiglia = cl.Famiglia;
									if (!string.IsNullOrWhiteSpace(rigaProdotti.Famiglia))
									{
										var fm = Pellarex.Common.AlbeTorCommon.GetFamiglieProdotto(mServerCommand.AlbeTor, rigaProdotti.Famiglia);
										if (fm.IsValid)
										{
											rigaProdotti.DescrizioneFamiglia = fm.Descrizione;
											rigaProdotti.TipologiaProdotto = fm.TipologiaProdotto;
											if (!string.IsNullOrWhiteSpace(rigaProdotti.TipologiaProdotto))
											{
												var tp = Pellarex.Common.AlbeTorCommon.GetTipologieProdotto(mServerCommand.AlbeTor, rigaProdotti.TipologiaProdotto);
												if (tp.IsValid)
													rigaProdotti.DescrizioneTipologiaProdotto = tp.Descrizione;
												else
													rigaProdotti.DescrizioneTipologiaProdotto = string.Empty;
											}
											else
												rigaProdotti.DescrizioneTipologiaProdotto = string.Empty;
										}
									}
									else
									{
										rigaProdotti.TipologiaProdotto = string.Empty;
										rigaProdotti.DescrizioneTipologiaProdotto = string.Empty;
										rigaProdotti.Famiglia = string.Empty;
										rigaProdotti.DescrizioneFamiglia = string.Empty;
									}
								}
							}
							else
							{
								rigaProdotti.TipologiaProdotto = string.Empty;
								rigaProdotti.DescrizioneTipologiaProdotto = string.Empty;
								rigaProdotti.Famiglia = string.Empty;
								rigaProdotti.DescrizioneFamiglia = string.Empty;
								rigaProdotti.Classe = string.Empty;
								rigaProdotti.DescrizioneClasse = string.Empty;
							}
							break;
						case nameof(RigaContrattiProdotti.CanoneCollegato):
							// Copies the canone code from the canone row whose IdRiga matches; a
							// value of 0 leaves CodCanone unchanged.
							if (rigaProdotti.CanoneCollegato != 0)
							{
								var rigacanone = Entity.RigheContrattiCanoni.Where(a => a.IdRiga == rigaProdotti.CanoneCollegato).FirstOrDefault();
								rigaProdotti.CodCanone = rigacanone.Canone;
							}
							break;
						default:
							break;
					}
					break;
				case nameof(ContrattiEntity.RigheContrattiPrepagati):
					var riga = RighePrepagati.CurrentItem as RigaContrattiPrepagati;
					if (e.Property == nameof(RigaContrattiPrepagati.Articolo))
					{
						// The prepaid article description also comes from the last browser
						// selection; clearing the article clears it.
						if (!string.IsNullOrWhiteSpace(riga.Articolo))
							riga.Descrizione = RighePrepagati_Articolo.LastBrowserResult.Description;
						else
							riga.Descrizione = string.Empty;
					}
					break;

			}
		}

		#region Browser Filter
		/// <summary>
		/// With validity dates enabled, only VAT rates whose end date is on or after registration,
		/// or that have no end date, are offered; the pattern joins the two named parameters with
		/// OR and replaces any existing pattern.
		/// </summary>
		private void RigheCanoni_Iva_BrowserFilter(BrowserFilterArg arg)
		{
			if (Entity.AbilitaGestioneDateValidita)
			{
				arg.Filters.ForceWherePattern = "(DataFineValidita OR FineValiditaNulla)";
				arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", "STDIva", DataType.Date, Operator.GreatEqual, Entity.DataRegistrazione));
				arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "STDIva", DataType.Date, Operator.Equal, null));
			}
		}

		/// <summary>
		/// Blocks deleting a canone row linked from a product row or already in an open billing
		/// order; when both apply, the second message replaces the first.
		/// </summary>
		private void RigheCanoni_BeforeDelete(BeforeDeleteArg arg)
		{
			RigaContrattiCanoni riga = arg.CurrentItem as RigaContrattiCanoni;
			if (Entity.RigheContrattiProdotti.Count > 0)
			{
				if (Entity.RigheContrattiProdotti.Where(a => a.CanoneCollegato == riga.IdRiga).Count() > 0)
				{
					arg.CancelMessage = new TextItem("Impossibile cancellare, la riga {0} è collegata ad una riga Prodotto.", -1, riga.NrRiga.ToString());
				}
			}
			if (riga.RigaNonModificabile)
			{
				arg.CancelMessage = new TextItem("Impossibile cancellare, la riga {0} è già inserita in un ordine di fatturazione non ancora chiuso.", -1, riga.NrRiga.ToString());
			}
		}

		/// <summary>
		/// Checks run in order: header completeness first, then the locked row, then read-only
		/// columns, and last the Manuale flag, which needs an end date.
		/// </summary>
		protected virtual void RigheCanoni_BeforeDataEdit(BeforeDataEditArg args)
		{
			RigaContrattiCanoni contratto = args.CurrentItem as RigaContrattiCanoni;
			if (Entity.IdAnagrafica == 0 || string.IsNullOrWhiteSpace(Entity.CodiceProprieta) || string.IsNullOrWhiteSpace(Entity.TipologiaContratto))
			{
				args.CancelMessage = new TextItem("Non è possibile inserire righe prima di aver inserito il Cliente, la Proprietà o la Tipologia Contratto.");
			}
			else if (contratto.RigaNonModificabile)
			{
				args.CancelMessage = new TextItem("Non è possibile modificare la riga in quanto è già inserita in un ordine di fatturazione non ancora chiuso.");
			}
			else if (args.Property == nameof(RigaContrattiCanoni.Quantita) || args.Property == nameof(RigaContrattiCanoni.QuantitaBase)
				|| args.Property == nameof(RigaContrattiCanoni.FattoreConversione)
				|| args.Property == nameof(RigaContrattiCanoni.UnitaMisura) || args.Property == nameof(RigaContrattiCanoni.TipoRiga) || args.Property == nameof(RigaContrattiCanoni.DescrizioneCanone))
			{
				args.CancelMessage = new TextItem("Campo non editabile.");
			}
			else if (args.Property == nameof(RigaContrattiCanoni.RigaManuale) && DBHelper.IsNullDate(contratto.DataFineValidita))
			{
				args.CancelMessage = new TextItem("Non è possibile modifcare il valore Manuale in quanto non è stata inserita la data fine validità.");
			}
		}

		/// <summary>
		/// The linked canone is set only through its modal, never by typing in the cell.
		/// </summary>
		private void RigheProdotti_BeforeDataEdit(BeforeDataEditArg args)
		{
			if (args.Property == nameof(RigaContrattiProdotti.CanoneCollegato))
			{
				args.CancelMessage = new TextItem("Campo non editabile.");
			}
		}

		/// <summary>
		/// Unlocks the property code once the last canone row is gone, undoing the lock applied
		/// when the first row was added.
		/// </summary>
		private void RigheCanoni_AfterDelete(AfterDeleteArg arg)
		{
			if (CodProprieta.IsReadOnly)
			{
				if (Entity.RigheContrattiCanoni.Count == 0)
				{
					CodProprieta.IsReadOnly = false;
				}
			}
		}


		private void RigheCanoni_Articolo_BrowserFilter(BrowserFilterArg arg)
		{
			var currentItem = RigheCanoni.CurrentItem;
			// For keys 3 and 4, articles are filtered by the contract's client, or by the company
			// type when no client is set; the other keys get the validity-date filter.
			if (arg.CurrentKey == 3 || arg.CurrentKey == 4)//Distinte o KIT
			{
				if (Entity.IdAnagrafica != 0)
					arg.Filters.Add(new DataParameter(nameof(Entity.IdAnagrafica), nameof(Entity.IdAnagrafica),
						"STDAnagrafiche", DataType.Int, Operator.Equal, Entity.IdAnagrafica));
				else
					arg.Filters.Add(new DataParameter(nameof(Entity.IdAnagrafica), nameof(Entity.IdAnagrafica),
						"STDAnagrafiche", DataType.Int, Operator.Equal, TipoAnagrafica.Azienda));
			}
			else
			{
				if (Entity.AbilitaGestioneDateValidita)
				{
					// The validity clause is ANDed onto any existing pattern rather than replacing
					// it; the reference date is the start date, or registration when no start date
					// is set.
					if (!string.IsNullOrWhiteSpace(arg.Filters.ForceWherePattern))
					{
						arg.Filters.ForceWherePattern += "AND (DataFineValidita OR FineValiditaNulla) ";
					}
					else
					{
						arg.Filters.ForceWherePattern += "(DataFineValidita OR FineValiditaNulla) ";
					}

					arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", "MAGAnagraficaArticoli", DataType.Date, Operator.GreatEqual,
						DBHelper.IsNullDate(Entity.DataDecorrenza) ? Entity.DataRegistrazione : Entity.DataDecorrenza));
					arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "MAGAnagraficaArticoli",
						DataType.Date, Operator.Equal, null));
				}
			}
		}

		private void RighePrepagati_Articolo_BrowserFilter(BrowserFilterArg arg)
		{
			var currentItem = RighePrepagati.CurrentItem;
			if (arg.CurrentKey == 3 || arg.CurrentKey == 4)//Distinte o KIT
			{
				if (Entity.IdAnagrafica != 0)
					arg.Filters.Add(new DataParameter(nameof(Entity.IdAnagrafica), nameof(Entity.IdAnagrafica),
						"STDAnagrafiche", DataType.Int, Operator.Equal, Entity.IdAnagrafica));
				else
					arg.Filters.Add(new DataParameter(nameof(Entity.IdAnagrafica), nameof(Entity.IdAnagrafica),
						"STDAnagrafiche", DataType.Int, Operator.Equal, TipoAnagrafica.Azienda));
			}
			else if (Entity.AbilitaGestioneDateValidita)
			{
				if (!string.IsNullOrWhiteSpace(arg.Filters.ForceWherePattern))
				{
					arg.Filters.ForceWherePattern += "AND (DataFineValidita OR FineValiditaNulla) ";
				}
				else
				{
					arg.Filters.ForceWherePattern += "(DataFineValidita OR FineValiditaNulla) ";
				}

				arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", "MAGAnagraficaArticoli", DataType.Date, Operator.GreatEqual,
					DBHelper.IsNullDate(Entity.DataDecorrenza) ? Entity.DataRegistrazione : Entity.DataDecorrenza));
				arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "MAGAnagraficaArticoli", DataType.Date, Operator.Equal, null));
			}

			// For value-based prepaid contracts, articles are further restricted to value-prepaid
			// services in the contract currency; an existing pattern is wrapped in parentheses
			// first, and with no pattern the two parameters are added alone.
			if (Entity.TipoContratto == TipoOrdinePrepagati.ProgressiviValore)
			{
				if (!string.IsNullOrWhiteSpace(arg.Filters.ForceWherePattern))
					arg.Filters.ForceWherePattern = "(" + arg.Filters.ForceWherePattern + ") AND TipoServizioPrepagato AND CodDivisa";
				arg.Filters.Add(new DataParameter("TipoServizioPrepagato", "TipoServizioPrepagato", "MAGAnagraficaArticoli", DataType.Int, Operator.Equal, TipoServizioPrepagato.ProgressiviValore));
				arg.Filters.Add(new DataParameter("CodDivisa", "CodDivisa", "MAGAnagraficaArticoli", DataType.String, Operator.Equal, Entity.Divisa));
			}
		}

		/// <summary>
		/// Agents whose validity has ended before the contract start (or registration) are hidden;
		/// this replaces any existing pattern.
		/// </summary>
		private void IdAgente_BrowserFilter(BrowserFilterArg arg)
		{
			if (Entity.AbilitaGestioneDateValidita)
			{
				arg.Filters.ForceWherePattern = "(DataFineValidita OR FineValiditaNulla)";
				arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", "STDAnagraficaAgenti", DataType.Date, Operator.GreatEqual, DBHelper.IsNullDate(Entity.DataDecorrenza) ? Entity.DataRegistrazione : Entity.DataDecorrenza));
				arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "STDAnagraficaAgenti", DataType.Date, Operator.Equal, null));
			}
		}

		/// <summary>
		/// Requires a product on the row, then builds the selection modal's input from a copy of
		/// every canone row with its validity and disabled flag.
		/// </summary>
		private void RigheProdotti_CanoneCollegato_BeforeOpen(BeforeOpenArg arg)
		{
			var riga = arg.CurrentItem as RigaContrattiProdotti;
			if (riga.IdProdotto == 0)
			{
				arg.CancelMessage = new TextItem("Inserire prima il prodotto");
				return;
			}

			var i = mServerCommand.GetEntity<ContrattiSelezioneCanoniEntity>("ContrattiSelezioneCanoni");
			var lr = new List<RigaCanoniSelezione>();
			foreach (var rr in Entity.RigheContrattiCanoni)
			{
				var rt = new RigaCanoniSelezione();
				rt.IdRiga = rr.IdRiga;
				rt.NrRiga = rr.NrRiga;
				rt.Canone = rr.Canone;
				rt.DescrizioneCanone = rr.DescrizioneCanone;
				rt.Articolo = rr.Articolo;
				rt.Descrizione = rr.Descrizione;
				rt.DataInizioValidita = rr.DataInizioValidita;
				rt.DataFineValidita = rr.DataFineValidita;
				rt.Disattivo = rr.Disattivo;
				lr.Add(rt);
			}

			i.RigheCanoni = new ObservableList<RigaCanoniSelezione>(lr);
			arg.InputEntity = i;
		}

		/// <summary>
		/// Requires an article; the price modal receives the row and header context, with the
		/// price-list date taken from the start date or, failing that, the registration date.
		/// </summary>
		private void RigheCanoni_ValoreUnitario_BeforeOpen(BeforeOpenArg arg)
		{
			var vuMoldalName = "";
			var riga = arg.CurrentItem as RigaContrattiCanoni;
			if (string.IsNullOrWhiteSpace(riga.Articolo))
			{
				arg.CancelMessage = new TextItem("Inserire prima l'articolo");
				return;
			}

			var par = new PrezziScontiArticoloParamEntity();
			par.DettaglioSconti = false;
			par.ValoreCorrente = riga.ValoreUnitario;
			par.IdListino = riga.IdListino;
			par.DataListino = DBHelper.IsNullDate(Entity.DataDecorrenza) ? Entity.DataRegistrazione : Entity.DataDecorrenza;
			par.Prodotto = riga.Articolo;
			par.UnitaMisura = riga.UnitaMisura;
			par.Proprieta = Entity.CodiceProprieta;
			par.Divisa = Entity.Divisa;
			par.TipoAnagrafica = TipoAnagrafica.Cliente;
			par.IdAnagrafica = Entity.IdAnagrafica;
			par.TipoFamiglia = TipoFamigliaDocumento.CicloAttivo;
			par.Quantita = riga.Quantita;
			par.TipoRiga = riga.TipoRiga;
			par.ValoreUnitarioIvato = Entity.ValoreUnitarioIvato;
			par.CambioDocumento = Entity.CambioDocumentoEDI;
			// Processing rows open the processing price modal; every other row type opens the
			// article price modal.
			if (riga.TipoRiga == TipoRigaDocumento.Lavorazione)
			{
				vuMoldalName = "PrezziLavorazione";
			}
			else
			{
				vuMoldalName = "PrezziArticolo";
			}


			// ItemName is switched before the entity is fetched so that the modal opened matches
			// the entity loaded for it.
			RigheCanoni_ValoreUnitario.ItemName = vuMoldalName;
			var i = mServerCommand.GetEntity<PrezziScontiArticoloEntity>(vuMoldalName, par);
			arg.InputEntity = i;
		}

		/// <summary>
		/// Fills the discount modal parameters from the column being edited: NumeroSconto is 1–4
		/// for the percentage discounts and stays unset for the discount amount.
		/// </summary>
		private void RigheCanoni_Sconti_BeforeOpen(BeforeOpenArg arg)
		{
			var sMoldalName = "";
			var riga = arg.CurrentItem as RigaContrattiCanoni;
			var par = new PrezziScontiArticoloParamEntity();
			switch (arg.Property)
			{
				case nameof(RigaContrattiCanoni.Sconto1):
					par.ScontoCorrente = riga.Sconto1;
					par.NumeroSconto = 1;
					break;
				case nameof(RigaContrattiCanoni.Sconto2):
					par.ScontoCorrente = riga.Sconto2;
					par.NumeroSconto = 2;
					break;
				case nameof(RigaContrattiCanoni.Sconto3):
					par.ScontoCorrente = riga.Sconto3;
					par.NumeroSconto = 3;
					break;
				case nameof(RigaContrattiCanoni.Sconto4):
					par.ScontoCorrente = riga.Sconto4;
					par.NumeroSconto = 4;
					break;
				case nameof(RigaContrattiCanoni.ScontoAValore):
					par.ScontoCorrente = riga.ScontoAValore;
					break;
			}
			par.IdListino = riga.IdListino;
			par.DataListino = DBHelper.IsNullDate(Entity.DataDecorrenza) ? Entity.DataRegistrazione : Entity.DataDecorrenza;
			par.Prodotto = riga.Articolo;
			par.UnitaMisura = riga.UnitaMisura;
			par.Proprieta = Entity.CodiceProprieta;
			par.Divisa = Entity.Divisa;
			par.TipoAnagrafica = TipoAnagrafica.Cliente;
			par.IdAnagrafica = Entity.IdAnagrafica;
			par.TipoFamiglia = TipoFamigliaDocumento.CicloAttivo;
			par.Quantita = riga.Quantita;
			par.TipoRiga = riga.TipoRiga;
			par.ValoreUnitarioIvato = Entity.ValoreUnitarioIvato;
			par.CambioDocumento = Entity.CambioDocumentoEDI;
			par.DettaglioSconti = true;

			// Four modal names, chosen by two factors: percentage versus amount discount, and
			// processing versus article row.
			if (arg.Property != nameof(RigaContrattiCanoni.ScontoAValore))
			{
				if (riga.TipoRiga == TipoRigaDocumento.Lavorazione)
				{
					sMoldalName = "ScontiLavorazione";
				}
				else
				{
					sMoldalName = "ScontiArticolo";
				}
			}
			else
			{
				if (riga.TipoRiga == TipoRigaDocumento.Lavorazione)
				{
					sMoldalName = "ScontoAValoreLavorazione";
				}
				else
				{
					sMoldalName = "ScontoAValoreArticolo";
				}
			}

			RigheCanoni_Sconti.ItemName = sMoldalName;
			var i = mServerCommand.GetEntity<PrezziScontiArticoloEntity>(sMoldalName, par);
			arg.InputEntity = i;
		}

		private void Anagrafica_BrowserFilter(BrowserFilterArg arg)
		{
			// The client filter applies only once a record is loaded in a non-None state and
			// validity dates are enabled.
			if (this.Entity != null && this.Entity.EntityState != CardEntityState.None && Entity.AbilitaGestioneDateValidita)
			{
				arg.Filters.ForceWherePattern = "(FineValidita OR FineValiditaNulla)";
				arg.Filters.Add(new DataParameter("FineValidita", "FineValidita", "STDAnagraficaClienti", DataType.Date, Operator.GreatEqual, Entity.DataRegistrazione));
				arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "STDAnagraficaClienti", DataType.Date, Operator.Equal, null));
			}
		}

		private void RigheClienti_Anagrafica_BrowserFilter(BrowserFilterArg arg)
		{
			if (this.Entity != null && this.Entity.EntityState != CardEntityState.None && Entity.AbilitaGestioneDateValidita)
			{
				arg.Filters.ForceWherePattern = "(FineValidita OR FineValiditaNulla)";
				arg.Filters.Add(new DataParameter("FineValidita", "FineValidita", "STDAnagraficaClienti", DataType.Date, Operator.GreatEqual, Entity.DataRegistrazione));
				arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "STDAnagraficaClienti", DataType.Date, Operator.Equal, null));
			}
		}

		private void RigheProdotti_Prodotto_BrowserFilter(BrowserFilterArg arg)
		{
			// Products are limited to those registered for the contract's client.
			arg.Filters.Add(new DataParameter("IdAnagrafica", "IdAnagrafica", "CRMProdotti", DataType.String, Operator.Equal, Entity.IdAnagrafica));
		}

		private void RigheProdotti_FamigliaProdotto_BrowserFilter(BrowserFilterArg arg)
		{
			var rigaProdotti = RigheProdotti.CurrentItem as RigaContrattiProdotti;
			// Families are limited to the row's product type when one is set.
			if (rigaProdotti != null && !string.IsNullOrWhiteSpace(rigaProdotti.TipologiaProdotto))
			{
				arg.Filters.Add(new DataParameter("CodTipologiaProdotto", "CodTipologiaProdotto", "MAGFamiglie", DataType.String, Operator.Equal, rigaProdotti.TipologiaProdotto));
			}
		}

		private void RigheProdotti_ClasseProdotto_BrowserFilter(BrowserFilterArg arg)
		{
			var rigaProdotti = RigheProdotti.CurrentItem as RigaContrattiProdotti;
			if (rigaProdotti != null)
			{
				// Both branches reference FineValidita in the pattern; that parameter is added
				// after the branch, against the application date, so classes expired before today
				// are hidden, and a chosen family also narrows the list.
				if (!string.IsNullOrWhiteSpace(rigaProdotti.Famiglia))
				{
					arg.Filters.ForceWherePattern = "(FineValidita OR FineValiditaNulla) AND CodFamiglia";
					arg.Filters.Add(new DataParameter("CodFamiglia", "CodFamiglia", "MAGClasseArticoli", DataType.String, Operator.Equal, rigaProdotti.Famiglia));
					arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "MAGClasseArticoli", DataType.Date, Operator.Equal, null));
				}
				else
				{
					arg.Filters.ForceWherePattern = "(FineValidita OR FineValiditaNulla)";
					arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "MAGClasseArticoli", DataType.Date, Operator.Equal, null));
				}
				arg.Filters.Add(new DataParameter("FineValidita", "FineValidita", "MAGClasseArticoli", DataType.Date, Operator.GreatEqual, UserContext.Current.DataApplicazione));
			}
		}


		private void RigheCanoni_ContoContabile_BrowserFilter(BrowserFilterArg arg)
		{
			// TipoCliFor is always restricted to customers, but it appears in the pattern only
			// when validity dates are enabled.
			arg.Filters.Add(new DataParameter("TipoCliFor", "TipoCliFor", null, DataType.Int, Operator.Equal, TipoControparte.Cliente));
			if (Entity.AbilitaGestioneDateValidita)
			{
				if (!string.IsNullOrWhiteSpace(arg.Filters.ForceWherePattern))
				{
					arg.Filters.ForceWherePattern += "AND TipoCliFor AND (FineValiditaData OR FineValiditaNulla) ";
				}
				else
				{
					arg.Filters.ForceWherePattern += "TipoCliFor AND (FineValiditaData OR FineValiditaNulla) ";
				}

				arg.Filters.Add(new DataParameter("FineValiditaData", "FineValidita", "STDPianoDeiConti", DataType.Date, Operator.GreatEqual, Entity.DataRegistrazione));
				arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "STDPianoDeiConti", DataType.Date, Operator.Equal, null));
			}
		}

		private void Sottocommessa_BrowserFilter(BrowserFilterArg arg)
		{
			// Sub-projects are narrowed to the selected project; with no project the list is
			// unfiltered.
			if (!string.IsNullOrWhiteSpace(Entity.Commessa))
			{
				arg.Filters.Add(new DataParameter("CodCommessa", "CodCommessa", "ANAMatriceCommesse", DataType.String, Operator.Equal, Entity.Commessa));
			}
		}
		private void SottocentroDiCosto_BrowserFilter(BrowserFilterArg arg)
		{
			// Sub-centres are narrowed to the selected cost centre; with no centre the list is
			// unfiltered.
			if (!string.IsNullOrWhiteSpace(Entity.CentroDiCosto))
			{
				arg.Filters.Add(new DataParameter("CodCdc", "CodCdc", "ANAMatriceCentriCosto", DataType.String, Operator.Equal, Entity.CentroDiCosto));
			}
		}

		private void CodClasse_BrowserFilter(BrowserFilterArg arg)
		{
			//Filtro delle classi in base all'anno di registrazione dei documenti
			arg.Filters.Add(new DataParameter("CodClasse", "Anno", "CRMClassiContratti", DataType.Int, Operator.Equal, Entity.DataRegistrazione.Year));
		}

		#endregion

		/// <summary>
		/// Range check with inclusive bounds: 100 passes, 100.01 fails. On success the row totals
		/// are recalculated here; on failure a warning is shown and the caller restores the old
		/// value.
		/// </summary>
		private bool ControlloValoreSconto(RigaContrattiCanoni riga, decimal sconto)
		{
			if (sconto >= 0 && sconto <= 100)
			{
				var aliquotaIva = AlbeTorCommon.GetAliquotaIva(mServerCommand.AlbeTor, riga.Iva);
				Entity.CalcolaTotaliRiga(riga, Entity.CambioDocumentoEDI, Entity.NoScontoSuOmaggio,
					Entity.ValoreUnitarioIvato, Entity.TipoScontoListino, Entity.ScontoAValoreUnitario, aliquotaIva);
				return true;
			}
			else
			{
				ClientCommand.ShowUserMessage(new MessageItem("Il valore dello sconto deve essere compreso tra 0% e 100%. Verrà ripristinato il valore precedente.", -1, MessageType.Warning));
				return false;
			}
		}
		/// <summary>
		/// Hides all four discount columns, then shows the first NumeroSconti of them; with
		/// NumeroSconti 2 only Sconto1 and Sconto2 stay visible.
		/// </summary>
		private void ImpostaVisibilitaColonneDocumento()
		{
			//Nascondo gli sconti
			for (int i = 1; i <= 4; i++)
			{
				RigheCanoni.HiddenColumns.Add($"Sconto{i}");
			}
			//Mostro gli sconti impostati nel file di sas
			for (int i = 1; i <= Entity.NumeroSconti; i++)
			{
				RigheCanoni.HiddenColumns.Remove($"Sconto{i}");
			}
		}

		/// <summary>
		/// Binds the project lookups only when Analitica is licensed.
		/// </summary>
		private void OnInit_Commesse()
		{
			if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica))
			{
				CausaleCommessa.ViewName = "CausaliAnaMovCommesse";
				Commessa.ViewName = "Commesse";
				Sottocommessa.ViewName = "SottoCommesse";
				Sottocommessa.BrowserFilter = Sottocommessa_BrowserFilter;
			}
		}

		/// <summary>
		/// Binds the cost-centre lookups only when Analitica is licensed.
		/// </summary>
		private void OnInit_CentriDiCosto()
		{
			if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica))
			{
				CentroDiCosto.ViewName = "CentriCosto";
				SottocentroDiCosto.ViewName = "SottoCentriDiCosto";
				SottocentroDiCosto.BrowserFilter = SottocentroDiCosto_BrowserFilter;
			}
		}

		private void ImpostaAbilitazioneAnalitica()
		{
			ImpostaAbilitazioneCommessa();
			ImpostaAbilitazioneCentriDiCosto();
		}


		/// <summary>
		/// The cost centre is editable only when cost-centre generation and DettagliCdc are both on
		/// and the header is unlocked; the sub-centre also needs a centre to be set.
		/// </summary>
		protected void ImpostaAbilitazioneCentriDiCosto()
		{
			DettagliCdc.IsReadOnly = !(Entity.GeneraMovimentoCentroDiCosto) || Entity.TestaNonModificabile;
			CentroDiCosto.IsReadOnly = !(Entity.GeneraMovimentoCentroDiCosto)
				|| (Entity.GeneraMovimentoCentroDiCosto && !Entity.DettagliCdc) || Entity.TestaNonModificabile;
			SottocentroDiCosto.IsReadOnly = CentroDiCosto.IsReadOnly || string.IsNullOrWhiteSpace(Entity.CentroDiCosto) || Entity.TestaNonModificabile;

		}

		/// <summary>
		/// The project is editable only when project generation is on; the subproject also needs a
		/// project. A locked header disables both.
		/// </summary>
		private void ImpostaAbilitazioneCommessa()
		{
			Commessa.IsReadOnly = !(Entity.GeneraMovimentoCommessa) || Entity.TestaNonModificabile;
			Sottocommessa.IsReadOnly = string.IsNullOrWhiteSpace(Entity.Commessa) || Entity.TestaNonModificabile;
		}

		/// <summary>
		/// Locks all header fields when TestaNonModificabile is set, applying the same analytic
		/// rules as the two dedicated methods.
		/// </summary>
		private void ImpostaAbilitazioneCampiTestaContratto()
		{
			Anagrafica.IsReadOnly = Entity.TestaNonModificabile;
			TipologiaContratto.IsReadOnly = Entity.TestaNonModificabile;
			TipoDocumentoPrepagati.IsReadOnly = Entity.TestaNonModificabile;
			DataDecorrenza.IsReadOnly = Entity.TestaNonModificabile;
			FatturazioneFineMese.IsReadOnly = Entity.TestaNonModificabile;
			IdAgente.IsReadOnly = Entity.TestaNonModificabile;
			CausaleCommessa.IsReadOnly = Entity.TestaNonModificabile;
			Commessa.IsReadOnly = !(Entity.GeneraMovimentoCommessa) || Entity.TestaNonModificabile;
			Sottocommessa.IsReadOnly = string.IsNullOrWhiteSpace(Entity.Commessa) || Entity.TestaNonModificabile;
			DettagliCdc.IsReadOnly = !(Entity.GeneraMovimentoCentroDiCosto) || Entity.TestaNonModificabile;
			CentroDiCosto.IsReadOnly = !(Entity.GeneraMovimentoCentroDiCosto)
				|| (Entity.GeneraMovimentoCentroDiCosto && !Entity.DettagliCdc) || Entity.TestaNonModificabile;
			SottocentroDiCosto.IsReadOnly = CentroDiCosto.IsReadOnly || string.IsNullOrWhiteSpace(Entity.CentroDiCosto) || Entity.TestaNonModificabile;
		}

		/// <summary>
		/// Exactly one side is editable: contracts without a prepaid type edit canoni and products,
		/// prepaid contracts edit only prepaid rows.
		/// </summary>
		private void ImpostaAbilitazioneGrid()
		{
			if (Entity.TipoContratto == TipoOrdinePrepagati.Nessuno)
			{
				RigheCanoni.IsReadOnly = false;
				RigheProdotti.IsReadOnly = false;
				RighePrepagati.IsReadOnly = true;
			}
			else
			{
				RigheCanoni.IsReadOnly = true;
				RigheProdotti.IsReadOnly = true;
				RighePrepagati.IsReadOnly = false;
			}
		}

		/// <summary>
		/// Any existing canone, prepaid or product row blocks the type change: the snapshot value
		/// is restored and false tells the caller to skip the snapshot and grid update.
		/// </summary>
		private bool ControlloRigheDocumentoPrepagati(DataChangedEventArgs e)
		{
			bool ret = true;
			if (Entity.TipoContratto != mTipoDocumentiPrepagati)
			{
				if (Entity.RigheContrattiCanoni.Count() > 0 || Entity.RigheContrattiPrepagati.Count() > 0 || Entity.RigheContrattiProdotti.Count() > 0)
				{
					var msg = new MessageList();
					msg.Add(new MessageItem("Non è possibile modificare il Tipo Contratto in quanto sono già state inserite delle righe di Canoni, Prepagati o Prodotti.", -1));
					ClientCommand.ShowUserMessage(new TextItem("Attenzione", 1), msg);
					Entity.TipoContratto = mTipoDocumentiPrepagati;
					ret = false;
				}
			}
			return ret;
		}

		/// <summary>
		/// Only canone rows block a property change; product and prepaid rows do not.
		/// </summary>
		private bool ControlloRigheDocumentoProprieta(DataChangedEventArgs e)
		{
			bool ret = true;
			if (Entity.CodiceProprieta != mOldProprieta)
			{
				if (Entity.RigheContrattiCanoni.Count() > 0)
				{
					var msg = new MessageList();
					msg.Add(new MessageItem("Non è possibile modificare la proprietà in quanto sono già state inserite delle righe documento", -1));
					ClientCommand.ShowUserMessage(new TextItem("Attenzione", 1), msg);
					Entity.CodiceProprieta = mOldProprieta;
					ret = false;
				}
			}
			return ret;
		}

		/// <summary>
		/// Pushes the document currency's formats for amounts, unit values and discount amounts;
		/// with no currency the current formats stay.
		/// </summary>
		private void ImpostaCambio()
		{
			if (!string.IsNullOrWhiteSpace(Entity.Divisa))
			{
				FormatInfoList["Valuta"] = Entity.ValutaDocumento.FormatInfoValuta;
				FormatInfoList["ValoreUnitario"] = Entity.ValutaDocumento.FormatInfoValoreUnitario;
				FormatInfoList["ImportoSconto"] = Entity.ValutaDocumento.FormatInfoValuta;
			}
		}

		/// <summary>
		/// Requests the next number for contracts in the sales register for the registration date
		/// and class, stores it on the entity and returns the full number.
		/// </summary>
		private string GetNumeroDocumento()
		{
			var nd = AlbeTorCommon.GetNumerazioneDocumento(mServerCommand.AlbeTor, TipologiaDocumento.VenditaPrevisionale, Entity.DataRegistrazione, TipoFamigliaDocumento.Contratti, TipoRegistro.Vendite, Entity.ClasseContratto);
			Entity.SetNumerazioneDocumento(nd, true);
			return nd.NumeroCompleto;
		}

		/// <summary>
		/// Turning detail on loads the default centre and sub-centre; turning it off clears both;
		/// editability is then recomputed.
		/// </summary>
		protected virtual void OnDataChanged_DettagliCdc()
		{
			if (Entity.DettagliCdc)
			{
				Entity.CentroDiCosto = Entity.CodCdcDefault;
				Entity.SottocentroDiCosto = Entity.CodSottoCentroDefault;
			}
			else
			{
				Entity.CentroDiCosto = string.Empty;
				Entity.SottocentroDiCosto = string.Empty;
			}
			ImpostaAbilitazioneCentriDiCosto();
		}

		/// <summary>
		/// Aligns project and cost-centre generation with the chosen causale, and does so only when
		/// Analitica is licensed.
		/// </summary>
		private void OnDataChanged_CodCausaleCommessa(DataChangedEventArgs e)
		{
			//Gestione analitica delle commessa
			if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica))
			{
				var c = AlbeTorAnalitica.GetCausaleMovimentoAnalitico(mServerCommand.AlbeTor, Entity.CodCausaleCommessa);
				// Generation already on: the causale can only switch it off, clearing the project;
				// generation off: the causale's flag is adopted and, when it is on, the default
				// project is loaded.
				if (Entity.GeneraMovimentoCommessa)
				{
					//la causale non genera movimenti in automatico si deve impostare il generazione automatica
					if (!c.GeneraMovimentoCommessa)
					{
						Entity.GeneraMovimentoCommessa = c.GeneraMovimentoCommessa;
						ImpostaAbilitazioneCommessa();
						Entity.Commessa = string.Empty;
						Entity.Sottocommessa = string.Empty;
					}
				}
				else
				{
					Entity.GeneraMovimentoCommessa = c.GeneraMovimentoCommessa;
					if (c.GeneraMovimentoCommessa)
					{
						Entity.Commessa = Entity.CodCommessaDefault;
						Entity.Sottocommessa = Entity.CodSottoCommessaDefault;
						Sottocommessa.IsReadOnly = string.IsNullOrWhiteSpace(Entity.Commessa);
					}
					ImpostaAbilitazioneCommessa();
				}

				// Cost centres follow the same pattern; when generation was off, DettagliCdc takes
				// its default whatever the causale says, and default centres are loaded only if
				// detail ends up on.
				if (Entity.GeneraMovimentoCentroDiCosto)
				{
					//la causale non genera movimenti in automatico si deve impostare il generazione automatica
					if (!c.GeneraMovimentoCentroDiCosto)
					{
						Entity.GeneraMovimentoCentroDiCosto = c.GeneraMovimentoCentroDiCosto;
						ImpostaAbilitazioneCentriDiCosto();
						Entity.CentroDiCosto = string.Empty;
						Entity.SottocentroDiCosto = string.Empty;
						Entity.DettagliCdc = false;
					}
				}
				else
				{
					Entity.GeneraMovimentoCentroDiCosto = c.GeneraMovimentoCentroDiCosto;
					Entity.DettagliCdc = Entity.DettagliCdcDefault;
					if (Entity.DettagliCdc)
					{
						Entity.CentroDiCosto = Entity.CodCdcDefault;
						Entity.SottocentroDiCosto = Entity.CodSottoCentroDefault;
					}
					ImpostaAbilitazioneCentriDiCosto();
				}
			}
		}

	}
}
