/*
 * Drives a multi-phase wizard that turns selected origin documents into documents of another type,
 * working through control descriptors bound to a DocumentMorphingEntity. OnInit wires browser
 * filters, grid options and selection handlers; OnDataChanged reacts to edits by reloading
 * document properties, numbering classes, report names and the enabled state of the output
 * options, and by setting DaRicalcolare. OnBeforeAction, OnAllowAction and OnAfterAction gate the
 * moves between the "Filtri", "Impostazioni", "ListaControllo" and "Esito" states.
 * mProprietaDocumento, mProprietaDocumentoDestinazione and mReportView are filled by several
 * handlers and read by others. RigheSelezione_OnDetailGetEntity must run before
 * RigheSelezione_OnDetailClose for the same row, because it sets the key, result and parameter
 * fields that the close handler consumes and caches in mDettagliModificati.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pellarex.Magazzino;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;
using Pellarex.Enum;
using Pellarex.Analitica;
using Pellarex.Operativi;

namespace Pellarex.Common
{   /// <summary>
	/// Manager del documento di Trasformazione
	/// </summary>
	/// 
	public partial class DocumentMorphingManager : CategorieArticoliWizardManager
	{
		/// <summary>
		/// The server command
		/// </summary>
		protected WizardCommand mServerCommand;

		/// <summary>
		/// The report view
		/// </summary>
		protected string mReportView;

		protected bool mRigheTrasformate = false;
		protected bool mModificaDopoStato = false;
		protected bool mLeggiDatiModificabili = false;
		/// <summary>
		/// Properties of the origin document, loaded when a valid criterion is chosen; the string
		/// overload of GetNumerazioneDaProprieta and GetNumerazioneDaProprietaPassivo also
		/// overwrite it, and ProprietaDestinazione_BrowserFilter adds no filters at all while it is
		/// null.
		/// </summary>
		protected ProprietaDocumentoOperativo mProprietaDocumento;
		/// <summary>
		/// Properties of the destination document, reloaded whenever the criterion or
		/// ProprietaDestinazione changes; its Accompagnatoria flag drives the destination-property
		/// filter when the origin is a RapportoIntervento.
		/// </summary>
		protected ProprietaDocumentoOperativo mProprietaDocumentoDestinazione;

		/// <summary>
		/// Gets the entity.
		/// </summary>
		/// <value>The entity.</value>
		public DocumentMorphingEntity Entity
		{
			// The "as" cast yields null when the bound entity is not a DocumentMorphingEntity, so
			// every member that reads Entity depends on the wizard being bound to that type.
			get { return mEntity as DocumentMorphingEntity; }
		}

		/// <summary>
		/// The dettagli modificati
		/// </summary>
		protected Dictionary<DettagliModificati, RigaDocumentoMorphingResult> mDettagliModificati = new Dictionary<DettagliModificati, RigaDocumentoMorphingResult>();
		/// <summary>
		/// The key
		/// </summary>
		protected DettagliModificati mKey;
		/// <summary>
		/// The riga documento morphing result
		/// </summary>
		protected RigaDocumentoMorphingResult mRigaDocumentoMorphingResult;
		/// <summary>
		/// The dettagli modificati key
		/// </summary>
		protected DettagliModificati mDettagliModificatiKey;
		/// <summary>
		/// The parametri dettagli
		/// </summary>
		protected ParametriDettagli mParametriDettagli;

		/// <summary>
		/// Gets or sets the proprieta origine.
		/// </summary>
		/// <value>The proprieta origine.</value>
		public CodeControlDescriptor ProprietaOrigine { get; protected set; }
		/// <summary>
		/// Gets or sets the proprieta destinazione.
		/// </summary>
		/// <value>The proprieta destinazione.</value>
		public CodeControlDescriptor ProprietaDestinazione { get; protected set; }
		/// <summary>
		/// Gets or sets the classe numerazione.
		/// </summary>
		/// <value>The classe numerazione.</value>
		public CodeControlDescriptor ClasseNumerazione { get; protected set; }
		/// <summary>
		/// Gets or sets the classe numerazione default.
		/// </summary>
		/// <value>The classe numerazione default.</value>
		public CodeControlDescriptor ClasseNumerazioneDefault { get; protected set; }
		/// <summary>
		/// Gets or sets the teste simulazione.
		/// </summary>
		/// <value>The teste simulazione.</value>
		public ListViewControlDescriptor TesteSimulazione { get; protected set; }
		/// <summary>
		/// Gets or sets the righe simulazione.
		/// </summary>
		/// <value>The righe simulazione.</value>
		public GridControlDescriptor RigheSimulazione { get; protected set; }

		/// <summary>
		/// Gets or sets the genera documento.
		/// </summary>
		/// <value>The genera documento.</value>
		public ControlDescriptor GeneraDocumento { get; protected set; }
		/// <summary>
		/// Gets or sets the lista controllo.
		/// </summary>
		/// <value>The lista controllo.</value>
		public ControlDescriptor ListaControllo { get; protected set; }
		/// <summary>
		/// Gets or sets the numera documento.
		/// </summary>
		/// <value>The numera documento.</value>
		public ControlDescriptor NumeraDocumento { get; protected set; }
		/// <summary>
		/// Gets or sets the registra documento.
		/// </summary>
		/// <value>The registra documento.</value>
		public ControlDescriptor RegistraDocumento { get; protected set; }
		/// <summary>
		/// Gets or sets the stampa documento.
		/// </summary>
		/// <value>The stampa documento.</value>
		public ControlDescriptor StampaDocumento { get; protected set; }
		/// <summary>
		/// Gets or sets the stampa scheda trasporto.
		/// </summary>
		/// <value>The stampa scheda trasporto.</value>
		public ControlDescriptor StampaSchedaTrasporto { get; protected set; }
		/// <summary>
		/// Gets or sets the include cliente fido bloccante.
		/// </summary>
		/// <value>The include cliente fido bloccante.</value>
		public ControlDescriptor IncludiClienteFidoBloccante { get; protected set; }

		/// <summary>
		/// Gets or sets the consdiera articoli disponibili.
		/// </summary>
		/// <value>The consdiera articoli disponibili.</value>
		public ControlDescriptor ConsideraArticoliDisponibili { get; protected set; }

		/// <summary>
		/// Gets or sets the criterio trasformazione.
		/// </summary>
		/// <value>The criterio trasformazione.</value>
		public CodeControlDescriptor CriterioTrasformazione { get; protected set; }
		/// <summary>
		/// Gets or sets the identifier anagrafica.
		/// </summary>
		/// <value>The identifier anagrafica.</value>
		public CodeControlDescriptor IdAnagrafica { get; protected set; }
		/// <summary>
		/// Gets or sets the identifier agente capo area.
		/// </summary>
		/// <value>The identifier agente capo area.</value>
		public CodeControlDescriptor IdAgenteCapoArea { get; protected set; }
		/// <summary>
		/// Gets or sets the identifier agente2.
		/// </summary>
		/// <value>The identifier agente2.</value>
		public CodeControlDescriptor IdAgente2 { get; protected set; }
		/// <summary>
		/// Gets or sets the identifier capo area1.
		/// </summary>
		/// <value>The identifier capo area1.</value>
		public CodeControlDescriptor IdCapoArea1 { get; protected set; }
		/// <summary>
		/// Gets or sets the identifier capo area2.
		/// </summary>
		/// <value>The identifier capo area2.</value>
		public CodeControlDescriptor IdCapoArea2 { get; protected set; }
		/// <summary>
		/// Gets or sets the identifier vettore.
		/// </summary>
		/// <value>The identifier vettore.</value>
		public CodeControlDescriptor IdVettore { get; protected set; }
		/// <summary>
		/// Gets or sets the righe selezione.
		/// </summary>
		/// <value>The righe selezione.</value>
		public GridControlDescriptor RigheSelezione { get; protected set; }
		/// <summary>
		/// Gets or sets the sottocommessa.
		/// </summary>
		/// <value>The sottocommessa.</value>
		public CodeControlDescriptor SottoCommessa { get; protected set; }

		/// <summary>
		/// Gets or sets the esito result.
		/// </summary>
		/// <value>The esito result.</value>
		public OperationResultControlDescriptor EsitoResult { get; protected set; }
		/// <summary>
		/// Gets or sets the lista controllo result.
		/// </summary>
		/// <value>The lista controllo result.</value>
		public OperationResultControlDescriptor ListaControlloResult { get; protected set; }

		/// <summary>
		/// Initializes a new instance of the <see cref="DocumentMorphingManager"/> class.
		/// </summary>
		public DocumentMorphingManager()
		{
		}

		/// <summary>
		/// Called when [init].
		/// </summary>
		public override void OnInit()
		{
			// Base initialisation runs first; the handlers and options below are then set on the
			// descriptor properties it exposes.
			base.OnInit();
			TesteSimulazione.CurrentPositionChanged = TesteSimulazione_CurrentPositionChanged;
			ProprietaDestinazione.BrowserFilter = ProprietaDestinazione_BrowserFilter;

			// The simulation grid allows no added or deleted rows; edits pass through
			// RigheSimulazione_BeforeDataEdit, which is empty here and can be overridden.
			RigheSimulazione.BeforeDataEdit = RigheSimulazione_BeforeDataEdit;
			RigheSimulazione.AllowAddNew = false;
			RigheSimulazione.AllowDelete = false;
			// This detail item name is only a starting value: RigheSelezione_OnDetailGetEntity
			// switches it for each row between "DettagliMovimentazioneDepADep" and
			// "DettagliMovimentazione".
			RigheSelezione.DetailItemName = "DettagliMovimentazioneDepADep";
			RigheSelezione.OnDetailGetEntity = RigheSelezione_OnDetailGetEntity;
			RigheSelezione.OnDetailClose = RigheSelezione_OnDetailClose;
			RigheSelezione.AllowDelete = false;

			// Both numbering lookups share one filter, which restricts by the year of the
			// application date and, for customer or supplier orders, excludes manual numbering.
			ClasseNumerazione.BrowserFilter = ClasseNumerazione_BrowserFilter;
			ClasseNumerazioneDefault.BrowserFilter = ClasseNumerazione_BrowserFilter;
			// Criteria are offered only for the current TipoDocumentoOrigine.
			CriterioTrasformazione.BrowserFilter = CriterioTrasformazione_BrowserFilter;
			CriterioTrasformazione.ViewName = "CriteriTrasformazione";

			// The four agent lookups share one filter that, when validity dates are managed, hides
			// agents whose end of validity is before the application date.
			IdAgenteCapoArea.BrowserStart = UIUtility.BrowserStartAnagrafiche;
			IdAgenteCapoArea.BrowserFilter = IdAgenteCapoArea_BrowserFilter;
			IdAgenteCapoArea.ViewName = "AnagraficaAgenti";

			IdAgente2.BrowserStart = UIUtility.BrowserStartAnagrafiche;
			IdAgente2.BrowserFilter = IdAgenteCapoArea_BrowserFilter;
			IdAgente2.ViewName = "AnagraficaAgenti";

			IdCapoArea1.BrowserStart = UIUtility.BrowserStartAnagrafiche;
			IdCapoArea1.BrowserFilter = IdAgenteCapoArea_BrowserFilter;
			IdCapoArea1.ViewName = "AnagraficaAgenti";

			IdCapoArea2.BrowserStart = UIUtility.BrowserStartAnagrafiche;
			IdCapoArea2.BrowserFilter = IdAgenteCapoArea_BrowserFilter;
			IdCapoArea2.ViewName = "AnagraficaAgenti";

			// The carrier filter checks validity against DataDocumentoInput rather than the
			// application date.
			IdVettore.ViewName = "AnagraficaVettori";
			IdVettore.BrowserStart = UIUtility.BrowserStartAnagrafiche;
			IdVettore.BrowserFilter = IdVettore_BrowserFilter;

			IdAnagrafica.ViewName = "AnagraficaClienti";
			IdAnagrafica.BrowserStart = UIUtility.BrowserStartAnagrafiche;

			// Selecting a row of the positive outcome opens the generated document instead of
			// closing the window.
			EsitoResult.PositiveControlDescriptor.UserSelect = PositiveControlDescriptor_UserSelect;

			OnInit_Commesse();
		}

		/// <summary>
		/// Called when [data loaded].
		/// </summary>
		protected override void OnDataLoaded()
		{
			// A stored TabellaSelezioni means data from an earlier run are present, so
			// DaRicalcolare keeps its loaded value; without one the selection must be built again,
			// so the flag is forced to true.
			base.OnDataLoaded();
			if (!string.IsNullOrWhiteSpace(Entity.TabellaSelezioni))
			{
				Entity.DaRicalcolare = Entity.DaRicalcolare;
			}
			else
			{
				Entity.DaRicalcolare = true;
			}
			// Destination lookup views are set here only outside "Filtri"; in "Filtri" they are
			// set when CriterioTrasformazione changes in OnDataChanged.
			if (Entity.CurrentState != "Filtri")
				ImpostaViewNameDestinazione();
			// Every load resets GeneraDocumento to true and locks the origin property field.
			Entity.GeneraDocumento = true;
			ProprietaOrigine.IsReadOnly = true;
			ImpostaViewNameOrigine();
			// Sottocommessa stays read-only while Commessa is blank; OnDataChanged applies the
			// same rule when Commessa changes.
			SottoCommessa.IsReadOnly = string.IsNullOrWhiteSpace(Entity.Commessa);
			AbilitazioneAgentiInTesta();
		}
		/// <summary>
		/// Runs after a wizard action to adjust the result views of the state just entered or,
		/// after "OpenState", to derive mReportView again, since a reopened state does not pass
		/// through the CriterioTrasformazione change handler.
		/// </summary>
		protected override void OnAfterAction(string action)
		{
			base.OnAfterAction(action);
			if (action == "NextPhase" || action == "LastPhase")
			{
				switch (Entity.CurrentState)
				{
					case "ListaControllo":
						// Positive control-list results are hidden; when the negative list is
						// missing or empty, an info message titled with ComponiDescrizione reports
						// that the check found no errors.
						ListaControlloResult.ShowPositiveResult = false;
						if (Entity.ListaControlloNegativo == null || Entity.ListaControlloNegativo.Master.IsEmpty)
						{
							MessageList messageList = new MessageList();
							messageList.Add(new MessageItem("Lista di Controllo eseguita senza errori.", -1, MessageType.Info));
							ClientCommand.ShowUserMessage(new TextItem(ComponiDescrizione(), -1), messageList);
							break;
						}
						break;
					case "Esito":
						// Enables the filter bar on the positive results only when a positive
						// outcome exists.
						if (Entity.EsitoPositivo != null)
							EsitoResult.PositiveControlDescriptor.AllowFilterBar = true;
						// The negative panel is shown only when EsitoNegativo has rows.
						if (Entity.EsitoNegativo == null || Entity.EsitoNegativo.Master.IsEmpty)
						{
							EsitoResult.ShowNegativeResult = false;
						}
						else
						{
							EsitoResult.ShowNegativeResult = true;
						}
						// ElencoIdDocGenerati holds the generated document ids in serialized form;
						// they are deserialized into the list used for printing.
						if (!string.IsNullOrWhiteSpace(Entity.ElencoIdDocGenerati))
						{
							Entity.ElencoIdDocDaStampare = SerializeHelper.DataContractDeserialize(Entity.ElencoIdDocGenerati) as List<ElencoDocumentiDaStampare>;
						}
						break;
				}
			}
			else if (action == "OpenState")
			{
				// CriterioTrasformazione 0 means no criterion, so no report name is derived.
				if (Entity.CriterioTrasformazione != 0)
					mReportView = GetRptName(Entity.TipoDocumentoDestinazione);
			}
		}

		/// <summary>
		/// Only the NextPhase step out of "Filtri" is checked; each question the user answers with
		/// No adds a warning to the returned list, and any other action returns an empty list.
		/// </summary>
		protected override MessageList OnBeforeAction(string action)
		{
			MessageList messageList = new MessageList();
			if (action == "NextPhase" && Entity.CurrentState == "Filtri")
			{
				// Changed data with an existing TabellaSelezioni would discard the earlier
				// elaboration; confirming sets DaRicalcolare and StepDataChanged.
				if (HasDataChanged && !string.IsNullOrWhiteSpace(Entity.TabellaSelezioni))
				{
					if (ClientCommand.ShowUserMessage(new TextItem("È in corso una precedente elaborazione che verrà perduta.\nSi desidera ricalcolare?", -1), UserMessageButton.YesNo) == UserMessageResult.No)
					{
						messageList.Add(new MessageItem("Operazione interrotta dall'utente", -1, MessageType.Warning));
					}
					else
					{
						Entity.DaRicalcolare = true;
						Entity.StepDataChanged = true;
					}
				}
				// The date question is skipped only for the DDTEmesso to FatturaEmessa pair; for
				// every other pair it is asked only when DataDisponibile differs from
				// DataDocumento, since && stops before the dialog when the dates match.
				if ((Entity.TipoDocumentoOrigine != TipologiaDocumento.DDTEmesso || Entity.TipoDocumentoDestinazione != TipologiaDocumento.FatturaEmessa)
					&& Entity.DataDisponibile != Entity.DataDocumento
					&& ClientCommand.ShowUserMessage(new MessageItem("La data calcolo disponibile differisce dalla data documento", -1, MessageType.Question), UserMessageButton.YesNo) == UserMessageResult.No)
				{
					messageList.Add(new MessageItem("Operazione interrotta dall'utente", -1, MessageType.Warning));
				}
				// The criteria list is built even when a warning was added above.
				Entity.CreaListaCriteriTrasformazione();
			}
			return messageList;
		}

		/// <summary>
		/// Called when [allow action].
		/// </summary>
		/// <param name="action">The action.</param>
		/// <returns>bool.</returns>
		protected override bool OnAllowAction(string action)
		{
			// Blocks going back from "Esito", jumping to the last phase from "Filtri" or
			// "ListaControllo", printing without a selected positive row, opening a state outside
			// "Filtri" and saving one in "Filtri" or "Impostazioni"; every other action is
			// allowed.
			switch (action)
			{
				case "PreviousPhase":
					return Entity.CurrentState != "Esito";
				case "LastPhase":
					return Entity.CurrentState != "Filtri"
						&& Entity.CurrentState != "ListaControllo";
				case "CMStampaDocumento":
					if (EsitoResult.PositiveControlDescriptor.CurrentItem == null) return false;
					else return true;
				case "OpenState":
					return Entity.CurrentState == "Filtri";
				case "SaveState":
					return Entity.CurrentState != "Filtri"
						&& Entity.CurrentState != "Impostazioni";
			}
			return true;
		}

		/// <summary>
		/// Called when [action].
		/// </summary>
		/// <param name="action">The action.</param>
		protected override void OnAction(string action)
		{
			// Applies the same DaRicalcolare rule as OnDataLoaded before the state is saved.
			if (action == "SaveState")
			{
				if (!string.IsNullOrWhiteSpace(Entity.TabellaSelezioni))
				{
					Entity.DaRicalcolare = Entity.DaRicalcolare;
				}
				else
				{
					Entity.DaRicalcolare = true;
				}
			}
			// Opens the article monitor for the article and depot of the current selection row,
			// computed at DataRegistrazione; without a current row nothing happens.
			if (action == "CMCruscottoArticoli")
			{
				RigaDocumentoOrigine itemSelezionato = RigheSelezione.CurrentItem as RigaDocumentoOrigine;
				if (itemSelezionato == null)
					return;

				CruscottoArticoliParamEntity param = new CruscottoArticoliParamEntity();
				param.Articolo = itemSelezionato.Articolo;
				param.Deposito = itemSelezionato.Deposito;
				param.DataCalcolo = Entity.DataRegistrazione;

				CruscottoArticoliEntity entity = mServerCommand.GetEntity<CruscottoArticoliEntity>("MonitorArticoli", param);
				ClientCommand.ShowDataView("MonitorArticoli", entity);
			}
		}

		/// <summary>
		/// Called when [data changed].
		/// </summary>
		/// <param name="e">The e.</param>
		protected override void OnDataChanged(DataChangedEventArgs e)
		{
			// Base handling runs first; the switch then reacts only to the property names listed
			// below.
			base.OnDataChanged(e);
			switch (e.Property)
			{
				case "CriterioTrasformazione":
					// A positive criterion is loaded; an invalid one returns at once, which also
					// skips setting DaRicalcolare and leaves TipoDocumentoDestinazione as it was.
					if (Entity.CriterioTrasformazione > 0)
					{
						CriteriTrasformazione crit = AlbeTorCommon.GetCriteriTrasformazione(mServerCommand.AlbeTor, Entity.CriterioTrasformazione);
						if (!crit.IsValid)
							return;

						// The destination type must be set first, because the view names,
						// numbering class and report name below all switch on it.
						Entity.TipoDocumentoDestinazione = crit.TipoDocumentoDestinazione;
						ImpostaViewNameOrigine();
						ImpostaViewNameDestinazione();
						Entity.SetCriteriTraformazione(crit);
						// The destination numbering comes from the overload that takes loaded
						// properties and leaves mProprietaDocumento alone; the origin properties
						// loaded next then supply the three availability display flags.
						mProprietaDocumentoDestinazione = AlbeTorCommon.GetProprietaDocumentoOperativo(mServerCommand.AlbeTor, UtilityGestionale.TipoFamiglia(Entity.TipoDocumentoDestinazione), Entity.ProprietaDestinazione);
						Entity.ClasseNumerazioneDestinazione = GetNumerazioneDaProprieta(mProprietaDocumentoDestinazione);
						mProprietaDocumento = AlbeTorCommon.GetProprietaDocumentoOperativo(mServerCommand.AlbeTor, UtilityGestionale.TipoFamiglia(Entity.TipoDocumentoOrigine), Entity.ProprietaOrigine);
						mReportView = GetRptName(Entity.TipoDocumentoDestinazione);
						Entity.VisualizzaDisponibile = mProprietaDocumento.VisualizzaDisponibile;
						Entity.VisualizzaPresuntoDisponibile = mProprietaDocumento.VisualizzaPresuntoDisponibile;
						Entity.VisualizzaVendibile = mProprietaDocumento.VisualizzaVendibile;
						// Default operations are built from the current NumeraDocumento,
						// RegistraDocumento, StampaDocumento and StampaSchedaTrasporto values,
						// stored on the entity, applied, and reflected in the read-only state of
						// those four fields.
						OperazioniDocumenti operazioni = new OperazioniDocumenti();
						operazioni.SetDefaultOperazioni(ImpostaOperazioniDocumentiParamEntity());
						Entity.OperazioniDocumenti = operazioni;

						Entity.SetOperazioniDocumenti(Entity.OperazioniDocumenti);
						ImpostaReadOnlyValue();
					}
					else
					{
						// Clearing the criterion clears the destination type.
						Entity.TipoDocumentoDestinazione = 0;
					}
					// Any change of criterion that reaches this point invalidates the current
					// selection.
					Entity.DaRicalcolare = true;
					break;
				case "GeneraDocumento":
					// Generating and running only the control list exclude each other: with
					// generation on, ListaControllo is locked and cleared; with it off, the four
					// output options are locked and cleared and ListaControllo becomes editable.
					if (Entity.GeneraDocumento)
					{
						NumeraDocumento.IsReadOnly = false;
						// RegistraDocumento is locked when the destination is DDTEmesso or the
						// criterion's destination is FatturaEmessa; with no criterion loaded its
						// lock is left unchanged.
						if (Entity.CriteriTrasformazioneEDI != null)
						{
							if (Entity.TipoDocumentoDestinazione == TipologiaDocumento.DDTEmesso
							|| Entity.CriteriTrasformazioneEDI.TipoDocumentoDestinazione == TipologiaDocumento.FatturaEmessa)
							{
								RegistraDocumento.IsReadOnly = true;
							}
							else
							{
								RegistraDocumento.IsReadOnly = false;
							}
						}

						StampaDocumento.IsReadOnly = false;
						ListaControllo.IsReadOnly = true;
						Entity.ListaControllo = false;
					}
					else
					{
						NumeraDocumento.IsReadOnly = true;
						Entity.NumeraDocumento = false;
						RegistraDocumento.IsReadOnly = true;
						Entity.RegistraDocumento = false;
						StampaDocumento.IsReadOnly = true;
						Entity.StampaDocumento = false;
						StampaSchedaTrasporto.IsReadOnly = true;
						Entity.StampaSchedaTrasporto = false;

						ListaControllo.IsReadOnly = false;
					}
					break;

				case "RegistraDocumento":
					// Until OperazioniDocumenti exists, as before a valid criterion is loaded, the
					// change is not propagated.
					if (Entity.OperazioniDocumenti == null)
						break;

					// Operations are recomputed with the change type, so dependent options and
					// locks follow the new RegistraDocumento value.
					Entity.OperazioniDocumenti.Imposta(ImpostaOperazioniDocumentiParamEntity(), TipoDataChanged.RegistraDocumento);
					Entity.SetOperazioniDocumenti(Entity.OperazioniDocumenti);
					ImpostaReadOnlyValue();
					break;
				case "StampaDocumento":
					if (Entity.OperazioniDocumenti == null)
						break;

					Entity.OperazioniDocumenti.Imposta(ImpostaOperazioniDocumentiParamEntity(), TipoDataChanged.StampaDocumento);
					Entity.SetOperazioniDocumenti(Entity.OperazioniDocumenti);
					ImpostaReadOnlyValue();
					break;
				// Every filter listed here affects which origin rows are selected, so a change
				// marks the selection for recalculation.
				case "DataDocumentoDa":
				case "NumeroDocumentoDa":
				case "IdAnagrafica":
				case "CategoriaCliente":
				case "NumeroDocumentoA":
				case "ProprietaOrigine":
				case "IdAgenteCapoArea":
				case "DataRegistrazioneDa":
				case "DataRegistrazioneA":
				case "DataDocumentoA":
				case "StatoDocumento":
				case "Deposito":
				case "Area":
				case "IdAgente2":
				case "IdCapoArea1":
				case "IdCapoArea2":
					Entity.DaRicalcolare = true;
					break;
				case "Commessa":
					// Sottocommessa is editable only with a Commessa; a new Commessa proposes its
					// default Sottocommessa, a blank one clears it.
					SottoCommessa.IsReadOnly = string.IsNullOrWhiteSpace(Entity.Commessa);
					if (!string.IsNullOrWhiteSpace(Entity.Commessa))
					{
						Commessa commessa = AlbeTorAnalitica.GetCommessa(mServerCommand.AlbeTor, Entity.Commessa);
						OnDataChanged_Commessa(commessa);
						break;
					}
					else
					{
						Entity.Sottocommessa = string.Empty;
						break;
					}
				case "ProprietaDestinazione":
					// Reloads the destination properties for the new value and proposes their
					// numbering class for the current destination type.
					mProprietaDocumentoDestinazione = AlbeTorCommon.GetProprietaDocumentoOperativo(mServerCommand.AlbeTor, UtilityGestionale.TipoFamiglia(Entity.TipoDocumentoDestinazione), Entity.ProprietaDestinazione);
					Entity.ClasseNumerazioneDestinazione = GetNumerazioneDaProprieta(mProprietaDocumentoDestinazione);
					break;


			}
		}

		/// <summary>
		/// Imposta operazioni documenti param entity.
		/// </summary>
		/// <returns>OperazioniDocumentiParamEntity</returns>
		protected virtual OperazioniDocumentiParamEntity ImpostaOperazioniDocumentiParamEntity()
		{
			// Describes a new destination document: not yet emitted, registered, stored in the
			// warehouse or printed, with FromPickingFatturazione set; only the four user options
			// come from the entity.
			return new OperazioniDocumentiParamEntity()
			{
				TipoDocumento = Entity.TipoDocumentoDestinazione,
				DocumentoEmesso = false,
				DocumentoRegistrato = false,
				DocumentoRegistratoMagazzino = false,
				DocumentoStampato = false,
				AggiornaValoriMagazzino = false,
				NumeraDocumento = Entity.NumeraDocumento,
				RegistraDocumento = Entity.RegistraDocumento,
				StampaDocumento = Entity.StampaDocumento,
				StampaSchedaTrasporto = Entity.StampaSchedaTrasporto,
				FromPickingFatturazione = true,
				FromOperazioniDifferite = false
			};
		}
		/// <summary>
		/// Creas the lista proprieta da ignorare.
		/// </summary>
		/// <returns>List</returns>
		protected List<string> CreaListaProprietaDaIgnorare()
		{
			// Builds a new list on each call, so a caller can change it without affecting other
			// callers.
			return new List<string>()
			{
				"Simulazione",
				"EsitoPositivo",
				"EsitoNegativo",
				"RigheDocumenti",
				"TabellaSelezioni",
				"IdTrasformazioneDocumenti"
			};
		}
		/// <summary>
		/// Gets the numerazione da proprieta.
		/// </summary>
		/// <param name="proprieta">The proprieta.</param>
		/// <returns>string</returns>
		protected string GetNumerazioneDaProprieta(string proprieta)
		{
			// Loads properties of the Accompagnatoria family for the given code and stores them in
			// mProprietaDocumento, replacing the origin properties the destination filter reads;
			// the class is ClasseOrdine for OrdineDaCliente, Bollettario for DDTEmesso,
			// SezionaleIva for FatturaEmessa and FatturaProforma, and an empty string for any
			// other destination type.
			mProprietaDocumento = AlbeTorCommon.GetProprietaDocumentoOperativo(mServerCommand.AlbeTor, TipoFamigliaDocumento.Accompagnatoria, proprieta);
			string result = string.Empty;

			switch (Entity.TipoDocumentoDestinazione)
			{
				case TipologiaDocumento.OrdineDaCliente:
					result = mProprietaDocumento.ClasseOrdine;
					break;
				case TipologiaDocumento.DDTEmesso:
					result = mProprietaDocumento.Bollettario;
					break;
				case TipologiaDocumento.FatturaEmessa:
				case TipologiaDocumento.FatturaProforma:
					result = mProprietaDocumento.SezionaleIva;
					break;
			}
			return result;
		}

		/// <summary>
		/// Same mapping as the string overload, but on properties already loaded and without
		/// changing mProprietaDocumento.
		/// </summary>
		protected string GetNumerazioneDaProprieta(ProprietaDocumentoOperativo proprieta)
		{
			string result = string.Empty;

			switch (Entity.TipoDocumentoDestinazione)
			{
				case TipologiaDocumento.OrdineDaCliente:
					result = proprieta.ClasseOrdine;
					break;
				case TipologiaDocumento.DDTEmesso:
					result = proprieta.Bollettario;
					break;
				case TipologiaDocumento.FatturaEmessa:
				case TipologiaDocumento.FatturaProforma:
					result = proprieta.SezionaleIva;
					break;
			}
			return result;
		}

		protected string GetNumerazioneDaProprietaPassivo(string proprieta)
		{
			// Uses the CicloPassivo family and also replaces mProprietaDocumento; only an
			// OrdineAFornitore destination gets a class, every other type returns an empty string.
			mProprietaDocumento = AlbeTorCommon.GetProprietaDocumentoOperativo(mServerCommand.AlbeTor, TipoFamigliaDocumento.CicloPassivo, proprieta);
			string result = string.Empty;

			if (Entity.TipoDocumentoDestinazione == TipologiaDocumento.OrdineAFornitore)
			{
				result = mProprietaDocumento.ClasseOrdine;
			}
			return result;
		}

		/// <summary>
		/// Name of the wizard, used as the title of the control-list message and at the start of
		/// the description of a saved state. Wizards with their own name override it.
		/// </summary>
		protected virtual string ComponiDescrizione()
		{
			return "Trasformazione Documenti";
		}

		/// <summary>
		/// Checks the filtri.
		/// </summary>
		/// <returns>bool</returns>
		protected virtual bool CheckFiltri()
		{
			// Returns false only when every filter still has its empty value: IdAnagrafica and the
			// four agent ids 0, blank numbers, Area, CategoriaCliente and Deposito, all four dates
			// at DateTime.MinValue and StatoDocumento still Inserito; setting any one, such as
			// DataDocumentoDa alone, makes it true.
			if ((Entity.IdAnagrafica == 0) &&
			string.IsNullOrWhiteSpace(Entity.NumeroDocumentoDa) &&
			string.IsNullOrWhiteSpace(Entity.NumeroDocumentoA) &&
			Entity.DataRegistrazioneDa == DateTime.MinValue &&
			Entity.DataRegistrazioneA == DateTime.MinValue &&
			Entity.DataDocumentoDa == DateTime.MinValue &&
			Entity.DataDocumentoA == DateTime.MinValue &&
			string.IsNullOrWhiteSpace(Entity.Area) &&
			string.IsNullOrWhiteSpace(Entity.CategoriaCliente) &&
			Entity.StatoDocumento == (int)StatoDocumenti.Inserito &&
			string.IsNullOrWhiteSpace(Entity.Deposito) &&
			Entity.Agente == 0 &&
			Entity.Agente2 == 0 &&
			Entity.CapoArea1 == 0 &&
			Entity.CapoArea2 == 0)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Imposta the name of the view.
		/// </summary>
		protected virtual void ImpostaViewNameDestinazione()
		{
			// Each handled destination type gives both numbering lookups the same view and pairs
			// it with a properties view; any other type leaves the previous views in place.
			TipologiaDocumento tipoDocumento = Entity.TipoDocumentoDestinazione;
			switch (tipoDocumento)
			{
				case TipologiaDocumento.OrdineDaCliente:
					ClasseNumerazione.ViewName = "CodClasseOrdiniAttivi";
					ClasseNumerazioneDefault.ViewName = "CodClasseOrdiniAttivi";
					ProprietaDestinazione.ViewName = "ProprietaOrdineDaCliente";
					break;
				case TipologiaDocumento.DDTEmesso:
					ClasseNumerazione.ViewName = "CodBollettariVendita";
					ClasseNumerazioneDefault.ViewName = "CodBollettariVendita";
					ProprietaDestinazione.ViewName = "ProprietaDdtEmessi";
					break;
				case TipologiaDocumento.FatturaEmessa:
					ClasseNumerazione.ViewName = "SezionaliIvaAttivi";
					ClasseNumerazioneDefault.ViewName = "SezionaliIvaAttivi";
					ProprietaDestinazione.ViewName = "ProprietaFattureEmesse";
					break;
				case TipologiaDocumento.FatturaProforma:
					ClasseNumerazione.ViewName = "SezionaliContabiliProvv";
					ClasseNumerazioneDefault.ViewName = "SezionaliContabiliProvv";
					ProprietaDestinazione.ViewName = "ProprietaFattureEmesseProvv";
					break;
				case TipologiaDocumento.OrdineAFornitore:
					ClasseNumerazione.ViewName = "CodClasseOrdiniPassivi";
					ClasseNumerazioneDefault.ViewName = "CodClasseOrdiniPassivi";
					ProprietaDestinazione.ViewName = "ProprietaOrdiniAFornitore";
					break;
				case TipologiaDocumento.OrdineLavorazione:
					ClasseNumerazione.ViewName = "CodClasseOrdiniLavTerzisti";
					ClasseNumerazioneDefault.ViewName = "CodClasseOrdiniLavTerzisti";
					ProprietaDestinazione.ViewName = "ProprietaOrdiniDiLavorazione";
					break;
				case TipologiaDocumento.BollaReso:
					ClasseNumerazione.ViewName = "CodBollettariVendita";
					ClasseNumerazioneDefault.ViewName = "CodBollettariVendita";
					ProprietaDestinazione.ViewName = "ProprietaDdtEmessiAFornitore";
					break;
				case TipologiaDocumento.FatturaDiCortesia:
					ClasseNumerazione.ViewName = "SezionaliIvaAttivi";
					ClasseNumerazioneDefault.ViewName = "SezionaliIvaAttivi";
					ProprietaDestinazione.ViewName = "ProprietaRicevuteFiscali";
					break;
				case TipologiaDocumento.RichiestaDiOffertaFornitore:
					ClasseNumerazione.ViewName = "CodClasseRichOfferteForn";
					ClasseNumerazioneDefault.ViewName = "CodClasseRichOfferteForn";
					ProprietaDestinazione.ViewName = "ProprietaRichOffertaAFornitore";
					break;
				default:
					break;
			}
		}

		protected void ImpostaViewNameOrigine()
		{
			// Unhandled origin types fall back to the OrdineDaCliente properties view, so
			// ProprietaOrigine always has a view after this call.
			switch (Entity.TipoDocumentoOrigine)
			{
				case TipologiaDocumento.RichiestaDiOffertaFornitore:
					ProprietaOrigine.ViewName = "ProprietaRichOffertaAFornitore";
					break;
				case TipologiaDocumento.OffertaDiVendita:
					ProprietaOrigine.ViewName = "ProprietaOfferteDiVendita";
					break;
				case TipologiaDocumento.OrdineDaCliente:
					ProprietaOrigine.ViewName = "ProprietaOrdineDaCliente";
					break;
				case TipologiaDocumento.DDTEmesso:
					ProprietaOrigine.ViewName = "ProprietaDdtEmessi";
					break;
				case TipologiaDocumento.FatturaEmessa:
					ProprietaOrigine.ViewName = "ProprietaFattureEmesse";
					break;
				case TipologiaDocumento.FatturaProforma:
					ProprietaOrigine.ViewName = "ProprietaFattureEmesseProvv";
					break;
				case TipologiaDocumento.OrdineLavorazione:
					ProprietaOrigine.ViewName = "ProprietaOrdiniDiLavorazione";
					break;
				case TipologiaDocumento.RapportoIntervento:
					ProprietaOrigine.ViewName = "ProprietaInterventi";
					break;
				case TipologiaDocumento.RichiestaDiAcquisto:
					ProprietaOrigine.ViewName = "ProprietaRichDiAcquisto";
					break;
				default:
					ProprietaOrigine.ViewName = "ProprietaOrdineDaCliente";
					break;
			}
		}

		protected void VisualizzaDocumento(TipologiaDocumento tipoDocumento, int idDocumento)
		{
			// Opens the card of the given document, with the card name derived from the document
			// type.
			ClientCommand.ShowCard(ItemName.GetItemName(tipoDocumento), idDocumento);
		}

		protected virtual FincatoDocumentoOperativoEntity SetFincatoSpecializzato<T>(int idDocumento, string numeroDocumento, DateTime dataDocumento) where T : FincatoDocumentoOperativoEntity
		{
			// Requests a print entity of type T for mReportView and sets both ends of the number
			// and date ranges to the one document, so the report covers just that document.
			FincatoDocumentoOperativoEntity entity = mServerCommand.GetEntity<T>(mReportView);
			entity.IdDocumento = idDocumento;
			entity.DaNumeroDocumento = numeroDocumento;
			entity.ANumeroDocumento = numeroDocumento;
			entity.DaDataDocumento = dataDocumento;
			entity.ADataDocumento = dataDocumento;
			return entity;
		}

		protected virtual FincatoDocumentoOperativoEntity SetFincatoSpecializzatoElenco<T>(string elencoIdDocGenerati) where T : FincatoDocumentoOperativoEntity
		{
			// When no report name has been derived yet, it is taken from the criterion's
			// destination type; the id list then limits the report to the generated documents.
			if (mReportView == null)
			{
				mReportView = GetRptName(Entity.CriteriTrasformazioneEDI.TipoDocumentoDestinazione);
			}
			FincatoDocumentoOperativoEntity entity = mServerCommand.GetEntity<T>(mReportView);
			entity.ElencoIdDocumento = elencoIdDocGenerati;
			return entity;
		}

		/// <summary>
		/// Gets the name of the RPT.
		/// </summary>
		/// <param name="tipoDocumento">The tipo documento.</param>
		/// <returns>string</returns>
		protected string GetRptName(TipologiaDocumento tipoDocumento)
		{
			// Destination types without a report mapped here return an empty string.
			string rptName = string.Empty;
			switch (tipoDocumento)
			{
				case TipologiaDocumento.DDTEmesso:
					rptName = "RptStampaDDTEmessi";
					break;
				case TipologiaDocumento.FatturaEmessa:
					rptName = "RptStampaFattureEmesse";
					break;
				case TipologiaDocumento.FatturaProforma:
					rptName = "RptStampaFattureEmesseProvvisorie";
					break;
				case TipologiaDocumento.OrdineDaCliente:
					rptName = "RptStampaOrdiniCliente";
					break;
				case TipologiaDocumento.OrdineAFornitore:
					rptName = "RptStampaOrdiniFornitore";
					break;
				case TipologiaDocumento.RichiestaDiOffertaFornitore:
					rptName = "RptStampaRichOffertaFornitore";
					break;
				case TipologiaDocumento.OrdineLavorazione:
					rptName = "RptStampaOrdineLavorazione";
					break;
				case TipologiaDocumento.BollaReso:
					rptName = "RptStampaDdtEmessiaFornitore";
					break;
			}
			return rptName;
		}

		protected void CheckSostituzione(List<RigaDettaglioMovimentazioneBase> dettagliInseriti, MessageList messageList)
		{
			// For each row replacing another (DettaglioSostituzione not 0), an info message is
			// added when the replaced detail is still in the list with state Unchanged; for
			// example, a row with DettaglioSostituzione 3 beside an unchanged detail number 3 adds
			// a message showing "3".
			foreach (RigaDettaglioMovimentazioneBase riga in dettagliInseriti.Where(a => a.DettaglioSostituzione != 0))
			{
				if (dettagliInseriti.Where(a => a.NrDettaglioMovimentazione == riga.DettaglioSostituzione && a.State == EntityState.Unchanged).Count() > 0)
				{
					messageList.Add(new MessageItem("Il dettaglio Nr {0} è stato sostituito ma non è stata modificata la quantità", -1, MessageType.Info, new string[] { riga.DettaglioSostituzione.ToString() }));
				}
			}
		}

		protected virtual void ImpostaReadOnlyValue()
		{
			// All four option fields are unlocked first, then locks are applied: FatturaEmessa
			// destinations cannot be registered without the Contabilita module, and each name in
			// ReadOnlyValues locks its field; OperazioniDocumenti must be set, which both callers
			// in this class ensure beforehand.
			RegistraDocumento.IsReadOnly = false;
			NumeraDocumento.IsReadOnly = false;
			StampaSchedaTrasporto.IsReadOnly = false;
			StampaDocumento.IsReadOnly = false;

			if (Entity.CriteriTrasformazioneEDI != null
				&& Entity.CriteriTrasformazioneEDI.TipoDocumentoDestinazione == TipologiaDocumento.FatturaEmessa
				&& !LicenseHelper.IsEnabled(ModuliGestionali.Contabilita))
			{
				RegistraDocumento.IsReadOnly = true;
				Entity.RegistraDocumento = false;
			}

			// Names other than the four option fields are ignored.
			foreach (string proprieta in Entity.OperazioniDocumenti.ReadOnlyValues)
			{
				switch (proprieta)
				{
					case "RegistraDocumento":
						RegistraDocumento.IsReadOnly = true;
						break;
					case "NumeraDocumento":
						NumeraDocumento.IsReadOnly = true;
						break;
					case "StampaSchedaTrasporto":
						StampaSchedaTrasporto.IsReadOnly = true;
						break;
					case "StampaDocumento":
						StampaDocumento.IsReadOnly = true;
						break;
				}
			}
		}

		private void SaveState()
		{
			// An already saved transformation (id greater than 0) keeps its description; a new one
			// is described by ComponiDescrizione, the application date and the current time before
			// the save dialog opens.
			FormatInfo formatInfo = UserContext.Current.Data();
			DocumentMorphingSaveStateEntity state = mServerCommand.GetEntity<DocumentMorphingSaveStateEntity>("DocumentMorphingSaveState");

			if (Entity.IdTrasformazioneDocumenti > 0)
			{
				state.Descrizione = Entity.DescrizioneStato;
			}
			else
			{
				state.Descrizione = string.Format("{0} del {1} ore {2}", ComponiDescrizione(), TypeExtensions.ToString(UserContext.Current.DataApplicazione, formatInfo), DateTime.Now.ToShortTimeString());
			}
			state = ClientCommand.ShowModal<DocumentMorphingSaveStateEntity>("DocumentMorphingSaveState", state);
		}

		private void OnDataChanged_Commessa(Commessa commessa)
		{
			// Proposes the default Sottocommessa of the chosen Commessa, or clears the field when
			// it has none.
			if (!string.IsNullOrWhiteSpace(commessa.SottoCommessaDefault))
			{
				Entity.Sottocommessa = commessa.SottoCommessaDefault;
			}
			else
			{
				Entity.Sottocommessa = string.Empty;
			}
		}

		private void OnInit_Commesse()
		{
			// The view is always set, but the lookup is restricted to the current Commessa only
			// when the Commesse module is licensed.
			SottoCommessa.ViewName = "SottoCommesse";
			if (LicenseHelper.IsEnabled(ModuliGestionali.Commesse))
			{
				SottoCommessa.BrowserFilter = Sottocommessa_BrowserFilter;
			}
		}

		private void Sottocommessa_BrowserFilter(BrowserFilterArg arg)
		{
			if (!string.IsNullOrWhiteSpace(Entity.Commessa))
			{
				// With a blank Commessa no filter is added and every Sottocommessa is offered.
				arg.Filters.Add(new DataParameter("CodCommessa", "CodCommessa", "ANAMatriceCommesse", DataType.String, Operator.Equal, Entity.Commessa));
			}
		}

		/// <summary>
		/// Posiiziva la finestra del documento quando arriva l'evento dall'esito
		/// </summary>
		/// <param name="arg">The arg.</param>
		protected virtual void PositiveControlDescriptor_UserSelect(UserSelectArg arg)
		{
			// Keeps the outcome window open and shows the generated document, whose id is carried
			// by the selected TestaEsitoPositivo row.
			if (arg.CurrentItem != null)
			{
				arg.CloseWindow = false;
				VisualizzaDocumento(Entity.TipoDocumentoDestinazione, ((TestaEsitoPositivo)(object)arg.CurrentItem).IdDocumento);
			}
		}
		/// <summary>
		/// Classes the numerazione_ browser filter.
		/// </summary>
		/// <param name="filters">The filters.</param>
		private void ClasseNumerazione_BrowserFilter(BrowserFilterArg filters)
		{
			// "SezionaliContabiliProvv" is filtered on CodEsercizio, every other view on Anno,
			// both with the year of the application date; only ClasseNumerazione's view is
			// checked, and ImpostaViewNameDestinazione always gives both numbering lookups the
			// same view.
			var parameters = UserContext.Current;
			if (ClasseNumerazione.ViewName != "SezionaliContabiliProvv")
			{
				filters.Filters.Add(new DataParameter("Anno", "Anno", null, DataType.Int, Operator.Equal, parameters.DataApplicazione.Year));
			}
			else
			{
				filters.Filters.Add(new DataParameter("CodEsercizio", "CodEsercizio", null, DataType.Int, Operator.Equal, parameters.DataApplicazione.Year));
			}

			// For customer and supplier orders only automatically numbered classes are offered.
			if (Entity.TipoDocumentoDestinazione == TipologiaDocumento.OrdineDaCliente || Entity.TipoDocumentoDestinazione == TipologiaDocumento.OrdineAFornitore)
			{
				filters.Filters.Add(new DataParameter("NumerazioneManuale", "NumerazioneManuale", null, DataType.Boolean, Operator.Equal, false));
			}
		}

		/// <summary>
		/// Criteris the trasformazione_ browser filter.
		/// </summary>
		/// <param name="arg">The arg.</param>
		protected virtual void CriterioTrasformazione_BrowserFilter(BrowserFilterArg arg)
		{
			// Offers only criteria whose origin type equals the wizard's TipoDocumentoOrigine.
			arg.Filters.Add(new DataParameter("DocumentoOrigine", "TipoDocumentoOrigine", "STDCriteriTrasformazioneTeste", DataType.Int, Operator.Equal, Entity.TipoDocumentoOrigine));
		}

		/// <summary>
		/// Righe the simulazione_ before data edit.
		/// </summary>
		/// <param name="arg">The arg.</param>
		protected virtual void RigheSimulazione_BeforeDataEdit(BeforeDataEditArg arg)
		{
		}

		/// <summary>
		/// Teste the simulazione_ current position changed.
		/// </summary>
		/// <param name="arg">The arg.</param>
		protected virtual void TesteSimulazione_CurrentPositionChanged(CurrentPositionArg arg)
		{

			// When a simulated header gets focus, the format info stored for the matching
			// IdDocRelationInfo is applied to the grid columns; with no stored entries or no match
			// the current formats stay.
			var testaSimulazione = arg.CurrentItem as TestaSimulazioneDocumento;
			if (Entity.ListaFormatInfo.Count > 0)
			{
				FormatInfoDocumenti itemToEdit = Entity.ListaFormatInfo.Where((FormatInfoDocumenti a) => a.IdDocRelationInfo == testaSimulazione.IdDocRelationInfo).FirstOrDefault();
				if (itemToEdit != null)
				{
					FormatInfoList["Valuta"] = itemToEdit.FormatInfoValuta;
					FormatInfoList["ValoreUnitario"] = itemToEdit.FormatInfoValoreUnitario;
					FormatInfoList["ImportoSconto"] = itemToEdit.FormatInfoValuta;
				}
			}
		}

		private void IdAgenteCapoArea_BrowserFilter(BrowserFilterArg arg)
		{
			// ForceWherePattern joins the two parameters by name with OR, so an agent qualifies
			// when its end of validity is on or after the application date or is empty.
			if (Entity.AbilitaGestioneDateValidita == true)
			{
				arg.Filters.ForceWherePattern = "(FineValidita OR FineValiditaNulla)";
				arg.Filters.Add(new DataParameter("FineValidita", "FineValidita", "STDAnagraficaAgenti", DataType.Date, Operator.GreatEqual, UserContext.Current.DataApplicazione));
				arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "STDAnagraficaAgenti", DataType.Date, Operator.Equal, null));
			}
		}

		private void IdVettore_BrowserFilter(BrowserFilterArg arg)
		{
			// Same rule as the agent filter, but validity is compared with DataDocumentoInput.
			if (Entity.AbilitaGestioneDateValidita == true)
			{
				arg.Filters.ForceWherePattern = "(DataFineValidita OR FineValiditaNulla)";
				arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", "STDAnagraficaVettori", DataType.Date, Operator.GreatEqual, Entity.DataDocumentoInput));
				arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "STDAnagraficaVettori", DataType.Date, Operator.Equal, null));
			}
		}

		private void ProprietaDestinazione_BrowserFilter(BrowserFilterArg arg)
		{
			// Nothing is filtered until origin properties are loaded.
			if (mProprietaDocumento != null)
			{

				// Destination properties must match the origin's unit value type and
				// CalcoliSuImponibile, except for OrdineAFornitore destinations or
				// RichiestaDiAcquisto origins.
				if (Entity.TipoDocumentoDestinazione != TipologiaDocumento.OrdineAFornitore && Entity.TipoDocumentoOrigine != TipologiaDocumento.RichiestaDiAcquisto)
				{
					arg.Filters.Add(new DataParameter("ValoreUnitario", "TipoValoreUnitario", "ATTProprieta", DataType.Int, Operator.Equal, mProprietaDocumento.TipoValoreUnitario));
					arg.Filters.Add(new DataParameter("CalcoliSuImponibile", "CalcoliSuImponibile", "ATTProprieta", DataType.Boolean, Operator.Equal, mProprietaDocumento.CalcoliSuImponibile));
				}
				// Accompagnatoria is forced false for DDTEmesso to FatturaEmessa and for
				// OrdineDaCliente to FatturaEmessa with IsFatturazione, true for the same pair
				// without IsFatturazione, and taken from the destination properties, when loaded,
				// for a RapportoIntervento origin.
				if ((Entity.TipoDocumentoOrigine == TipologiaDocumento.DDTEmesso && Entity.TipoDocumentoDestinazione == TipologiaDocumento.FatturaEmessa)
					|| (Entity.TipoDocumentoOrigine == TipologiaDocumento.OrdineDaCliente && Entity.TipoDocumentoDestinazione == TipologiaDocumento.FatturaEmessa && Entity.IsFatturazione))
				{
					arg.Filters.Add(new DataParameter("Accompagnatoria", "Accompagnatoria", "ATTProprieta", DataType.Boolean, Operator.Equal, false));
				}
				else if (Entity.TipoDocumentoOrigine == TipologiaDocumento.RapportoIntervento)
				{
					if (mProprietaDocumentoDestinazione != null)
						arg.Filters.Add(new DataParameter("Accompagnatoria", "Accompagnatoria", "ATTProprieta", DataType.Boolean, Operator.Equal, mProprietaDocumentoDestinazione.Accompagnatoria));
				}
				else if (Entity.TipoDocumentoOrigine == TipologiaDocumento.OrdineDaCliente && Entity.TipoDocumentoDestinazione == TipologiaDocumento.FatturaEmessa && Entity.IsFatturazione == false)
				{
					arg.Filters.Add(new DataParameter("Accompagnatoria", "Accompagnatoria", "ATTProprieta", DataType.Boolean, Operator.Equal, true));
				}
			}
		}

		protected virtual void RigheSelezione_OnDetailGetEntity(OpenDetailArg arg)
		{
			// fatturazioneDiretta is true only for criteria from OrdineDaCliente to
			// OrdineAFornitore.
			var riga = RigheSelezione.CurrentItem as RigaDocumentoOrigine;
			bool fatturazioneDiretta = Entity.CriteriTrasformazioneEDI.TipoDocumentoOrigine == TipologiaDocumento.OrdineDaCliente && Entity.CriteriTrasformazioneEDI.TipoDocumentoDestinazione == TipologiaDocumento.OrdineAFornitore;
			// A non-null message cancels opening the details and is shown in their place.
			arg.CancelMessage = GetMessaggioAbilitazioneDettagli(riga);

			if (arg.CancelMessage != null)
			{
				return;
			}

			// The key identifies the row by document and row id; a detail already edited in this
			// session is reused from mDettagliModificati, otherwise the row's morphing result is
			// read from the server.
			mDettagliModificatiKey = new DettagliModificati(riga.IdDocumento, riga.IdRiga);
			mRigaDocumentoMorphingResult = null;

			mKey = mDettagliModificati.Keys.FirstOrDefault(a => a.IdDoc == mDettagliModificatiKey.IdDoc && a.IdRiga == mDettagliModificatiKey.IdRiga);
			if (mKey != null)
			{
				mRigaDocumentoMorphingResult = mDettagliModificati[mKey];
			}
			if (mKey == null)
			{
				mRigaDocumentoMorphingResult = AlbeTorCommon.GetRigaDocumentoMorphingResult
				(
					(EDIAbstractFactoryBase)mServerCommand.AlbeTor
					, riga.IdDocumento
					, riga.IdRiga
					, Entity.TipoDocumentoOrigine
					, Entity.IdTrasformazioneDocumenti
					, fatturazioneDiretta
				);
			}
			// Details open only for a valid result; their parameters join it with the row's
			// QuantitaEvadibile, the wizard's detail and availability options and the row and
			// availability dates.
			if (mRigaDocumentoMorphingResult.IsValid)
			{
				mParametriDettagli = Entity.GeneraParametriDettagli
				(
					mRigaDocumentoMorphingResult
					, riga.QuantitaEvadibile
					, Entity.DettagliMovimentazioneObbligatori
					, Entity.ScaricaDettagliAutomatici
					, Entity.CaricaDettagliAutomatici
					, Entity.VisualizzaDisponibile
					, Entity.VisualizzaPresuntoDisponibile
					, Entity.VisualizzaVendibile
					, Entity.TipoIndiceScaricoAutomatico
					, riga.DataRegistrazione
					, riga.DataDocumento
					, Entity.DataDisponibile
					);
				// Depot-to-depot movements use their own detail view.
				if (mParametriDettagli.Causale1_MovimentoDaDepositoADeposito)
				{
					RigheSelezione.DetailItemName = "DettagliMovimentazioneDepADep";
				}
				else
				{
					RigheSelezione.DetailItemName = "DettagliMovimentazione";
				}


				// The modal entity is pointed at the wizard's temporary detail table, and the
				// variant category codes travel as the client parameter.
				DettagliMovimentazioneModalEntity entityModalTempTable = mServerCommand.GetEntity<DettagliMovimentazioneModalEntity>("DettagliMovimentazione", mParametriDettagli);
				entityModalTempTable.TabellaTemporaneaDettagliMovimentazione = Entity.TabellaDettagliMovimentazione;
				arg.InputEntity = entityModalTempTable;
				arg.ClientParam = entityModalTempTable.CodiciCategorieVarianti;
			}
		}
		protected virtual void RigheSelezione_OnDetailClose(object result)
		{
			// Uses the key, result and parameters that RigheSelezione_OnDetailGetEntity stored for
			// this row; a null, non-list or empty result changes nothing.
			var riga = RigheSelezione.CurrentItem as RigaDocumentoOrigine;
			List<RigaDettaglioMovimentazioneBase> rowsGestiti = result as List<RigaDettaglioMovimentazioneBase>;
			if (rowsGestiti != null && rowsGestiti.Count() > 0)
			{
				// Any earlier cache entry for this row is removed first, so the cache keeps one
				// entry per document and row holding the latest details.
				if (mKey != null && mDettagliModificati.ContainsKey(mKey))
				{
					mDettagliModificati.Remove(mKey);
				}

				mRigaDocumentoMorphingResult.DettagliMovimentazione = rowsGestiti;

				mDettagliModificati.Add(mDettagliModificatiKey, mRigaDocumentoMorphingResult);

				// A row whose details were edited is marked selected.
				riga.IsSelected = TempTableColumnIsSelected.Selected;

				// In depot-to-depot moves only the rows with FlagQtaDisponibile Negativo count,
				// e.g. an outgoing row of 4 and an incoming row of 4 give 4, not 8; otherwise
				// every row's quantities are summed into the three row totals.
				if (Entity.ModificaQtaRigaQtaDettagli)
				{
					if (mParametriDettagli.Causale1_MovimentoDaDepositoADeposito)
					{
						riga.QuantitaEvadibile = rowsGestiti.Where(a => a.FlagQtaDisponibile == Segno.Negativo).Sum(a => a.QtaDettaglio);
					}
					else
					{
						riga.QuantitaEvadibile = rowsGestiti.Sum(a => a.QtaDettaglio);
						riga.QuantitaNonFatturata = rowsGestiti.Sum(a => a.QtaNonFatturata);
						riga.QuantitaNonFatturataBase = rowsGestiti.Sum(a => a.QtaNonFatturataBase);
					}
				}

				// Replacement checks run on the edited details, and any findings are shown in one
				// warning message.
				MessageList messaggi = new MessageList();
				CheckSostituzione(rowsGestiti, messaggi);
				if (messaggi.Count > 0)
				{
					ClientCommand.ShowUserMessage(new TextItem("Attenzione:", -1), messaggi);
				}
			}
		}

		protected virtual MessageItem GetMessaggioAbilitazioneDettagli(RigaDocumentoOrigine riga)
		{
			// Details are refused in Fatturazione Ordini and for articles managed by neither
			// details, locations nor variants; a null row or an allowed row returns null.
			if (riga != null)
			{
				if (Entity.IsFatturazione)
				{
					return new MessageItem("Impossibile visualizzare i dettagli in Fatturazione Ordini.", -1);
				}

				if (!riga.GestitoDettagliOrUbicazioni && !riga.GestitoVarianti)
				{
					return new MessageItem("Impossibile visualizzare i dettagli: articolo non gestito a dettagli o varianti.", -1);
				}
			}
			return null;
		}

		private void AbilitazioneAgentiInTesta()
		{
			// The three extra agent fields are editable only when agents are managed in the
			// document header.
			IdAgente2.IsReadOnly = !Entity.GestioneAgentiinTesta;
			IdCapoArea1.IsReadOnly = !Entity.GestioneAgentiinTesta;
			IdCapoArea2.IsReadOnly = !Entity.GestioneAgentiinTesta;
		}
	}
}
