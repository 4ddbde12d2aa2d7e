/*
 * Drives the client side of an MRP wizard. OnInit creates the shared WizardCommand, sets lookup
 * views and filters, and wires the grid and outcome handlers. Entity property changes reach
 * OnDataChanged, which either marks the analysis for recalculation or calls the AbilitaControlli
 * helpers that toggle read-only state; OnDataLoaded runs the same helpers once for the loaded
 * values. Edits in the proposal and requirement grids reach OnDataSlaveChanged, which spreads
 * selection and quantity across RigheProposteList, RigheFabbisogniList and
 * RigheProposteLavorazioniList inside RunWithoutNotification. Opening and closing a proposal's
 * movement detail is a pair of calls that share the mKeyProposte, mDettagliModificatiKeyProposte
 * and mRigaPropostaResult fields, so a close must follow the open of the same row.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.Magazzino;
using Pellarex.Produzione;
using Pellarex.DistintaBase;

namespace Pellarex.ProduzioneAvanzata
{
	public class MRPManager : AnalisiFabbisogniBaseManager
	{
		/// <summary>
		/// Created in OnInit. Every GetEntity call in this class goes through it, and its AlbeTor
		/// is passed to the revision, document-property and proposal-detail lookups.
		/// </summary>
		private WizardCommand mServerCommand;
		/// <summary>
		/// Detail result for the proposal whose movement detail is open.
		/// RigheProposte_OnDetailGetEntity takes it from the cache or from the server, and
		/// RigheProposte_OnDetailClose replaces its DettagliMovimentazione and stores it back in
		/// the cache.
		/// </summary>
		private RigaDocumentoAnalisiFabbisogniResult mRigaPropostaResult;
		/// <summary>
		/// Existing cache key found for the opened proposal id, or null when that id has no cached
		/// details yet. On close it is used to remove the old entry before the new one is added.
		/// </summary>
		private DettagliModificatiProposte mKeyProposte;
		/// <summary>
		/// New key built from the opened proposal id. On close the cache entry is re-added under
		/// this key.
		/// </summary>
		private DettagliModificatiProposte mDettagliModificatiKeyProposte;
		/// <summary>
		/// Parameters last built by Entity.GeneraParametriDettagliProposte for the detail dialog of
		/// the current proposal row.
		/// </summary>
		private ParametriDettagliAnalisiFabbisogni mParametriDettagliProposte;

		/// <summary>
		/// Explicit cast of the base mEntity, so it throws InvalidCastException if the manager is
		/// bound to an entity that is not an MRPEntity.
		/// </summary>
		public MRPEntity Entity
		{
			get { return (MRPEntity)mEntity; }
		}

		/// <summary>
		/// Controls ending in _OP belong to the production-order filters and are switched as a
		/// group by AbilitaControlli_OP. Controls ending in _AS belong to stock replenishment and
		/// are switched by AbilitaControlli_AS.
		/// </summary>
		public ControlDescriptor OrdiniProduzione { get; protected set; }

		public CodeControlDescriptor ArticoloDa_OP { get; protected set; }

		public CodeControlDescriptor ArticoloA_OP { get; protected set; }

		public ControlDescriptor ConsideraRevisioni_OP { get; protected set; }

		public CodeControlDescriptor IdRevisioneProdottoFinito_OP { get; protected set; }

		public CodeControlDescriptor Deposito_OP { get; protected set; }

		public CodeControlDescriptor ClasseOrdine_OP { get; protected set; }

		public ControlDescriptor ApprovvigionamentoScorte { get; protected set; }

		public CodeControlDescriptor Articoli_AS { get; protected set; }

		public CodeControlDescriptor Deposito_AS { get; protected set; }

		public ControlDescriptor Opzioni_AS { get; protected set; }

		public ControlDescriptor GeneraOrdiniProduzioneInterna { get; protected set; }

		public ControlDescriptor RaggruppaFasiEsterneConsequenzialiPerTerzista { get; protected set; }

		public ControlDescriptor GeneraOrdiniFornitore { get; protected set; }

		public ControlDescriptor GeneraRichiestaAcquisto { get; protected set; }

		/// <summary>
		/// Proposal rows produced by the analysis. OnInit disables adding and deleting rows, and
		/// its handlers manage the movement detail, the supplier lookup and edit blocking.
		/// </summary>
		public GridControlDescriptor RigheProposte { get; protected set; }

		public CodeControlDescriptor RigheProposte_RagioneSociale { get; protected set; }

		public CodeControlDescriptor RigheProposte_Commessa { get; protected set; }

		public CodeControlDescriptor RigheProposte_Sottocommessa { get; protected set; }

		public CodeControlDescriptor RigheProposte_CentroDiCosto { get; protected set; }

		public CodeControlDescriptor RigheProposte_SottoCentroDiCosto { get; protected set; }

		/// <summary>
		/// Under-stock selection rows. RigheSelezioneSottoScorta_BeforeDataEdit allows the
		/// IdRevisione column to be edited only on rows whose production item type is Strutturale.
		/// </summary>
		public GridControlDescriptor RigheSelezioneSottoScorta { get; protected set; }

		public CodeControlDescriptor RigheSelezioneSottoScorta_IdRevisioneSemilavorato { get; protected set; }

		/// <summary>
		/// OnInit hides the NessunaNettifica value, so the user has to pick an actual netting type
		/// for stock replenishment.
		/// </summary>
		public ComboControlDescriptor TipoNettificaApprovvigionamentoScorte { get; protected set; }

		public CodeControlDescriptor CodiceProprietaOLT { get; protected set; }

		public CodeControlDescriptor CodiceProprietaOF { get; protected set; }

		public CodeControlDescriptor CodiceProprietaRDA { get; protected set; }

		public ControlDescriptor RaggruppaPerDeposito { get; protected set; }

		public ComboControlDescriptor TipoApprovigionamentoSottoscorta { get; protected set; }

		/// <summary>
		/// Outcome list shown after generation. OnInit hooks its positive rows to
		/// Esito_PositiveControlDescriptor_UserSelect, which opens the generated document.
		/// </summary>
		public OperationResultControlDescriptor Esito { get; protected set; }

		public CodeControlDescriptor CalendarioFabbrica { get; protected set; }

		public SelectFileControlDescriptor SelezioneFile { get; protected set; }

		public ControlDescriptor AbilitaChekEsportazione { get; protected set; }

		public ControlDescriptor DescrizionePianoProduzione { get; protected set; }

		public ControlDescriptor GeneraGantt { get; protected set; }

		/// <summary>
		/// The constructor does nothing; all setup happens in OnInit.
		/// </summary>
		public MRPManager()
			: base()
		{

		}

		/// <summary>
		/// Cache of movement details the user edited, one entry per proposal id. Entries are found
		/// with FirstOrDefault on IdProposta, so the lookup does not depend on how
		/// DettagliModificatiProposte instances compare as dictionary keys.
		/// </summary>
		protected Dictionary<DettagliModificatiProposte, RigaDocumentoAnalisiFabbisogniResult> mDettagliModificatiProposte = new Dictionary<DettagliModificatiProposte, RigaDocumentoAnalisiFabbisogniResult>();
		#region Metodi di inizializzazione
		public override void OnInit()
		{
			base.OnInit();

			// associamo all'oggetto ServerCommand l'oggetto WizardCommand. Questo oggetto permette di concatenare le chiamate necessarie per 
			// Analisi Fabbisogni in un'unica command. Infatti lla fine di ogni metodo viene chiamato il metodo NextState che attende che 
			// tutte le chiamate facciano beginInvokeServer per poi lanciare l'esecuzione dell'unica command sul server
			mServerCommand = CreateCommand<WizardCommand>();

			//Filtra su oridini di produzione / ordiniFornitori per Articolo da / a
			ArticoloDa_OP.ViewName = "AnagraficaArticoli";
			ArticoloDa_OP.BrowserFilter = Articoli_BrowserFilter;
			ArticoloA_OP.ViewName = "AnagraficaArticoli";
			ArticoloA_OP.BrowserFilter = Articoli_BrowserFilter;
			IdRevisioneProdottoFinito_OP.ViewName = "RevisioneDistintaBase";
			Deposito_OP.ViewName = "Depositi";

			//Filtra su apprvore scorte per Articolo da / a
			Articoli_AS.ViewName = "AnagraficaArticoli";
			// Articoli_AS_BrowserFilter adds the validity-date restriction to the article lookup
			// only when date validity management is enabled.
			Articoli_AS.BrowserFilter = Articoli_AS_BrowserFilter;
			Deposito_AS.ViewName = "Depositi";

			// Fa nascondere la radio button 'Non Valorizzato'
			TipoApprovigionamentoSottoscorta.HiddenValues.Add((int)TipoApprovvigionamentoSottoscorta.Nessuno);

			// Filtra la classe degli ordini generati da produzione
			ClasseOrdine_OP.ViewName = "CodClasseOrdiniProduzione";

			//Filtra le proprietà utilizzate per la creazione dei documenti in uscita
			CodiceProprietaOLT.ViewName = "ProprietaOrdiniDiLavorazione";
			CodiceProprietaOF.ViewName = "ProprietaOrdiniAFornitore";
			CodiceProprietaRDA.ViewName = "ProprietaRichDiAcquisto";

			// The detail view of a proposal row uses the
			// DettagliMovimentazioneAnalisiFabbisogniProposta item. Its input comes from
			// RigheProposte_OnDetailGetEntity and its result goes to RigheProposte_OnDetailClose.
			RigheProposte.AllowAddNew = false;
			RigheProposte.AllowDelete = false;
			RigheProposte.DetailItemName = "DettagliMovimentazioneAnalisiFabbisogniProposta";
			RigheProposte.OnDetailGetEntity = RigheProposte_OnDetailGetEntity;
			RigheProposte.OnDetailClose = RigheProposte_OnDetailClose;
			RigheProposte.CurrentPositionChanged = RigheProposte_CurrentPositionChanged;
			// Blocks edits on rows generated by external processing; see
			// RigheProposte_BeforeDataEdit.
			RigheProposte.BeforeDataEdit = RigheProposte_BeforeDataEdit;

			RigheProposte_RagioneSociale.ViewName = "AnagraficaFornitori";
			RigheProposte_RagioneSociale.BrowserFilter = RigheProposte_RagioneSociale_BrowserFilter;
			RigheProposte_Commessa.ViewName = "Commesse";
			RigheProposte_Sottocommessa.ViewName = "SottoCommesse";
			RigheProposte_Sottocommessa.BrowserFilter = RigheProposte_Sottocommessa_BrowserFilter;
			RigheProposte_CentroDiCosto.ViewName = "CentriCosto";
			RigheProposte_SottoCentroDiCosto.ViewName = "SottoCentriDiCosto";
			RigheProposte_SottoCentroDiCosto.BrowserFilter = RigheProposte_SottoCentroDiCosto_BrowserFilter;

			RigheSelezioneSottoScorta.AllowAddNew = false;
			RigheSelezioneSottoScorta.AllowDelete = false;
			RigheSelezioneSottoScorta.BeforeDataEdit = RigheSelezioneSottoScorta_BeforeDataEdit;
			RigheSelezioneSottoScorta_IdRevisioneSemilavorato.ViewName = "RevisioneDistintaBase";
			RigheSelezioneSottoScorta_IdRevisioneSemilavorato.BrowserFilter = RigheSelezioneSottoScorta_IdRevisioneSemilavorato_BrowserFilter;

			// Filtra le opzioni di nettifica dello stato di approvigionamento scorte
			TipoNettificaApprovvigionamentoScorte.HiddenValues.Add((int)TipoNettifica.NessunaNettifica);

			// Calendario Fabbrica
			CalendarioFabbrica.ViewName = "CalendarioFabbrica";

			// Clicking a positive outcome row opens the generated document, and the handler keeps
			// the window open.
			Esito.PositiveControlDescriptor.UserSelect = Esito_PositiveControlDescriptor_UserSelect;

			// The Gantt target is chosen with a save dialog limited to .mpp files.
			SelezioneFile.DialogType = DialogType.SaveFile;
			SelezioneFile.Filter = "File Project (*.mpp)|*.mpp";
		}

		/// <summary>
		/// Brings the read-only state of each control in line with the loaded values, using the
		/// same helpers OnDataChanged calls for single edits. Column visibility is decided here
		/// because it depends on GestioneRevisioni of the loaded entity.
		/// </summary>
		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();
			AbilitaControlli_OP();
			AbilitaControlli_AS();
			AbilitaControlliDeposito();
			AbilitaControlliOutput();

			AbilitaControlliSalvataggioPianoProduzione();
			GeneraOrdiniProduzioneInterna.IsReadOnly = !Entity.GeneraOrdiniProduzioneInterna;
			// Grouping consecutive external phases by subcontractor stays editable only while both
			// internal production orders and orders for external phases are enabled. OnDataChanged
			// repeats this rule when either flag changes.
			RaggruppaFasiEsterneConsequenzialiPerTerzista.IsReadOnly = !Entity.GeneraOrdiniProduzioneInterna || !Entity.GeneraOrdiniLavorazionePerFasiEsterne;

			// Limits the revision lookup to base bills of materials whose code equals
			// ArticoloDa_OP; with no article set, the lookup is unfiltered.
			IdRevisioneProdottoFinito_OP.BrowserFilter = IdRevisioneProdottoFinito_OP_BrowserFilter;

			ImpostaVisibilitaColonneSelezioneAS();
			ImpostaVisibilitaColonneProposte();
		}
		#endregion

		#region Metodi da MasterDetailManager
		/// <summary>
		/// Enables context and wizard actions from the current grid rows and the wizard state.
		/// Document and bill-of-materials views require a current row with a non-zero document type
		/// or bill-of-materials id.
		/// </summary>
		protected override bool OnAllowAction(string action)
		{
			RigaPropostaAnalisiFabbisogni currentProposta = RigheProposte.CurrentItem as RigaPropostaAnalisiFabbisogni;
			RigaSelezioneSottoScorta currentFabbSottoSco = RigheSelezioneSottoScorta.CurrentItem as RigaSelezioneSottoScorta;
			switch (action)
			{
				case "CMVisualizzaDocumentoProposta":
					return (currentProposta != null && currentProposta.TipoDocumento != 0);
				case "CMVisualizzaDistintaBaseProposta":
					return (currentProposta != null && currentProposta.IdDistintaSemilavorato != 0);
				case "CMVisualizzaDistintaBaseApprovvigionamentoScorte":
					return (currentFabbSottoSco != null && currentFabbSottoSco.IdDistintaBase != 0);
				case "ExportProject":
				case "ImportProject":
					// Gantt export and import are allowed only in the Simulazione state.
					return Entity.CurrentState == "Simulazione";
				case "NextPhase":
					// In Simulazione, moving on is blocked when there are no proposals at all but
					// netting details were used. Every other state allows it.
					if (Entity.CurrentState == "Simulazione" && Entity.RigheProposteList.Count == 0 && !Entity.RigheDettagliUtilizzatiInNettifica.IsEmpty)
						return false;
					return true;
				case "LastPhase":
					// The && binds tighter than ||, so besides the base rule this needs either the
					// Simulazione state, or a template-based run that already has requirement rows
					// loaded.
					return base.OnAllowAction(action) && (Entity.CurrentState == "Simulazione" || Entity.FromTemplate && (Entity.RigheFabbisogni != null));
			}

			return base.OnAllowAction(action);
		}

		protected override void OnAction(string action)
		{
			base.OnAction(action);
			// Both current rows are read once here. Each case dereferences only the row it works
			// on.
			RigaSelezioneSottoScorta currentSelezioneSottoScorta = RigheSelezioneSottoScorta.CurrentItem as RigaSelezioneSottoScorta;
			RigaPropostaAnalisiFabbisogni currentProposta = RigheProposte.CurrentItem as RigaPropostaAnalisiFabbisogni;
			switch (action)
			{
				case "CMCruscottoArticoliSelezioneApprovvigionamentoScorte":
					CruscottoArticoliParamEntity cruscottoArticoliParam = new CruscottoArticoliParamEntity();
					cruscottoArticoliParam.Articolo = currentSelezioneSottoScorta.Articolo;
					cruscottoArticoliParam.Deposito = currentSelezioneSottoScorta.Deposito;
					cruscottoArticoliParam.DataCalcolo = Entity.DataCalcolo;
					// The item monitor entity is built on the server from item, depot and
					// calculation date, then shown as a data view. The proposal case below does
					// the same using the proposal's child item.
					CruscottoArticoliEntity cruscottoArticoli = mServerCommand.GetEntity<CruscottoArticoliEntity>("MonitorArticoli", cruscottoArticoliParam);
					ClientCommand.ShowDataView("MonitorArticoli", cruscottoArticoli, null, null);
					break;
				case "CMVisualizzaDocumentoProposta":
					// Only customer orders, MPS analyses and production orders open a card; any
					// other document type does nothing.
					switch (currentProposta.TipoDocumento)
					{
						case TipologiaDocumento.OrdineClienteLavoroImpegnata:
							ClientCommand.ShowCard("OrdiniCliente", currentProposta.IdDocumento);
							break;
						case TipologiaDocumento.AnalisiPrevisionaleFabbisogni:
							ClientCommand.ShowCard("MPS", currentProposta.IdDocumento);
							break;
						case TipologiaDocumento.PFOrdProd:
							ClientCommand.ShowCard("OrdineProduzione", currentProposta.IdDocumento);
							break;
					}
					break;
				case "CMCruscottoArticoliProposta":
					CruscottoArticoliParamEntity param = new CruscottoArticoliParamEntity();
					param.Articolo = currentProposta.CodiceFiglio;
					param.Deposito = currentProposta.Deposito;
					param.DataCalcolo = Entity.DataCalcolo;
					CruscottoArticoliEntity cruscottoArticoliEntity = mServerCommand.GetEntity<CruscottoArticoliEntity>("MonitorArticoli", param);
					ClientCommand.ShowDataView("MonitorArticoli", cruscottoArticoliEntity, null, null);
					break;
				case "CMVisualizzaDistintaBaseProposta":
					VisualizzaDistintaBase(currentProposta.IdDistintaSemilavorato, currentProposta.CodiceFiglio);
					break;
				case "CMVisualizzaDistintaBaseApprovvigionamentoScorte":
					VisualizzaDistintaBase(currentSelezioneSottoScorta.IdDistintaBase, currentSelezioneSottoScorta.Articolo);
					break;
				case "ExportProject":
					// The file is opened with Process.Start only after the user confirmed the
					// export modal, which is also what writes Entity.PercorsoNomeFile.
					if(EsportaProject())
					{
						System.Diagnostics.Process.Start(Entity.PercorsoNomeFile);
					}
					break;
				case "ImportProject":
					ImportaProject();
					break;
			}
		}

		/// <summary>
		/// Filter edits set DaRicalcolare so the analysis is recomputed. Output-option edits only
		/// change which controls are editable.
		/// </summary>
		protected override void OnDataChanged(DataChangedEventArgs e)
		{
			base.OnDataChanged(e);
			switch (e.Property)
			{
				case "ArticoloDa_OP":
					// With revisions considered and a start article set, the revision field opens
					// and is filled with the article's revision from the server, or 0 when the
					// returned info is not valid. Otherwise the field is locked and its value left
					// as it is.
					if (Entity.ConsideraRevisioni_OP && !string.IsNullOrWhiteSpace(Entity.ArticoloDa_OP))
					{
						IdRevisioneProdottoFinito_OP.IsReadOnly = false;
						DistintaBaseInfo info = Pellarex.DistintaBase.AlbeTorDistintaBase.GetRevisioneDistintaBase(mServerCommand.AlbeTor, Entity.ArticoloDa_OP);
						if (info.IsValid)
						{
							Entity.IdRevisioneProdottoFinito_OP = info.IdRevisione;
						}
						else
						{
							Entity.IdRevisioneProdottoFinito_OP = 0;
						}
					}
					else
					{
						IdRevisioneProdottoFinito_OP.IsReadOnly = true;
					}
					Entity.DaRicalcolare = true;
					break;
				case "ConsideraRevisioni_OP":
					GestisciAbilitazioneRevisione_OP();
					Entity.DaRicalcolare = true;
					break;
				// Each of these filter and grouping properties only marks the analysis for
				// recalculation.
				case "ArticoloDa_AS":
				case "DataRegistrazioneA_OP":
				case "DataRegistrazioneDa_OP":
				case "DataPresuntaConsegnaDa_OP":
				case "DataPresuntaConsegnaA_OP":
				case "StatoDocumento_OP":
				case "NumeroDocumentoDa_OP":
				case "RaggruppaPerDeposito":
				case "NumeroDocumentoA_OP":
				case "Deposito_OP":
				case "DepositoWIP_OP":
				case "Descrizione_OP":
				case "Descrizione_AS":
				case "ArticoloA_OP":
				case "ArticoloA_AS":
				case "CausaleAnalitica":
					Entity.DaRicalcolare = true;
					break;
				case "OrdiniProduzione":
					AbilitaControlli_OP();
					Entity.DaRicalcolare = true;
					break;
				case "ApprovvigionamentoScorte":
					AbilitaControlli_AS();
					Entity.DaRicalcolare = true;
					break;

				case "GeneraOrdiniFornitore":
				case "GeneraRichiestaAcquisto":
					// Supplier orders and purchase requests exclude each other;
					// AbilitaControlliOutput locks one while the other is set.
					AbilitaControlliOutput();
					break;
				case "GeneraOrdiniLavorazioneTerzista":
					// The subcontractor order property code stays editable while either
					// subcontractor orders or orders for external phases are enabled.
					CodiceProprietaOLT.IsReadOnly = !Entity.GeneraOrdiniLavorazioneTerzista && !Entity.GeneraOrdiniLavorazionePerFasiEsterne;
					break;
				case "GeneraOrdiniProduzioneInterna":
					GeneraOrdiniProduzioneInterna.IsReadOnly = !Entity.GeneraOrdiniProduzioneInterna;
					RaggruppaFasiEsterneConsequenzialiPerTerzista.IsReadOnly = !Entity.GeneraOrdiniProduzioneInterna || !Entity.GeneraOrdiniLavorazionePerFasiEsterne;
					break;
				case "GeneraOrdiniLavorazionePerFasiEsterne":
					RaggruppaFasiEsterneConsequenzialiPerTerzista.IsReadOnly = !Entity.GeneraOrdiniProduzioneInterna || !Entity.GeneraOrdiniLavorazionePerFasiEsterne;
					CodiceProprietaOLT.IsReadOnly = !Entity.GeneraOrdiniLavorazioneTerzista && !Entity.GeneraOrdiniLavorazionePerFasiEsterne;
					break;
				case "ConsideraCriterioApprovigionamentoArticolo":
					Entity.DaRicalcolare = true;
					break;
				case "Deposito_AS":
					AbilitaControlliDeposito();
					Entity.DaRicalcolare = true;
					break;
				case "ConsideraCriterioAS":
					// The criterion is set to ArrotondamentoOrdinatoMinimoMultiplo whether the
					// flag is being turned on or off. While the flag is on, the combo is locked.
					TipoApprovigionamentoSottoscorta.IsReadOnly = Entity.ConsideraCriterioAS;
					Entity.CriterioApprovigionamentoAS = TipoApprovvigionamentoSottoscorta.ArrotondamentoOrdinatoMinimoMultiplo;
					Entity.DaRicalcolare = true;
					break;
				case "SalvaPianoProduzione":
					AbilitaControlliSalvataggioPianoProduzione();
					break;
				case "GeneraGantt":
					AbilitaControlliSalvataggioPianoProduzione();
					break;
				case "PercorsoNomeFile":
					// Keeps the overwrite flag in line with whether the chosen Gantt file already
					// exists.
					AbilitaSovrascriviFile();
					break;
				default:
					break;
			}
		}

		protected override MessageList OnBeforeAction(string action)
		{
			// The base may return null, so an empty list is put in its place; this lets the cases
			// below add errors without checking.
			MessageList messages = base.OnBeforeAction(action);

			if (messages == null)
				messages = new MessageList();

			switch (action)
			{
				case "LastPhase":
					if (Entity.CurrentState == "Simulazione")
					{
						// Fires only when no proposal is both selected and above zero while
						// netting details exist. Answering Yes sets AggiornamentoInputNonProdotti.
						// Answering No adds no message, so the action is not blocked either way.
						if (Entity.RigheProposteList.Where(a => a.IsSelected == TempTableColumnIsSelected.Selected && a.QuantitaProposta > 0).Count() == 0 &&
							!Entity.RigheDettagliUtilizzatiInNettifica.IsEmpty)
						{
							if (ClientCommand.ShowUserMessage(new TextItem("Non ci sono documenti da generare in quanto le quantità richieste degli input possono essere soddisfatte dalle disponibilità di magazzino.\r\nSi vuole procedere al consolidamento?", -1), UserMessageButton.YesNo) == UserMessageResult.Yes)
							{
								Entity.AggiornamentoInputNonProdotti = true;
							}
						}
					}
					break;

				case "NextPhase":
					// Leaving the settings step is blocked with an error when the stock
					// replenishment netting type does not agree with the finished, semi-finished
					// and raw material netting types.
					if (Entity.CurrentState == "Impostazioni" && !TipoApprovigionamentoSottoscortaCongruente())
					{
						messages.Add(new MessageItem("E necessario impostare il Tipo Nettifica PF SL MP uguale al Tipo Nettifica Appovigionamento Scorte. Oppure impostare Nessuna Nettifica sul Tipo Nettifica PF SL MP per valorizzare il Tipo Nettifica Appovigionamento Scorte liberamente.", -1, MessageType.Error));
					}
					if (Entity.CurrentState == "ListaControllo" && Entity.GeneraGantt)
					{
						// Before leaving the check-list step, the Gantt file is built and
						// attached. File-in-use errors are added to messages instead of being
						// thrown.
						EsportaProjectSilent(messages);
					}
					break;

				default:
					break;
			}
			return messages;
		}

		/// <summary>
		/// Returns true unless stock replenishment is on together with at least one requirement
		/// source (customer commitments, MPS plans or production orders). In that case it needs the
		/// replenishment netting type to equal all three PF, SL and MP types, or all three of those
		/// to be NessunaNettifica. Example: AS=X, PF=X, SL=X, MP=Y gives false; PF, SL and MP all
		/// NessunaNettifica gives true whatever AS is.
		/// </summary>
		private bool TipoApprovigionamentoSottoscortaCongruente()
		{
			if (Entity.ApprovvigionamentoScorte && (Entity.ApprovvigionamentoScorte && (Entity.ImpegniCliente || Entity.PianiMPS || Entity.OrdiniProduzione)))
			{
				if (Entity.ApprovvigionamentoScorte
					&& (Entity.ImpegniCliente || Entity.PianiMPS || Entity.OrdiniProduzione)
					&& ((Entity.TipoNettificaApprovvigionamentoScorte == Entity.TipoNettificaProdottiFiniti
					&& Entity.TipoNettificaApprovvigionamentoScorte == Entity.TipoNettificaSemilavorati
					&& Entity.TipoNettificaApprovvigionamentoScorte == Entity.TipoNettificaMateriePrime)
					|| (Entity.TipoNettificaProdottiFiniti == TipoNettifica.NessunaNettifica
					&& Entity.TipoNettificaSemilavorati == TipoNettifica.NessunaNettifica
					&& Entity.TipoNettificaMateriePrime == TipoNettifica.NessunaNettifica)))
				{
					return true;
				}
				return false;
			}
			return true;
		}

		protected override void OnAfterAction(string action)
		{
			base.OnAfterAction(action);
		}
		/// <summary>
		/// Reacts to edits inside the requirement and proposal grids. Every cascade runs inside
		/// RunWithoutNotification.
		/// </summary>
		protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
		{
			base.OnDataSlaveChanged(e);

			switch (e.DataSlave)
			{
				case "RigheFabbisogniList":
					RigaPropostaAnalisiFabbisogni rigaProposta;
					RigaFabbisognoAnalisiFabbisogni rigaFabbisogno = (RigaFabbisognoAnalisiFabbisogni)e.CurrentItem;
					switch (e.Property)
					{
						case "IdPropostaSelected":
							// Only one link group is marked at a time. Marks on other requirements
							// and on every proposal are cleared; then, if this row was checked,
							// every requirement with the same IdProposta and every proposal whose
							// IdPropostaLink equals it are marked. Example: checking a requirement
							// with IdProposta 7 marks all requirements with 7 and all proposals
							// linked to 7.
							RunWithoutNotification(() =>
							{
								foreach (RigaFabbisognoAnalisiFabbisogni r in Entity.RigheFabbisogniList.Where(a => a.IdPropostaSelected && !(a.IdFabbisogno == rigaFabbisogno.IdFabbisogno)).ToList())
								{
									r.IdPropostaSelected = false;
								}
								foreach (RigaPropostaAnalisiFabbisogni r in Entity.RigheProposteList.Where(a => a.IdPropostaSelected).ToList())
								{
									r.IdPropostaSelected = false;
								}
								if (rigaFabbisogno.IdPropostaSelected)
								{
									foreach (RigaFabbisognoAnalisiFabbisogni r in Entity.RigheFabbisogniList.Where(a => a.IdProposta == rigaFabbisogno.IdProposta).ToList())
									{
										r.IdPropostaSelected = true;
									}
									foreach (RigaPropostaAnalisiFabbisogni r in Entity.RigheProposteList.Where(a => a.IdPropostaLink == rigaFabbisogno.IdProposta).ToList())
									{
										r.IdPropostaSelected = true;
									}
								}
							});
							break;
					}
					break;
				case "RigheProposteList":
					rigaProposta = (RigaPropostaAnalisiFabbisogni)e.CurrentItem;
					switch (e.Property)
					{
						case "IsSelected":
							// A change in selection is passed down to linked child proposals or to
							// external processing lines.
							AggiornaIsSelectedLavorazioniEsterne(rigaProposta);
							break;
						case "IdPropostaSelected":
							// Same grouping as for requirements, but the group key is this
							// proposal's IdPropostaLink, so a parent and its linked children are
							// marked together.
							RunWithoutNotification(() =>
							{
								foreach (RigaFabbisognoAnalisiFabbisogni r in Entity.RigheFabbisogniList.Where(a => a.IdPropostaSelected).ToList())
								{
									r.IdPropostaSelected = false;
								}
								foreach (RigaPropostaAnalisiFabbisogni r in Entity.RigheProposteList.Where(a => a.IdPropostaSelected && !(a.IdProposta == rigaProposta.IdProposta)).ToList())
								{
									r.IdPropostaSelected = false;
								}
								if (rigaProposta.IdPropostaSelected)
								{
									foreach (RigaFabbisognoAnalisiFabbisogni r in Entity.RigheFabbisogniList.Where(a => a.IdProposta == rigaProposta.IdPropostaLink).ToList())
									{
										r.IdPropostaSelected = true;
									}
									foreach (RigaPropostaAnalisiFabbisogni r in Entity.RigheProposteList.Where(a => a.IdPropostaLink == rigaProposta.IdPropostaLink).ToList())
									{
										r.IdPropostaSelected = true;
									}
								}
							});
							break;
						case "TipoProvenienza":
							// The supplier is cleared when the row moves into or out of the two
							// processing-order types, because the lookup switches between
							// subcontractors and suppliers. Example: OrdiniFornitoreDaFabbisogni
							// to OrdiniLavorazioneDaFabbisogni clears it; switching between the
							// two processing types keeps it.
							if (((rigaProposta.TipoProvenienza == TipoProvenienza.OrdiniLavorazioneDaOrdiniProduzione || rigaProposta.TipoProvenienza == TipoProvenienza.OrdiniLavorazioneDaFabbisogni) && (TipoProvenienza)e.OldValue != TipoProvenienza.OrdiniLavorazioneDaOrdiniProduzione && (TipoProvenienza)e.OldValue != TipoProvenienza.OrdiniLavorazioneDaFabbisogni)
							|| (((TipoProvenienza)e.OldValue == TipoProvenienza.OrdiniLavorazioneDaOrdiniProduzione || (TipoProvenienza)e.OldValue == TipoProvenienza.OrdiniLavorazioneDaFabbisogni) && (rigaProposta.TipoProvenienza != TipoProvenienza.OrdiniLavorazioneDaOrdiniProduzione && rigaProposta.TipoProvenienza != TipoProvenienza.OrdiniLavorazioneDaFabbisogni)))
							{
								rigaProposta.IdAnagraficaFornitore = 0;
								rigaProposta.RagioneSocialeFornitore = String.Empty;
							}
							// Children stay selected only under an MPS parent, so leaving
							// OrdiniProduzioneDaMPS runs the propagation again and deselects them.
							if (((TipoProvenienza)e.OldValue) == TipoProvenienza.OrdiniProduzioneDaMPS && rigaProposta.TipoProvenienza != TipoProvenienza.OrdiniProduzioneDaMPS)
							{
								AggiornaIsSelectedLavorazioniEsterne(rigaProposta);
							}
							// The lookup view, read-only state and movement-detail flags then
							// follow the new provenance.
							ImpostaRagioneSocialeFornitoreProposta(rigaProposta);
							ImpostaFlagCaricoAutomatico(rigaProposta);
							break;
						case "QuantitaProposta":
							// OldValue is unboxed as decimal, which holds because QuantitaProposta
							// is decimal.
							OnDataSlaveChanged_QuantitaProposta((RigaPropostaAnalisiFabbisogni)e.CurrentItem, (decimal)e.OldValue);
							break;
					}
					break;
			}
		}

		/// <summary>
		/// Starts from the base result. An enabled section with at least one of its filters set
		/// forces true. An enabled section with nothing set, or a disabled section, keeps the
		/// result as it was. Example: production orders on with only Deposito_OP filled gives true.
		/// </summary>
		protected override bool CheckFiltri()
		{
			var esito = base.CheckFiltri();
			if (Entity.OrdiniProduzione)
			{
				if (DBHelper.IsNullDate(Entity.DataRegistrazioneDa_OP) && DBHelper.IsNullDate(Entity.DataRegistrazioneA_OP) &&
					DBHelper.IsNullDate(Entity.DataPresuntaConsegnaDa_OP) && DBHelper.IsNullDate(Entity.DataPresuntaConsegnaA_OP) &&
					String.IsNullOrWhiteSpace(Entity.NumeroDocumentoDa_OP) &&
					String.IsNullOrWhiteSpace(Entity.NumeroDocumentoA_OP) && Entity.StatoDocumento_OP == (int)StatoDocumentoAnalisiFabbisogni.NonSelezionato &&
					String.IsNullOrWhiteSpace(Entity.Deposito_OP) &&
					String.IsNullOrWhiteSpace(Entity.DepositoWIP_OP) &&
					String.IsNullOrWhiteSpace(Entity.ArticoloDa_OP) && String.IsNullOrWhiteSpace(Entity.ArticoloA_OP) &&
					String.IsNullOrWhiteSpace(Entity.Descrizione_OP)
					)
				{
					esito = esito;
				}
				else
					esito = true;
			}
			if (Entity.ApprovvigionamentoScorte)
			{
				if (String.IsNullOrWhiteSpace(Entity.Deposito_AS) && String.IsNullOrWhiteSpace(Entity.ArticoloDa_AS) && String.IsNullOrWhiteSpace(Entity.ArticoloA_AS) &&
				String.IsNullOrWhiteSpace(Entity.Descrizione_AS))
				{
					esito = esito;
				}
				else
					esito = true;
			}
			return esito;
		}

		protected override void ImpostaVisibilitaColonneFabbigni()
		{
			base.ImpostaVisibilitaColonneFabbigni();
			// With netting off for all three item classes, the available quantity column is
			// hidden.
			if (Entity.TipoNettificaProdottiFiniti == TipoNettifica.NessunaNettifica
				&& Entity.TipoNettificaSemilavorati == TipoNettifica.NessunaNettifica
				&& Entity.TipoNettificaMateriePrime == TipoNettifica.NessunaNettifica)
			{
				RigheFabbisogni.HiddenColumns.Add("QuantitaDisponibile");
			}
		}

		/// <summary>
		/// The server builds the export entity from the wizard parameters and the user edits it in
		/// a modal. A null result means the modal was cancelled: the method returns false and the
		/// entity is left unchanged. Otherwise path and export options are copied back.
		/// </summary>
		private bool EsportaProject()
		{
			EsportaGanttParamEntity paramServerCommand = Entity.GeneraParametriExportProject();
			EsportaGanttEntity esportaGanttEntity = mServerCommand.GetEntity<EsportaGanttEntity>("EsportaGantt", paramServerCommand);
			esportaGanttEntity = ClientCommand.ShowModal<EsportaGanttEntity>("EsportaGantt", esportaGanttEntity, null, null, false);
			if (esportaGanttEntity != null)
			{
				Entity.PercorsoNomeFile = esportaGanttEntity.PercorsoNomeFile;
				Entity.EsportaOrdiniProduzione = esportaGanttEntity.OrdiniProduzione;
				Entity.EsportaOrdiniTerzista = esportaGanttEntity.OrdiniTerzista;
				Entity.TaskMode = esportaGanttEntity.TaskMode;
				Entity.CollegaTask = esportaGanttEntity.CollegaTask;
				return true;
			}
			return false;
		}

		/// <summary>
		/// The Gantt file is created locally only when no file exists at PercorsoNomeFile; an
		/// existing file is attached as it is. The file is then read into GanttFile and the
		/// overwrite flag is set.
		/// </summary>
		private void EsportaProjectSilent(MessageList messageList)
		{
			EsportaGanttParamEntity paramServerCommand = Entity.GeneraParametriExportProject();
			try
			{
				if (!File.Exists(Entity.PercorsoNomeFile))
				{
					EsportaGantt creaGantt = new EsportaGantt(paramServerCommand, Entity.CalendarioFabbricaRigheEccezioni, Entity.CalendarioFabbricaRigheInclusioni);
					creaGantt.CreaGantt();
				}
				Entity.GanttFile = CreaBinaryResult(Entity.PercorsoNomeFile, ref messageList);
				Entity.SovrascriviFileGantt = true;
			}
			catch (Exception e)
			{
				throw e;
			}
		}

		/// <summary>
		/// Returns null when reading fails with IOException, after adding a message that names the
		/// file. The test is on the exact type, so exceptions derived from IOException, such as
		/// FileNotFoundException, are rethrown instead.
		/// </summary>
		private BinaryResultEntity CreaBinaryResult(string nomeFile, ref MessageList messageList)
		{
			BinaryResultEntity result = null;
			try
			{
				result = new BinaryResultEntity(nomeFile);
			}
			catch (Exception e)
			{
				if (e.GetType() == typeof(IOException))
				{
					messageList.Add(
						new MessageItem(
							"Impossibile accedere al file {0} perchè è in uso da un altro processo",
							-1,
							MessageType.Error,
							nomeFile));
				}
				else
				{
					throw e;
				}
			}
			return result;
		}

		/// <summary>
		/// A cancelled modal returns null and leaves the proposals as they are. Otherwise every
		/// proposal row is replaced by the imported ones, each marked Unchanged as an entity but
		/// Modified in its temporary-table state.
		/// </summary>
		private void ImportaProject()
		{
			ImportaGanttParamEntity paramServerCommand = Entity.GeneraParametriImportProject();
			ImportaGanttEntity importaGanttEntity = mServerCommand.GetEntity<ImportaGanttEntity>("ImportaGantt", paramServerCommand);
			importaGanttEntity = ClientCommand.ShowModal<ImportaGanttEntity>("ImportaGantt", importaGanttEntity, null, null, false);
			if (importaGanttEntity != null)
			{
				RunWithoutNotification(()=>
				{
					Entity.RigheProposteList.Clear();
					foreach (RigaPropostaAnalisiFabbisogni r in importaGanttEntity.RigheProposte)
					{
						r.State = EntityState.Unchanged;
						r.TempTableColumnState = TempTableColumnState.Modified;
						Entity.RigheProposteList.Add(r);
					}
				});
			}
		}

		protected virtual void ImpostaVisibilitaColonneSelezioneAS()
		{
			// The revision column is shown only when revision management is on; the
			// bill-of-materials number is always hidden.
			if (!Entity.GestioneRevisioni)
			{
				RigheSelezioneSottoScorta.HiddenColumns.Add("IdRevisione");
			}
			RigheSelezioneSottoScorta.HiddenColumns.Add("NumeroDistinta");
		}

		protected virtual void ImpostaVisibilitaColonneProposte()
		{
			if (!Entity.GestioneRevisioni)
			{
				RigheProposte.HiddenColumns.Add("IdRevisioneSemilavorato");
			}
			RigheProposte.HiddenColumns.Add("UnitaMisura");
			RigheProposte.HiddenColumns.Add("QuantitaRichiesta");
			RigheProposte.HiddenColumns.Add("InRitardo");
			RigheProposte.HiddenColumns.Add("NumeroDistinta");
			RigheProposte.HiddenColumns.Add("Livello");
			RigheProposte.HiddenColumns.Add("Sequenza");
		}

		/// <summary>
		/// Production-order and supplier-from-production rows show a locked supplier lookup.
		/// Supplier-from-requirements rows can choose a supplier, and processing rows can choose a
		/// subcontractor. Other provenances leave the descriptor as it was.
		/// </summary>
		protected virtual void ImpostaRagioneSocialeFornitoreProposta(RigaPropostaAnalisiFabbisogni rigaProposta)
		{
			switch (rigaProposta.TipoProvenienza)
			{
				case TipoProvenienza.OrdiniProduzioneDaImpegni:
				case TipoProvenienza.OrdiniProduzioneDaMPS:
				case TipoProvenienza.OrdiniFornitoreDaOrdiniProduzione:
					RigheProposte_RagioneSociale.ViewName = "AnagraficaFornitori";
					RigheProposte_RagioneSociale.IsReadOnly = true;
					break;
				case TipoProvenienza.OrdiniFornitoreDaFabbisogni:
					RigheProposte_RagioneSociale.ViewName = "AnagraficaFornitori";
					RigheProposte_RagioneSociale.IsReadOnly = false;
					break;
				case TipoProvenienza.OrdiniLavorazioneDaFabbisogni:
				case TipoProvenienza.OrdiniLavorazioneDaOrdiniProduzione:
					RigheProposte_RagioneSociale.ViewName = "AnagraficaTerzisti";
					RigheProposte_RagioneSociale.IsReadOnly = false;
					break;
			}
		}

		/// <summary>
		/// MPS production rows take both movement-detail flags from the production-order header
		/// settings. Every other row reads them from the document property found on the server by
		/// family and property code. Supplier rows from requirements use the supplier order code
		/// when supplier orders are generated, and the purchase request code otherwise. Processing
		/// rows from requirements use the subcontractor order code. Any other provenance uses
		/// DocumentiNonGestione with an empty code.
		/// </summary>
		protected virtual void ImpostaFlagCaricoAutomatico(RigaPropostaAnalisiFabbisogni rigaProposta)
		{
			TipoFamigliaDocumento tipoFamiglia = TipoFamigliaDocumento.DocumentiNonGestione;
			string codiceProprieta = "";
			switch (rigaProposta.TipoProvenienza)
			{
				case TipoProvenienza.OrdiniFornitoreDaFabbisogni:
					tipoFamiglia = TipoFamigliaDocumento.CicloPassivo;
					if (Entity.GeneraOrdiniFornitore)
					{
						codiceProprieta = Entity.CodiceProprieta_OF;
					}
					else
					{
						codiceProprieta = Entity.CodiceProprieta_RDA;
					}
					break;
				case TipoProvenienza.OrdiniLavorazioneDaFabbisogni:
					tipoFamiglia = TipoFamigliaDocumento.CicloPassivo;
					codiceProprieta = Entity.CodiceProprieta_OLT;
					break;
			}
			if (rigaProposta.TipoProvenienza == TipoProvenienza.OrdiniProduzioneDaMPS)
			{
				rigaProposta.DettagliMovimentazioneObbligatori = Entity.DettagliMovimentazioneObbligatoriTestaOP;
				rigaProposta.CaricaDettagliAutomatici = Entity.CaricaDettagliAutomaticiTestaOP;
			}
			else
			{
				ProprietaDocumentoOperativo proprieta = Pellarex.Common.AlbeTorCommon.GetProprietaDocumentoOperativo(mServerCommand.AlbeTor, tipoFamiglia, codiceProprieta);
				rigaProposta.DettagliMovimentazioneObbligatori = proprieta.DettagliMovimentazioneObbligatori;
				rigaProposta.CaricaDettagliAutomatici = proprieta.CaricaDettagliAutomatici;
			}
		}

		protected virtual void AbilitaControlliDeposito()
		{
			// Grouping by depot is allowed only when replenishment is on and no single depot is
			// chosen. In any other case it is locked and reset to false.
			if (String.IsNullOrWhiteSpace(Entity.Deposito_AS) && Entity.ApprovvigionamentoScorte)
			{
				RaggruppaPerDeposito.IsReadOnly = false;
			}
			else
			{
				RaggruppaPerDeposito.IsReadOnly = true;
				Entity.RaggruppaPerDeposito = false;
			}
		}

		protected virtual void AbilitaControlli_OP()
		{
			OrdiniProduzione.IsReadOnly = !Entity.OrdiniProduzione;
			ArticoloDa_OP.IsReadOnly = !Entity.OrdiniProduzione;
			ArticoloA_OP.IsReadOnly = !Entity.OrdiniProduzione;
			// Revisions can be considered only when revision management is on, and a revision can
			// be chosen only after that option is set.
			ConsideraRevisioni_OP.IsReadOnly = !Entity.OrdiniProduzione || !Entity.GestioneRevisioni;
			IdRevisioneProdottoFinito_OP.IsReadOnly = !Entity.OrdiniProduzione || !Entity.ConsideraRevisioni_OP;
			Deposito_OP.IsReadOnly = !Entity.OrdiniProduzione;
			ClasseOrdine_OP.IsReadOnly = !Entity.OrdiniProduzione;
		}

		/// <summary>
		/// Considering revisions narrows the filter to a single article: ArticoloA_OP is cleared
		/// and locked, and the revision field opens. Turning it off reopens the end article and
		/// resets the revision to 0.
		/// </summary>
		protected virtual void GestisciAbilitazioneRevisione_OP()
		{
			if (Entity.ConsideraRevisioni_OP)
			{
				ArticoloA_OP.IsReadOnly = true;
				Entity.ArticoloA_OP = string.Empty;
				IdRevisioneProdottoFinito_OP.IsReadOnly = false;
			}
			else
			{
				ArticoloA_OP.IsReadOnly = false;
				IdRevisioneProdottoFinito_OP.IsReadOnly = true;
				Entity.IdRevisioneProdottoFinito_OP = 0;
			}
		}

		protected virtual void AbilitaControlli_AS()
		{
			ApprovvigionamentoScorte.IsReadOnly = !Entity.ApprovvigionamentoScorte;
			Articoli_AS.IsReadOnly = !Entity.ApprovvigionamentoScorte;
			Deposito_AS.IsReadOnly = !Entity.ApprovvigionamentoScorte;
			TipoNettificaApprovvigionamentoScorte.IsReadOnly = !Entity.ApprovvigionamentoScorte;
			AbilitaControlli_AS_SottoscortaFabbisogni_PF();
			AbilitaControlli_AS_SottoscortaFabbisogni_SL();
			AbilitaControlli_AS_SottoscortaFabbisogni_MP();
			Opzioni_AS.IsReadOnly = !Entity.ApprovvigionamentoScorte;
			RaggruppaPerDeposito.IsReadOnly = !Entity.ApprovvigionamentoScorte;
			// Uses the same rule as the ConsideraCriterioAS case in OnDataChanged: the combo is
			// also locked while the item's own criterion is used.
			TipoApprovigionamentoSottoscorta.IsReadOnly = !Entity.ApprovvigionamentoScorte || Entity.ConsideraCriterioAS;
		}

		protected virtual void AbilitaSovrascriviFile()
		{
			if (File.Exists(Entity.PercorsoNomeFile))
			{
				Entity.SovrascriviFileGantt = true;
			}
			else
			{
				Entity.SovrascriviFileGantt = false;
			}
		}

		protected virtual void AbilitaControlliOutput()
		{
			// Each output checkbox is locked while the other is set, and each property code can be
			// edited only for the output that is chosen.
			GeneraOrdiniFornitore.IsReadOnly = Entity.GeneraRichiestaAcquisto;
			GeneraRichiestaAcquisto.IsReadOnly = Entity.GeneraOrdiniFornitore;
			CodiceProprietaOF.IsReadOnly = !Entity.GeneraOrdiniFornitore;
			CodiceProprietaRDA.IsReadOnly = !Entity.GeneraRichiestaAcquisto;
		}

		protected virtual void AbilitaControlliSalvataggioPianoProduzione()
		{
			// The plan description follows SalvaPianoProduzione, while the export check and file
			// picker follow GeneraGantt.
			DescrizionePianoProduzione.IsReadOnly = !Entity.SalvaPianoProduzione;
			AbilitaChekEsportazione.IsReadOnly = !Entity.GeneraGantt;
			SelezioneFile.IsReadOnly = !Entity.GeneraGantt;
		}

		/// <summary>
		/// Copies the selection and link identity of a proposal into a new RigaPropostaModificata
		/// on the entity.
		/// </summary>
		protected virtual void RiempiRigaPropostaModificata(RigaPropostaAnalisiFabbisogni rigaProposta)
		{
			Entity.RigaPropostaModificata = new ProprietaRigaModificataPropostaAnalisiFabbisogni();
			Entity.RigaPropostaModificata.IsSelected = rigaProposta.IsSelected;
			Entity.RigaPropostaModificata.IdProposta = rigaProposta.IdProposta;
			Entity.RigaPropostaModificata.IdPropostaLink = rigaProposta.IdPropostaLink;
			Entity.RigaPropostaModificata.IsPropostaGenerataDaLavorazioneEsterna = rigaProposta.IsPropostaGenerataDaLavorazioneEsterna;
		}

		/// <summary>
		/// A row generated by external processing copies its selection to its processing lines. Any
		/// other row updates every proposal linked to it, skipping rows linked to themselves, and
		/// then recurses into each one. A child is selected only when the parent is selected, comes
		/// from MPS and has a non-zero quantity; otherwise it is deselected. Skipping self-links
		/// keeps a row from recursing into itself.
		/// </summary>
		protected virtual void AggiornaIsSelectedLavorazioniEsterne(RigaPropostaAnalisiFabbisogni rigaProposta)
		{
			RunWithoutNotification(() =>
			{
				if (rigaProposta.IsPropostaGenerataDaLavorazioneEsterna)
				{
					Entity.RigheProposteLavorazioniList.Where(a => a.IdProposta == rigaProposta.IdProposta).ToList().ForEach(a => 
						a.IsSelected = rigaProposta.IsSelected
					);
				}
				else
				{
					foreach (RigaPropostaAnalisiFabbisogni r in Entity.RigheProposteList.Where(a =>
					   a.IdPropostaLink == rigaProposta.IdProposta && !(a.IdPropostaLink == a.IdProposta)))
					{
						if (rigaProposta.IsSelected == TempTableColumnIsSelected.Selected &&
							rigaProposta.TipoProvenienza == TipoProvenienza.OrdiniProduzioneDaMPS &&
							rigaProposta.QuantitaProposta != 0)
						{
							r.IsSelected = TempTableColumnIsSelected.Selected;
						}
						else
						{
							r.IsSelected = TempTableColumnIsSelected.Unselected;
						}
						AggiornaIsSelectedLavorazioniEsterne(r);
					}
				}
			});
		}

		/// <summary>
		/// Runs only when no cancel message is set and a proposal row is current. For external
		/// processing rows the linked proposal id is used, so they share their parent's details.
		/// Cached edits take priority over server data, and the key and result are kept in fields
		/// for RigheProposte_OnDetailClose.
		/// </summary>
		protected virtual void RigheProposte_OnDetailGetEntity(OpenDetailArg arg)
		{
			RigaPropostaAnalisiFabbisogni rigaProposta = RigheProposte.CurrentItem as RigaPropostaAnalisiFabbisogni;
			if (arg.CancelMessage == null && rigaProposta != null)
			{
				int idProposta = rigaProposta.IdProposta;
				if (rigaProposta.IsPropostaGenerataDaLavorazioneEsterna)
				{
					idProposta = rigaProposta.IdPropostaLink;
				}

				mDettagliModificatiKeyProposte = new DettagliModificatiProposte(idProposta);
				mRigaPropostaResult = null;

				mKeyProposte = mDettagliModificatiProposte.Keys.FirstOrDefault(a => a.IdProposta == mDettagliModificatiKeyProposte.IdProposta);
				if (mKeyProposte != null)
				{
					if (mDettagliModificatiProposte.ContainsKey(mKeyProposte))
					{
						mRigaPropostaResult = mDettagliModificatiProposte[mKeyProposte];
					}
				}
				else
				{
					mRigaPropostaResult = AlbeTorProduzione.GetDettagliRigaProposta(mServerCommand.AlbeTor, idProposta, Entity.RigheProposteDettagli.TableName);
				}

				// The load-detail flags are refreshed before the parameters are built from the
				// row.
				ImpostaFlagCaricoAutomatico(rigaProposta);
				mParametriDettagliProposte = Entity.GeneraParametriDettagliProposte(rigaProposta);
				DettagliMovimentazioneAnalisiFabbisogniModalEntity solarModal = mServerCommand.GetEntity<DettagliMovimentazioneAnalisiFabbisogniModalEntity>("DettagliMovimentazioneAnalisiFabbisogniProposta", mParametriDettagliProposte);

				// The modal works on the entity's own temporary details table, and its variant
				// category codes are passed as the client parameter.
				solarModal.TabellaTemporaneaDettagliMovimentazione = Entity.RigheProposteDettagli;
				arg.InputEntity = solarModal;
				arg.ClientParam = solarModal.CodiciCategorieVarianti;
			}
		}

		/// <summary>
		/// A null or empty result changes nothing. Otherwise the cache entry for this proposal is
		/// replaced, the row is selected, and its quantity becomes the sum of QtaDettaglio.
		/// Example: details of 4 and 6 on a proposal of 12 set it to 10, then propagate with 12 as
		/// the old quantity.
		/// </summary>
		protected virtual void RigheProposte_OnDetailClose(object result)
		{
			List<RigaDettaglioMovimentazioneBase> dettagliMovimentazione = result as List<RigaDettaglioMovimentazioneBase>;

			if (dettagliMovimentazione != null && dettagliMovimentazione.Count() > 0)
			{
				RigaPropostaAnalisiFabbisogni rigaProposta = RigheProposte.CurrentItem as RigaPropostaAnalisiFabbisogni;
				if (mKeyProposte != null)
				{
					if (mDettagliModificatiProposte.ContainsKey(mKeyProposte))
					{
						mDettagliModificatiProposte.Remove(mKeyProposte);
					}
				}

				mRigaPropostaResult.DettagliMovimentazione = dettagliMovimentazione;
				mDettagliModificatiProposte.Add(mDettagliModificatiKeyProposte, mRigaPropostaResult);

				rigaProposta.IsSelected = TempTableColumnIsSelected.Selected;

				Decimal sumDettagliModificatiTesta = dettagliMovimentazione.Sum(a => a.QtaDettaglio);
				Decimal oldQuantitaProposta = rigaProposta.QuantitaProposta;
				if (oldQuantitaProposta != sumDettagliModificatiTesta)
				{
					// The assignment is wrapped, and the propagation is started by the explicit
					// call that follows it.
					RunWithoutNotification(() =>
					{
						rigaProposta.QuantitaProposta = sumDettagliModificatiTesta;
					});
					OnDataSlaveChanged_QuantitaProposta(rigaProposta, oldQuantitaProposta);
				}
			}
		}

		protected virtual void RigheProposte_CurrentPositionChanged(CurrentPositionArg arg)
		{
			RigaPropostaAnalisiFabbisogni rigaProposta = arg.CurrentItem as RigaPropostaAnalisiFabbisogni;
			// The supplier lookup follows the provenance of the row that just became current.
			ImpostaRagioneSocialeFornitoreProposta(rigaProposta);
		}

		/// <summary>
		/// Quantity and provenance are never editable on rows generated by external processing.
		/// Their selection is editable only when the parent is missing, or when the parent is not
		/// unselected, comes from MPS and has a non-zero quantity. Other properties and other rows
		/// are not checked.
		/// </summary>
		protected virtual void RigheProposte_BeforeDataEdit(BeforeDataEditArg args)
		{
			RigaPropostaAnalisiFabbisogni rigaProposta = args.CurrentItem as RigaPropostaAnalisiFabbisogni;
			if (rigaProposta != null)
			{
				TextItem errorMessage = new TextItem("Riga non editabile", -1);
				switch (args.Property)
				{
					case "IsSelected":
						if (rigaProposta.IsPropostaGenerataDaLavorazioneEsterna)
						{
							RigaPropostaAnalisiFabbisogni rigaPropostaLink = Entity.RigheProposteList.Where(a => a.IdProposta == rigaProposta.IdPropostaLink).FirstOrDefault();
							if (rigaPropostaLink == null || (rigaPropostaLink.IsSelected != TempTableColumnIsSelected.Unselected &&
								rigaPropostaLink.TipoProvenienza == TipoProvenienza.OrdiniProduzioneDaMPS &&
								rigaPropostaLink.QuantitaProposta != 0))
							{
								return;
							}
							args.CancelMessage = errorMessage;
						}
						return;
					case "QuantitaProposta":
					case "TipoProvenienza":
						if (rigaProposta.IsPropostaGenerataDaLavorazioneEsterna)
						{
							args.CancelMessage = errorMessage;
							return;
						}
						break;
				}
			}
		}

		/// <summary>
		/// On external processing rows, the processing lines are rescaled by new over old quantity.
		/// Example: old 10, new 15, a line of 4 becomes 4/10*15 = 6. A new quantity of 0 zeroes the
		/// lines, and an old quantity of 0 sets them to the new quantity, so there is no division
		/// by zero. On other rows, selection follows a non-zero quantity, and linked children get
		/// the parent's quantity and selection and recurse with the parent's old quantity as ratio
		/// base.
		/// </summary>
		protected virtual void OnDataSlaveChanged_QuantitaProposta(RigaPropostaAnalisiFabbisogni rigaProposta, Decimal oldQuantitaProposta)
		{
			RunWithoutNotification(() =>
			{
				if (rigaProposta.IsPropostaGenerataDaLavorazioneEsterna)
				{
					if (oldQuantitaProposta != 0)
					{
						if (rigaProposta.QuantitaProposta != 0)
						{
							Entity.RigheProposteLavorazioniList
								.Where(a => a.IdProposta == rigaProposta.IdProposta).ToList()
								.ForEach(a =>
								{
									a.Quantita = (a.Quantita / oldQuantitaProposta) * rigaProposta.QuantitaProposta;
									a.QuantitaBase = (a.QuantitaBase / oldQuantitaProposta) * rigaProposta.QuantitaProposta;
								});
						}
						else
						{
							Entity.RigheProposteLavorazioniList
								.Where(a => a.IdProposta == rigaProposta.IdProposta).ToList()
								.ForEach(a =>
								{
									a.IsSelected = rigaProposta.IsSelected;
									a.Quantita = 0;
									a.QuantitaBase = 0;
								});
						}
					}
					else
					{
						Entity.RigheProposteLavorazioniList
							.Where(a => a.IdProposta == rigaProposta.IdProposta).ToList()
							.ForEach(a =>
							{
								a.IsSelected = rigaProposta.IsSelected;
								a.Quantita = rigaProposta.QuantitaProposta;
								a.QuantitaBase = rigaProposta.QuantitaProposta;
							});
					}
				}
				else
				{
					if (rigaProposta.QuantitaProposta != 0)
					{
						rigaProposta.IsSelected = TempTableColumnIsSelected.Selected;
					}
					else
					{
						rigaProposta.IsSelected = TempTableColumnIsSelected.Unselected;
					}
					foreach (RigaPropostaAnalisiFabbisogni r in Entity.RigheProposteList.Where(a =>
					   a.IdPropostaLink == rigaProposta.IdProposta && !(a.IdPropostaLink == a.IdProposta)))
					{
						if (rigaProposta.IsSelected == TempTableColumnIsSelected.Selected &&
							rigaProposta.TipoProvenienza == TipoProvenienza.OrdiniProduzioneDaMPS &&
							rigaProposta.QuantitaProposta != 0)
						{
							r.IsSelected = TempTableColumnIsSelected.Selected;
						}
						else
						{
							r.IsSelected = TempTableColumnIsSelected.Unselected;
						}
						r.QuantitaProposta = rigaProposta.QuantitaProposta;
						OnDataSlaveChanged_QuantitaProposta(r, oldQuantitaProposta);
					}
				}
			});
		}

		protected virtual void IdRevisioneProdottoFinito_OP_BrowserFilter(BrowserFilterArg arg)
		{
			if (!string.IsNullOrWhiteSpace(Entity.ArticoloDa_OP))
			{
				arg.Filters.Add(new DataParameter("CodDistinta", "CodDistinta", "PRDDistintaTesta", DataType.String, Operator.Equal, Entity.ArticoloDa_OP));
				arg.Filters.Add(new DataParameter("TipoDistinta", "TipoDistinta", "PRDDistintaTesta", DataType.Int, Operator.Equal, TipoDistintaBase.DistintaBase));
			}
		}

		protected virtual void Articoli_AS_BrowserFilter(BrowserFilterArg arg)
		{
			// ForceWherePattern combines the two parameters by name with OR, so an article is
			// listed when its end of validity is on or after the application date, or has no end.
			if (Entity.AbilitaGestioneDateValidita)
			{
				arg.Filters.ForceWherePattern = "(DataFineValidita OR FineValiditaNulla)";
				arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", "MAGAnagraficaArticoli", DataType.Date, Operator.GreatEqual, UserContext.Current.DataApplicazione));
				arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "MAGAnagraficaArticoli", DataType.Date, Operator.Equal, null));
			}
		}

		protected virtual void RigheProposte_RagioneSociale_BrowserFilter(BrowserFilterArg arg)
		{
			if (Entity.AbilitaGestioneDateValidita)
			{
				// Same validity rule as the article lookup, applied to the supplier registry.
				arg.Filters.ForceWherePattern = "(FineValidita OR FineValiditaNulla)";
				arg.Filters.Add(new DataParameter("FineValidita", "FineValidita", "STDAnagraficaFornitori", DataType.Date, Operator.GreatEqual, UserContext.Current.DataApplicazione));
				arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "STDAnagraficaFornitori", DataType.Date, Operator.Equal, null));
			}
		}

		/// <summary>
		/// Sub-jobs are limited to the job of the current proposal; with no job set, every sub-job
		/// is listed.
		/// </summary>
		protected virtual void RigheProposte_Sottocommessa_BrowserFilter(BrowserFilterArg arg)
		{
			RigaPropostaAnalisiFabbisogni rigaProposta = RigheProposte.CurrentItem as RigaPropostaAnalisiFabbisogni;

			if (!string.IsNullOrWhiteSpace(rigaProposta.Commessa))
			{
				arg.Filters.Add(new DataParameter("CodCommessa", "CodCommessa", "ANAMatriceCommesse", DataType.String, Operator.Equal, rigaProposta.Commessa));
			}
		}

		/// <summary>
		/// Sub cost centres are limited to the cost centre of the current proposal; with none set,
		/// the list is unfiltered.
		/// </summary>
		protected virtual void RigheProposte_SottoCentroDiCosto_BrowserFilter(BrowserFilterArg arg)
		{
			RigaPropostaAnalisiFabbisogni rigaProposta = RigheProposte.CurrentItem as RigaPropostaAnalisiFabbisogni;

			if (!string.IsNullOrWhiteSpace(rigaProposta.CentroDiCosto))
			{
				arg.Filters.Add(new DataParameter("CodCdc", "CodCdc", "ANAMatriceCentriCosto", DataType.String, Operator.Equal, rigaProposta.CentroDiCosto));
			}
		}

		protected virtual void RigheSelezioneSottoScorta_BeforeDataEdit(BeforeDataEditArg args)
		{
			RigaSelezioneSottoScorta rigaSottoscorta = args.CurrentItem as RigaSelezioneSottoScorta;
			if (rigaSottoscorta != null)
			{
				TextItem errorMessage = new TextItem("Campo non editabile", -1);
				switch (args.Property)
				{
					case "IdRevisione":
						// The revision can be changed only for structural items; any other type
						// cancels the edit with a message.
						if (rigaSottoscorta.TipoArticoloProduzione != TipoRigaLegameDistintaBase.Strutturale)
						{
							args.CancelMessage = errorMessage;
							return;
						}
						break;
				}
			}
		}

		protected virtual void RigheSelezioneSottoScorta_IdRevisioneSemilavorato_BrowserFilter(BrowserFilterArg arg)
		{
			RigaSelezioneSottoScorta rigaSottoScorta = RigheSelezioneSottoScorta.CurrentItem as RigaSelezioneSottoScorta;

			// filtro sulla distinta base
			arg.Filters.Add(new DataParameter("CodDistinta", "CodDistinta", "PRDDistintaTesta", DataType.String, Operator.Equal, rigaSottoScorta.Articolo));
		}

		/// <summary>
		/// The window stays open after a click. Rows with document id 0 or a document type not
		/// listed below do nothing; the others open the card of the generated supplier order,
		/// production order, processing order or purchase request.
		/// </summary>
		protected virtual void Esito_PositiveControlDescriptor_UserSelect(UserSelectArg arg)
		{
			arg.CloseWindow = false;
			RigaEsitoPositivoMRP rigaEsitoPositivoMRP = arg.CurrentItem as RigaEsitoPositivoMRP;
			if (arg.CurrentItem != null && rigaEsitoPositivoMRP.IdDocumento != 0)
			{
				switch (rigaEsitoPositivoMRP.TipoDocumento)
				{
					case TipologiaDocumento.OrdineAFornitore:
						ClientCommand.ShowCard("OrdiniFornitore", rigaEsitoPositivoMRP.IdDocumento);
						break;
					case TipologiaDocumento.PFOrdProd:
						ClientCommand.ShowCard("OrdineProduzione", rigaEsitoPositivoMRP.IdDocumento);
						break;
					case TipologiaDocumento.OrdineLavorazione:
						ClientCommand.ShowCard("OrdineLavorazione", rigaEsitoPositivoMRP.IdDocumento);
						break;
					case TipologiaDocumento.RichiestaDiAcquisto:
						ClientCommand.ShowCard("RichiesteAcquisto", rigaEsitoPositivoMRP.IdDocumento);
						break;
				}
			}
		}
		#endregion
	}
}
