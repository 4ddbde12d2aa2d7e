/*
 * Drives a four-phase wizard (Filtri, Selezione, ListaControllo, Esito) that loads warehouse
 * movement rows matching the user's filters and lets the user edit per-row movement details before
 * the phases that produce a check list and an outcome list. OnInit must run first: it creates the
 * server command that every lookup, entity load and server action uses, and it attaches the
 * browser filters and detail handlers to the controls. Filter edits, data loads and saves set
 * Entity.DaRicalcolare, which tells the wizard to rebuild the selection. Detail edits are cached
 * in mDettagliModificati between the detail-open and detail-close handlers, which share their
 * working state through private fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Magazzino;
using Pellarex.Enum;

namespace Pellarex.Qualita
{
	public class GenerazioneRapportiCollaudoManager : CategorieArticoliWizardManager
	{
		#region NomiFasi
		/// <summary>
		/// Phase identifiers that are compared with Entity.CurrentState to decide what the before,
		/// after and allow hooks do.
		/// </summary>
		private struct NomeFase
		{
			public const string Filtri = "Filtri";

			public const string Selezione = "Selezione";

			public const string ListaControllo = "ListaControllo";

			public const string Esito = "Esito";
		}
		#endregion

		#region Proprietà

		/// <summary>
		/// OnInit reads every descriptor below right after base.OnInit, so all of them must be
		/// assigned by then.
		/// </summary>
		public ComboControlDescriptor TipoAnagrafica
		{
			get;
			protected set;
		}

		public CodeControlDescriptor IdAnagrafica
		{
			get;
			protected set;
		}

		public CodeControlDescriptor ArticoloDa
		{
			get;
			protected set;
		}

		public CodeControlDescriptor ArticoloA
		{
			get;
			protected set;
		}

		public CodeControlDescriptor Deposito
		{
			get;
			protected set;
		}

		public CodeControlDescriptor LivelloIspezione
		{
			get;
			protected set;
		}

		public CodeControlDescriptor CodClasse
		{
			get;
			protected set;
		}

		public CodeControlDescriptor DepositoOperativo
		{
			get;
			protected set;
		}

		public CodeControlDescriptor CodCausaleScaricoDepQualita
		{
			get;
			protected set;
		}

		public CodeControlDescriptor CodCausaleCaricoDepOperativo
		{
			get;
			protected set;
		}

		public CodeControlDescriptor Operatore
		{
			get;
			protected set;
		}

		public CodeControlDescriptor CausaleCaricoDepositoDifettosita
		{
			get;
			protected set;
		}

		public CodeControlDescriptor DepositoDifettosita
		{
			get;
			protected set;
		}

		public CodeControlDescriptor CausaleCaricoDepositoRicondizionamento
		{
			get;
			protected set;
		}

		public CodeControlDescriptor DepositoRicondizionamento
		{
			get;
			protected set;
		}

        public GridControlDescriptor RigheSelezioneGenerazioneRapportiCollaudo
		{
			get;
			protected set;
		}

		public OperationResultControlDescriptor ListaControllo
		{
			get;
			protected set;
		}

		public OperationResultControlDescriptor Esito
		{
			get;
			protected set;
		}

		/// <summary>
		/// Casts the base entity on each access, so it throws InvalidCastException if the manager
		/// is bound to any other entity type.
		/// </summary>
		public new GenerazioneRapportiCollaudoEntity Entity => (GenerazioneRapportiCollaudoEntity)mEntity;
		#endregion

        #region Variabili
        /// <summary>
        /// Created in OnInit; it serves causal lookups, detail entity loads, the article monitor
        /// and the server-side deselection action.
        /// </summary>
        protected WizardCommand mServerCommand;
		/// <summary>
		/// Edited detail results per grid row, kept across detail openings so that reopening a row
		/// shows earlier edits; it is replaced with an empty dictionary whenever the selection is
		/// recalculated from the filters.
		/// </summary>
		protected Dictionary<DettagliModificati, DettagliRigaGenerazioneRapportiCollaudoResult> mDettagliModificati = new Dictionary<DettagliModificati, DettagliRigaGenerazioneRapportiCollaudoResult>();
		/// <summary>
		/// Existing cache key found when a detail was opened, or null; OnDetailClose removes it
		/// before storing the new entry.
		/// </summary>
		private DettagliModificati mKey;
		/// <summary>
		/// Detail result for the row whose detail is open, either taken from the cache or loaded
		/// from the server; OnDetailClose attaches the edited rows to it.
		/// </summary>
		private DettagliRigaGenerazioneRapportiCollaudoResult mDettagliRigaResult;
		/// <summary>
		/// Key built for the row currently open in the detail; OnDetailClose stores the edited
		/// result under it.
		/// </summary>
		private DettagliModificati mDettagliModificatiKey;
		private ParametriDettagli mParametriDettagli;

		#endregion

		#region Metodi EDIForm
		public GenerazioneRapportiCollaudoManager()
		{
		}
		public override void OnInit()
		{
			base.OnInit();

			// Must precede everything else because the filters and handlers attached below call
			// through this command.
			mServerCommand = CreateCommand<WizardCommand>();

			IdAnagrafica.ViewName = "AnagraficaFornitori";
			ArticoloDa.ViewName = "AnagraficaArticoli";
            ArticoloDa.BrowserFilter = Articoli_BrowserFilter;
			ArticoloA.ViewName = "AnagraficaArticoli";
            ArticoloA.BrowserFilter = Articoli_BrowserFilter;
			Deposito.ViewName = "Depositi";
			LivelloIspezione.ViewName = "LivelloIspezione";
			CodClasse.ViewName = "CodClasseRapportiCollaudo";
            CodClasse.BrowserFilter = CodClasse_BrowserFilter;
			DepositoOperativo.ViewName = "Depositi";
            // Quality deposits are limited to quarantine deposits only when the quality module is
            // licensed.
            Deposito.BrowserFilter = CodDepQualita_BrowserFilter;
			DepositoOperativo.BrowserFilter = DepositoOperativo_BrowserFilter;
			CodCausaleScaricoDepQualita.ViewName = "CausaliMagazzino";
			CodCausaleScaricoDepQualita.BrowserFilter = CodCausaleScaricoDepQualita_BrowserFilter;
			CodCausaleCaricoDepOperativo.ViewName = "CausaliMagazzino";
			CodCausaleCaricoDepOperativo.BrowserFilter = CodCausaleCaricoDepOperativo_BrowserFilter;
			CausaleCaricoDepositoDifettosita.ViewName = "CausaliMagazzino";
			CausaleCaricoDepositoDifettosita.BrowserFilter = CausaleCaricoDepositoDifettosita_BrowserFilter;
			DepositoDifettosita.ViewName = "Depositi";
			DepositoDifettosita.BrowserFilter = DepositoDifettosita_BrowserFilter;
			CausaleCaricoDepositoRicondizionamento.ViewName = "CausaliMagazzino";
			CausaleCaricoDepositoRicondizionamento.BrowserFilter = CausaleCaricoDepositoRicondizionamento_BrowserFilter;
			DepositoRicondizionamento.ViewName = "Depositi";
			DepositoRicondizionamento.BrowserFilter = DepositoRicondizionamento_BrowserFilter;

			// Rows can be neither added nor deleted; the detail form is fed by OnDetailGetEntity,
			// and its edits come back through OnDetailClose.
			RigheSelezioneGenerazioneRapportiCollaudo.DetailItemName = "DettagliMovimentazioneGenerazioneRapportiCollaudo";
			RigheSelezioneGenerazioneRapportiCollaudo.AllowDelete = false;
			RigheSelezioneGenerazioneRapportiCollaudo.AllowAddNew = false;
			RigheSelezioneGenerazioneRapportiCollaudo.OnDetailGetEntity = RigheSelezioneGenerazioneRapportiCollaudo_OnDetailGetEntity;
			RigheSelezioneGenerazioneRapportiCollaudo.OnDetailClose = RigheSelezioneGenerazioneRapportiCollaudo_OnDetailClose;
			Esito.PositiveControlDescriptor.UserSelect = Esito_PositiveControlDescriptor_UserSelect;
			// The leads-only option is hidden from the type combo.
			TipoAnagrafica.HiddenValues.Add((int)TipoAnagraficaClienteFornitoreLeads.TuttiLeads);
			Operatore.ViewName = "Operai";
			Operatore.BrowserFilter = Operatore_BrowserFilter;
		}

		/// <summary>
		/// Forces a recalculation when there is no row set or its table name is empty; a flag that
		/// is already true stays true.
		/// </summary>
		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();
			if (Entity.RigheSelezioneGenerazioneRapportiCollaudo != null)
			{
				Entity.DaRicalcolare = Entity.DaRicalcolare || Entity.RigheSelezioneGenerazioneRapportiCollaudo.TableName == "";
			}
			else
			{
				Entity.DaRicalcolare = true;
			}
			// For the "all" anagraphic types no single customer or supplier can be chosen, so the
			// code field is locked.
			IdAnagrafica.IsReadOnly = (Entity.TipoAnagrafica == TipoAnagraficaClienteFornitoreLeads.TuttiClientiFornitori || Entity.TipoAnagrafica == TipoAnagraficaClienteFornitoreLeads.TuttiLeads);
		}

		protected override void OnAfterAction(string action)
		{
			base.OnAfterAction(action);
			// Runs only after moving to the next phase; in both later phases the positive-result
			// pane of the check list is hidden.
			if (action == "NextPhase")
			{
				switch (Entity.CurrentState)
				{
					case NomeFase.ListaControllo:
						ListaControllo.ShowPositiveResult = false;
						// The info message appears only when the check produced no negative rows.
						if (Entity.EsitoNegativo == null || Entity.EsitoNegativo.Master.IsEmpty)
						{
							MessageList messageList = new MessageList();
							messageList.Add(new MessageItem("Lista di Controllo eseguita senza errori.", -1, MessageType.Info));
							base.ClientCommand.ShowUserMessage(new TextItem("Errori", -1), messageList);
						}
						break;
					case NomeFase.Esito:
						ListaControllo.ShowPositiveResult = false;
						// Dropping the rows here makes the next load or save set DaRicalcolare to
						// true, because the row set is then null.
						Entity.RigheSelezioneGenerazioneRapportiCollaudo = null;
						break;
				}
			}
		}

		/// <summary>
		/// Any error item in the returned list reports that the user cancelled; the list is empty
		/// when the action may go ahead.
		/// </summary>
		protected override MessageList OnBeforeAction(string action)
		{
			base.OnBeforeAction(action);
			MessageList messageList = new MessageList();
			switch (action)
            {
                case "NextPhase":
                    // These checks apply only when leaving the Filtri phase with a registration
                    // date set.
                    if (Entity.CurrentState == NomeFase.Filtri && !DBHelper.IsNullDate(Entity.DataRegistrazione))
					{
						if (Entity.RigheSelezioneGenerazioneRapportiCollaudo != null && Entity.RigheSelezioneGenerazioneRapportiCollaudo.IsEmpty)
						{
							// With an empty row set, the user is asked only if data changed and a
							// recalculation is pending. Yes with filters set re-arms the flag and
							// drops cached details; with no filters, a second prompt warns that
							// the load may be long.
							if (base.HasDataChanged && Entity.DaRicalcolare)
							{
								if (base.ClientCommand.ShowUserMessage(new TextItem("È in corso una precedente elaborazione che verrà perduta.\nSi desidera ricalcolare?", -1), UserMessageButton.YesNo) == UserMessageResult.No)
								{
									messageList.Add(new MessageItem("Operazione interrotta dall'utente", -1, MessageType.Error));
								}
								else if (!CheckFiltri())
								{
									if (base.ClientCommand.ShowUserMessage(new TextItem("Non è stato indicato alcun filtro di selezione. Il caricamento dei dati potrà richiedere alcuni minuti.\nSi desidera continuare?", -1), UserMessageButton.YesNo) == UserMessageResult.No)
									{
										messageList.Add(new MessageItem("Operazione interrotta dall'utente", -1, MessageType.Error));
									}
								}
								else
								{
									Entity.DaRicalcolare = true;
									mDettagliModificati = new Dictionary<DettagliModificati, DettagliRigaGenerazioneRapportiCollaudoResult>();
								}
							}
						}
						else
						{
							// With no row set or a non-empty one, the selection is always rebuilt
							// and cached detail edits are discarded, followed by the same
							// no-filter warning.
							Entity.DaRicalcolare = true;
							mDettagliModificati = new Dictionary<DettagliModificati, DettagliRigaGenerazioneRapportiCollaudoResult>();
							if (!CheckFiltri() && base.ClientCommand.ShowUserMessage(new TextItem("Non è stato indicato alcun filtro di selezione. Il caricamento dei dati potrà richiedere alcuni minuti.\nSi desidera continuare?", -1), UserMessageButton.YesNo) == UserMessageResult.No)
							{
								messageList.Add(new MessageItem("Operazione interrotta dall'utente", -1, MessageType.Error));
							}
						}
					}
					break;
				case "SaveState":
					// Same rule as in OnDataLoaded, so a saved state without a usable row table
					// reloads as needing recalculation.
					if (Entity.RigheSelezioneGenerazioneRapportiCollaudo != null)
					{
						Entity.DaRicalcolare = Entity.DaRicalcolare || Entity.RigheSelezioneGenerazioneRapportiCollaudo.TableName == "";
					}
					else
					{
						Entity.DaRicalcolare = true;
					}
					break;
			}
			return messageList;
		}

		protected override void OnDataChanged(DataChangedEventArgs e)
		{
			base.OnDataChanged(e);
			switch (e.Property)
			{
				case "TipoAnagrafica":
					{
						// Switching the type clears the chosen anagraphic id and picks the lookup
						// view: customers for TuttiClienti, and suppliers for every other value,
						// including TuttiFornitori.
						Entity.DaRicalcolare = true;
						Entity.IdAnagrafica = 0;
						switch (Entity.TipoAnagrafica)
						{
							case TipoAnagraficaClienteFornitoreLeads.TuttiClienti:
								IdAnagrafica.ViewName = "AnagraficaClienti";
								break;
							case TipoAnagraficaClienteFornitoreLeads.TuttiFornitori:
							default:
								IdAnagrafica.ViewName = "AnagraficaFornitori";
								break;
						}
						IdAnagrafica.IsReadOnly = (Entity.TipoAnagrafica == TipoAnagraficaClienteFornitoreLeads.TuttiClientiFornitori || Entity.TipoAnagrafica == TipoAnagraficaClienteFornitoreLeads.TuttiLeads);
					}
					break;
				// Any change to a selection filter invalidates the loaded rows.
				case "NumeroDocumentoDa":
				case "DepositoOperativo":
				case "NumeroDocumentoA":
				case "LivelloIspezione":
				case "DataRegistrazioneDa":
				case "CategoriaStatistica":
				case "DataRegistrazioneA":
				case "DataDocumentoDa":
				case "DataDocumentoA":
				case "IdAnagrafica":
				case "ArticoloDa":
				case "ArticoloA":
				case "Descrizione":
				case "Deposito":
				case "Famiglia":
				case "Commessa":
				case "CategoriaMerceologica":
				case "Classe":
				case "Natura":
				case "Marca":
				case "Modello":
				case "Reparto":
				case "CategoriaProvvigioni":
				case "CategoriaValorizzazione":
				case "SottoCommessa":
				case "CausaleAnaliticaCommessa":
					{
						Entity.DaRicalcolare = true;
					}
					break;
				case "CausaleScaricoDepositoQualita":
					{
						// Fills only the carico causals that are still blank, all from Causale2 of
						// the chosen scarico causal. Example: if the operative causal is set and
						// the other two are blank, only those two get Causale2.
						if (!string.IsNullOrWhiteSpace(Entity.CausaleScaricoDepositoQualita))
						{
							if (string.IsNullOrWhiteSpace(Entity.CausaleCaricoDepositoOperativo) || string.IsNullOrWhiteSpace(Entity.CausaleCaricoDepositoDifettosita) || string.IsNullOrWhiteSpace(Entity.CausaleCaricoDepositoRicondizionamento))
							{
								CausaliMagazzino causale = AlbeTorCommon.GetCausaliMagazzino(mServerCommand.AlbeTor, Entity.CausaleScaricoDepositoQualita);
								if (causale.IsValid)
								{
									if (string.IsNullOrWhiteSpace(Entity.CausaleCaricoDepositoOperativo))
									{
										Entity.CausaleCaricoDepositoOperativo = causale.Causale2;
									}
									if (string.IsNullOrWhiteSpace(Entity.CausaleCaricoDepositoDifettosita))
									{
										Entity.CausaleCaricoDepositoDifettosita = causale.Causale2;
									}
									if (string.IsNullOrWhiteSpace(Entity.CausaleCaricoDepositoRicondizionamento))
									{
										Entity.CausaleCaricoDepositoRicondizionamento = causale.Causale2;
									}
								}
							}
						}
					}
					break;
			}
		}

		protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
		{
			// Only defers to the base handler.
			base.OnDataSlaveChanged(e);
			string dataSlave = e.DataSlave;
		}

		protected override bool OnAllowAction(string action)
		{
            RigaSelezioneGenerazioneRapportiCollaudo riga = RigheSelezioneGenerazioneRapportiCollaudo.CurrentItem as RigaSelezioneGenerazioneRapportiCollaudo;
            switch (action)
			{
				case "LastPhase":
					// Going back to the last phase is allowed from any phase except Filtri.
					return Entity.CurrentState != NomeFase.Filtri;
				case "CMVisualizzaDocumentoCollegato":
					// Opening the linked document needs a current row whose linked document id is
					// non-zero.
					if (riga != null)
					{
						return riga.IdDocumentoCollegato != 0;
					}
					return false;
			}
			return base.OnAllowAction(action);
		}

		protected override void OnAction(string action)
		{
			base.OnAction(action);
			// Every context-menu action below works on the current grid row.
			RigaSelezioneGenerazioneRapportiCollaudo riga = RigheSelezioneGenerazioneRapportiCollaudo.CurrentItem as RigaSelezioneGenerazioneRapportiCollaudo;
            switch (action)
			{
				case "CMVisualizzaMovimentoMagazzino":
					base.ClientCommand.ShowCard("MovimentiMagazzino", riga.IdMovMag);
					break;
				case "CMVisualizzaDocumentoCollegato":
					base.ClientCommand.ShowCard(ItemName.GetItemName(riga.TipoDocumentoCollegato), riga.IdDocumentoCollegato);
					break;
				case "CMCruscottoArticoli":
					{
						// The article monitor opens on the row's article and deposit, computed at
						// the wizard's registration date.
						CruscottoArticoliParamEntity param = new CruscottoArticoliParamEntity();
						param.Articolo = riga.Articolo;
						param.Deposito = riga.Deposito;
						param.DataCalcolo = Entity.DataRegistrazione;
						CruscottoArticoliEntity cruscottoArticoliEntity = mServerCommand.GetEntity<CruscottoArticoliEntity>("MonitorArticoli", param);
						base.ClientCommand.ShowDataView("MonitorArticoli", cruscottoArticoliEntity, null, null);
					}
					break;
			}
		}
		#endregion

        #region Dettagli ergonomici

        /// <summary>
        /// Opening is cancelled with a message for rows that are not managed by details, locations
        /// or variants. Otherwise the cached result for the row is reused, or one is loaded from
        /// the server. Only a valid result yields a detail entity, which shares the wizard's
        /// temporary movement-details table and passes the variant category codes to the client.
        /// </summary>
        private void RigheSelezioneGenerazioneRapportiCollaudo_OnDetailGetEntity(OpenDetailArg arg)
		{
            RigaSelezioneGenerazioneRapportiCollaudo riga = RigheSelezioneGenerazioneRapportiCollaudo.CurrentItem as RigaSelezioneGenerazioneRapportiCollaudo;
			arg.CancelMessage = GetMessaggioAbilitazioneDettagli(riga);
			if (arg.CancelMessage == null)
			{
				// The key pairs the row's movement id with a fixed 1; OnDetailClose stores the
				// edited result under this key.
				mDettagliModificatiKey = new DettagliModificati(riga.IdMovMag, 1);
				mDettagliRigaResult = null;
				// The match is made on IdDoc and IdRiga values, so a key built earlier for the
				// same row is found even though mDettagliModificatiKey is a new instance.
				mKey = mDettagliModificati.Keys.FirstOrDefault((DettagliModificati a) => a.IdDoc == mDettagliModificatiKey.IdDoc && a.IdRiga == mDettagliModificatiKey.IdRiga);
				if (mKey != null)
				{
					mDettagliRigaResult = mDettagliModificati[mKey];
				}
				else
				{
					mDettagliRigaResult = AlbeTorGestioneQualita.GetRigheDettagliRigaGenerazioneRapportiCollaudoResult(mServerCommand.AlbeTor, riga, null);
				}
				if (mDettagliRigaResult.IsValid)
				{
					mParametriDettagli = Entity.GeneraParametriDettagli(riga, mDettagliRigaResult);
					DettagliMovimentazioneGenerazioneRapportiCollaudoEntity dettagliMovimentazioneGenerazioneRapportiCollaudoEntity = mServerCommand.GetEntity<DettagliMovimentazioneGenerazioneRapportiCollaudoEntity>("DettagliMovimentazioneGenerazioneRapportiCollaudo", mParametriDettagli);
					dettagliMovimentazioneGenerazioneRapportiCollaudoEntity.TabellaTemporaneaDettagliMovimentazione = Entity.DettagliMovimentazione;
					arg.InputEntity = dettagliMovimentazioneGenerazioneRapportiCollaudoEntity;
					arg.ClientParam = dettagliMovimentazioneGenerazioneRapportiCollaudoEntity.CodiciCategorieVarianti;
				}
			}
		}

		/// <summary>
		/// Relies on the fields set by the most recent OnDetailGetEntity. An empty or non-list
		/// result leaves the cache and the row untouched. Otherwise the old entry is replaced by
		/// the new key with the edited rows, and the row is marked as selected.
		/// </summary>
		private void RigheSelezioneGenerazioneRapportiCollaudo_OnDetailClose(object result)
		{
            RigaSelezioneGenerazioneRapportiCollaudo riga = RigheSelezioneGenerazioneRapportiCollaudo.CurrentItem as RigaSelezioneGenerazioneRapportiCollaudo;
			List<RigaDettaglioMovimentazioneBase> dettagliInseriti = result as List<RigaDettaglioMovimentazioneBase>;
			if (dettagliInseriti != null && dettagliInseriti.Count() > 0)
			{
				if (mKey != null && mDettagliModificati.ContainsKey(mKey))
				{
					mDettagliModificati.Remove(mKey);
				}
				mDettagliRigaResult.DettagliMovimentazione = dettagliInseriti;
				mDettagliModificati.Add(mDettagliModificatiKey, mDettagliRigaResult);
                riga.IsSelected = TempTableColumnIsSelected.Selected;
                MessageList messageList = new MessageList();
				CheckSostituzione(dettagliInseriti, messageList);
				if (messageList.Count > 0)
				{
					base.ClientCommand.ShowUserMessage(new TextItem("Attenzione:", -1), messageList);
				}
			}
		}

		/// <summary>
		/// For each detail that names a replaced detail number, adds one info message if the detail
		/// with that number is still Unchanged. Example: if detail 5 has DettaglioSostituzione 2
		/// and detail 2 is Unchanged, the message reports Nr 2. Two details replacing 2 give two
		/// messages.
		/// </summary>
		private void CheckSostituzione(List<RigaDettaglioMovimentazioneBase> dettagliInseriti, MessageList messageList)
		{
			using (IEnumerator<RigaDettaglioMovimentazioneBase> enumerator = dettagliInseriti.Where((RigaDettaglioMovimentazioneBase a) => a.DettaglioSostituzione != 0).GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					RigaDettaglioMovimentazioneBase riga = enumerator.Current;
					if (dettagliInseriti.Where((RigaDettaglioMovimentazioneBase a) => a.NrDettaglioMovimentazione == riga.DettaglioSostituzione && a.State == EntityState.Unchanged).Count() > 0)
					{
						messageList.Add(new MessageItem("Il dettaglio Nr {0} è stato sostituito ma non è stata modificata la quantità", -1, MessageType.Info, riga.DettaglioSostituzione.ToString()));
					}
				}
			}
		}

		#endregion

        #region Filtri

        /// <summary>
        /// When validity dates are managed, the where pattern ORs two conditions: an end of
        /// validity on or after the application date, or a null end of validity. Only articles with
        /// a non-zero inspection class are ever offered.
        /// </summary>
        private void Articoli_BrowserFilter(BrowserFilterArg arg)
		{
			if (Entity.AbilitaGestioneDateValidita)
			{
				arg.Filters.ForceWherePattern = "(DataFineValidita OR FineValiditaNulla) AND TipoArticoloProduzione";
				arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", "MAGAnagraficaArticoli", DataType.Date, Operator.GreatEqual, UserContext.Current.DataApplicazione));
				arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "MAGAnagraficaArticoli", DataType.Date, Operator.Equal, null));
			}
			arg.Filters.Add(new DataParameter("IdClasseCollaudo", "IdClasseCollaudo", "MAGAnagraficaArticoli", DataType.Int, Operator.NotEqual, 0));
		}

		protected void CodClasse_BrowserFilter(BrowserFilterArg arg)
		{
			// The year comes from the registration date, or from the application date when none is
			// set.
			arg.Filters.Add(new DataParameter("Anno", "Anno", null, DataType.Int, Operator.Equal, (!DBHelper.IsNullDate(Entity.DataRegistrazione)) ? Entity.DataRegistrazione.Year : UserContext.Current.DataApplicazione.Year));
		}

		/// <summary>
		/// Virtual, so derived managers can change the quality-deposit lookup; without the quality
		/// licence, all deposits are listed.
		/// </summary>
		protected virtual void CodDepQualita_BrowserFilter(BrowserFilterArg arg)
		{
			if (LicenseHelper.IsEnabled(ModuliGestionali.Qualita))
			{
				arg.Filters.Add(new DataParameter("TipologiaDepositoQualita", "TipologiaDepositoQualita", null, DataType.Int, Operator.Equal, TipoDepositoQualita.Quarantena));
			}
		}

		protected void DepositoOperativo_BrowserFilter(BrowserFilterArg arg)
		{
			arg.Filters.Add(new DataParameter("TipologiaDepositoQualita", "TipologiaDepositoQualita", null, DataType.Int, Operator.Equal, TipoDepositoQualita.Operativo));
		}

		protected void CodCausaleScaricoDepQualita_BrowserFilter(BrowserFilterArg arg)
		{
			// Scarico causals must be deposit-to-deposit moves that decrease available quantity.
			arg.Filters.Add(new DataParameter("MovDaDepADep", "MovDaDepADep", null, DataType.Boolean, Operator.Equal, true));
			arg.Filters.Add(new DataParameter("FlagQtaDisponibile", "FlagQtaDisponibile", null, DataType.Int, Operator.Equal, Segno.Negativo));
		}

		protected void CodCausaleCaricoDepOperativo_BrowserFilter(BrowserFilterArg arg)
		{
			// This filter and the two identical ones below accept only causals that are not
			// deposit-to-deposit and that increase available quantity.
			arg.Filters.Add(new DataParameter("MovDaDepADep", "MovDaDepADep", null, DataType.Boolean, Operator.Equal, false));
			arg.Filters.Add(new DataParameter("FlagQtaDisponibile", "FlagQtaDisponibile", null, DataType.Int, Operator.Equal, Segno.Positivo));
		}

		protected void CausaleCaricoDepositoRicondizionamento_BrowserFilter(BrowserFilterArg arg)
		{
			arg.Filters.Add(new DataParameter("MovDaDepADep", "MovDaDepADep", null, DataType.Boolean, Operator.Equal, false));
			arg.Filters.Add(new DataParameter("FlagQtaDisponibile", "FlagQtaDisponibile", null, DataType.Int, Operator.Equal, Segno.Positivo));
		}

		protected void DepositoRicondizionamento_BrowserFilter(BrowserFilterArg arg)
		{
			// Unlike the defect and operative deposit lookups, which require operative deposits,
			// this one excludes them.
			arg.Filters.Add(new DataParameter("TipologiaDepositoQualita", "TipologiaDepositoQualita", null, DataType.Int, Operator.NotEqual, TipoDepositoQualita.Operativo));
		}

		protected void CausaleCaricoDepositoDifettosita_BrowserFilter(BrowserFilterArg arg)
		{
			arg.Filters.Add(new DataParameter("MovDaDepADep", "MovDaDepADep", null, DataType.Boolean, Operator.Equal, false));
			arg.Filters.Add(new DataParameter("FlagQtaDisponibile", "FlagQtaDisponibile", null, DataType.Int, Operator.Equal, Segno.Positivo));
		}

		protected void DepositoDifettosita_BrowserFilter(BrowserFilterArg arg)
		{
			arg.Filters.Add(new DataParameter("TipologiaDepositoQualita", "TipologiaDepositoQualita", null, DataType.Int, Operator.Equal, TipoDepositoQualita.Operativo));
		}
		#endregion

		#region Funzioni Private

		private void Esito_PositiveControlDescriptor_UserSelect(UserSelectArg arg)
		{
			// The outcome window stays open, so several reports can be opened in turn.
			arg.CloseWindow = false;
            RigaEsitoPositivoGenerazioneRapportoCollaudo riga = arg.CurrentItem as RigaEsitoPositivoGenerazioneRapportoCollaudo;
			if (arg.CurrentItem != null)
			{
				base.ClientCommand.ShowCard("RapportoCollaudo", riga.IdRapporto);
			}
		}

		private void Operatore_BrowserFilter(BrowserFilterArg arg)
		{
			// Only active workers are offered.
			arg.Filters.Add(new DataParameter("NotDisattivo", "Disattivo", "PRDOperai", DataType.Boolean, Operator.Equal, false));
		}

		/// <summary>
		/// Returns null to allow opening the detail; a null row also returns null.
		/// </summary>
		private MessageItem GetMessaggioAbilitazioneDettagli(RigaSelezioneGenerazioneRapportiCollaudo riga)
		{
			if (riga != null && !riga.GestitoDettagliOrUbicazioni && !riga.GestitoVarianti)
			{
				return new MessageItem("Impossibile visualizzare i dettagli: articolo non gestito a dettagli o varianti.", -1);
			}
			return null;
		}

		/// <summary>
		/// Returns false only when every listed filter is blank or a null date. Deposit,
		/// anagraphic, order and inspection level are not checked, so setting only those still
		/// counts as no filter.
		/// </summary>
		private bool CheckFiltri()
		{
            if (String.IsNullOrWhiteSpace(Entity.ArticoloDa) && String.IsNullOrWhiteSpace(Entity.ArticoloA) && String.IsNullOrWhiteSpace(Entity.Descrizione) && DBHelper.IsNullDate(Entity.DataRegistrazioneDa) && 
                DBHelper.IsNullDate(Entity.DataRegistrazioneA) && String.IsNullOrWhiteSpace(Entity.NumeroDocumentoDa) && String.IsNullOrWhiteSpace(Entity.NumeroDocumentoA) && string.IsNullOrWhiteSpace(Entity.ArticoloDa) &&
                String.IsNullOrWhiteSpace(Entity.ArticoloA) && String.IsNullOrWhiteSpace(Entity.Descrizione) && String.IsNullOrWhiteSpace(Entity.CategoriaMerceologica) && String.IsNullOrWhiteSpace(Entity.CategoriaStatistica) && 
                String.IsNullOrWhiteSpace(Entity.Famiglia) && String.IsNullOrWhiteSpace(Entity.Classe) && String.IsNullOrWhiteSpace(Entity.Natura) && String.IsNullOrWhiteSpace(Entity.Marca) && 
                String.IsNullOrWhiteSpace(Entity.Modello) && String.IsNullOrWhiteSpace(Entity.CategoriaProvvigioni) && String.IsNullOrWhiteSpace(Entity.Reparto) && String.IsNullOrWhiteSpace(Entity.CategoriaValorizzazione))
			{
				return false;
			}
			return true;
		}

		private void OnDataSlaveChanged_Master_IsSelected(RigaSelezioneGenerazioneRapportiCollaudo rigaProdottoFinito)
		{
			// Copies the row's id and selection state into the entity; the server action runs only
			// when the row is no longer selected.
			Entity.RigaMasterModificata.IdDocumento = rigaProdottoFinito.IdMovMag;
			Entity.RigaMasterModificata.IsSelected = rigaProdottoFinito.IsSelected;
			if (rigaProdottoFinito.IsSelected != TempTableColumnIsSelected.Selected)
			{
				mServerCommand.ExecuteAction("OnDataSlaveChanged_Master_IsSelected", Entity);
			}
		}

		/// <summary>
		/// Resets document numbers, the article range, description, registration dates and deposit;
		/// the other filters are left as they are.
		/// </summary>
		private void PulisciFiltri()
		{
			Entity.NumeroDocumentoDa = string.Empty;
			Entity.NumeroDocumentoA = string.Empty;
			Entity.ArticoloDa = string.Empty;
			Entity.ArticoloA = string.Empty;
			Entity.Descrizione = string.Empty;
			Entity.DataRegistrazioneDa = DBHelper.NullDateValue;
			Entity.DataRegistrazioneA = DBHelper.NullDateValue;
			Entity.Deposito = string.Empty;
		}
		#endregion
	}
}
