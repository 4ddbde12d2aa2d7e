using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Factories;
using System;
using System.Collections.Generic;
using System.IO;

namespace Pellarex.CRM
{
    /// <summary>
    /// Classe di gestione dell'import di anagrafiche leads
    /// </summary>
    public class ImportazioneLeadsManager : UIManagerBase
    {
        #region Members

        #region Comando
        /// <summary>
        /// Comando per la gestione della wizard
        /// </summary>
        protected WizardCommand mServerCommand;
        #endregion Comando

        #region Entità
        /// <summary>
        /// Entità eseguita
        /// </summary>
        public ImportazioneLeadsEntity Entity => (ImportazioneLeadsEntity)mEntity;
        #endregion Entità

        #endregion Members

        #region Costruttore
        /// <summary>
        /// Costruttore
        /// </summary>
        public ImportazioneLeadsManager() : base() { }
		#endregion Costruttore

		#region Proprietà
		/// <summary>
		/// Schemi di importazione
		/// </summary>
		public CodeControlDescriptor SchemiImportazione { get; protected set; }

		/// <summary>
		/// Area
		/// </summary>
		public CodeControlDescriptor Area { get; protected set; }

		/// <summary>
		/// Aliquota iva non indetraibile
		/// </summary>
		public CodeControlDescriptor IvaDefault { get; protected set; }
		/// <summary>
		/// Categoria Cliente
		/// </summary>
		public CodeControlDescriptor Categoria { get; protected set; }
		/// <summary>
		/// Agente alla sottoscrizione
		/// </summary>
		public CodeControlDescriptor IdAgente { get; protected set; }
		/// <summary>
		/// Listino di vendita
		/// </summary>
		public CodeControlDescriptor Listino { get; protected set; }

		/// <summary>
		/// Per leggere le anagrafiche
		/// </summary>
		public GridControlDescriptor Anagrafiche { get; protected set; }

		/// <summary>
		/// Controllo per verifica anagrafiche
		/// </summary>
		public ControlDescriptor VerificaPresenzaAnagrafiche { get; protected set; }

		/// <summary>
		/// Controllo per la parita tra Codice postale e città
		/// </summary>
		public ControlDescriptor Parita { get; protected set; }

		/// <summary>
		/// Controllo di ricerca anagrafica
		/// </summary>
		public ControlDescriptor ModalitaRicercaAnagrafica { get; protected set; }

		/// <summary>
		/// Controllo di tipo lead per la tabella anagrafiche
		/// </summary>
		public ComboControlDescriptor Anagrafiche_TipoImportazioneLeads { get; protected set; }

		/// <summary>
		/// ListView per i risultati della simulazione
		/// </summary>
		public ListViewControlDescriptor AnagraficheSimulazione { get; protected set; }

		/// <summary>
		/// Descrittore per il controllo degli esiti del passo
		/// </summary>
		public OperationResultControlDescriptor EsitoResult { get; protected set; }

		/// <summary>
		/// Descrittore per il controllo degli esiti del passo
		/// </summary>
		public OperationResultControlDescriptor ListaControlloResult { get; protected set; }
		/// <summary>
		/// Controllo per il tipo di verifica Anagrafica
		/// </summary>
		public ComboControlDescriptor TipoAnagraficaVerifica { get; protected set; }

		/// <summary>
		/// Controllo per il selezione del file degli scarti
		/// </summary>
		public SelectFileControlDescriptor FileScarti { get; protected set; }

		/// <summary>
		/// Profilazione
		/// </summary>
		public CodeControlDescriptor Profilazione { get; protected set; }

		/// <summary>
		/// Famiglia
		/// </summary>
		public CodeControlDescriptor Famiglia { get; protected set; }

		/// <summary>
		/// Tipologia
		/// </summary>
		public CodeControlDescriptor Tipologia { get; protected set; }

		/// <summary>
		/// Valutazione
		/// </summary>
		public CodeControlDescriptor Valutazione { get; protected set; }


		#endregion Proprietà

		#region Metodi di inizializzazione

		/// <summary>
		/// Inizializza il manager
		/// </summary>
		public override void OnInit()
        {
            base.OnInit();
            //Creo un comando server 
            mServerCommand = CreateCommand<WizardCommand>();
            //Descrittore per il controllo di select del file
            FileScarti.DialogType = DialogType.SaveFile;
            // The rejected-rows file is always saved as .xlsx through a save dialog.
            FileScarti.Filter = "File excel (*.xlsx)|*.xlsx";
            FileScarti.ShowFullPath = true;

            //Descrittore della risorsa di agente alla sottoscrizione
            IdAgente.ViewName = "AnagraficaAgenti";
            IdAgente.BrowserStart = UIUtility.BrowserStartAnagrafiche;
            //Descrittore della risorsa di Area
            Area.ViewName = "Aree";
            //Descrittore della risorsa di Categoria Cliente
            Categoria.ViewName = "CategorieClienti";
            //Descrittore della risorsa di aliquota iva indetraibile
            IvaDefault.ViewName = "AliquoteIvaNonIndetraibili";
            //Descrittore della risorsa di Listino di vendita
            Listino.ViewName = "ListinoGriglia";
            Listino.BrowserFilter = Listino_BrowserFilter;

            //Definico i permessi di aggiunta / cancellazione elementi
            Anagrafiche.AllowAddNew = false;
            // Rows come only from the imported file. The grid allows editing but not adding or
            // removing rows.
            Anagrafiche.AllowDelete = false;
            Anagrafiche.BeforeDataEdit = Anagrafiche_BeforeDataEdit;

            AnagraficheSimulazione.AllowFilterBar = true;

            //Blocco la modifica del controllo di ricerca
            ModalitaRicercaAnagrafica.IsReadOnly = true;

            //Descrittore della risorsa degli schemi di importazione
            SchemiImportazione.ViewName = "SchemiImportazioneLeads";

            // Selecting a positive outcome opens that lead's card.
            EsitoResult.PositiveControlDescriptor.UserSelect = PositiveControlDescriptor_UserSelect;
			Profilazione.ViewName = "Profilazione";
			Famiglia.ViewName = "FamiglieProfilazione";
			Tipologia.ViewName = "TipologieProfilazione";
			Valutazione.ViewName = "ValoriProfilazione";

            // These browser filters read the current Tipologia, Famiglia and Profilazione, so each
            // list narrows to what is already chosen above it.
            Profilazione.BrowserFilter = Profilazione_BrowserFilter;
            Famiglia.BrowserFilter = Famiglia_BrowserFilter;
            Valutazione.BrowserFilter = Valutazione_BrowserFilter;


        }
        #endregion Metodi di inizializzazione

        #region Eventi
        /// <summary>
        /// Gestisce il caricamento dei dati.
        /// Imposta i controlli in modalità di edit o read-only
        /// </summary>
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

			// Parita's read-only state is set only here, from VerificaParitaCitta at load.
			// VerificaPresenzaAnagrafiche is also updated when its flag changes.
			VerificaPresenzaAnagrafiche.IsReadOnly = !Entity.VerificaPresenzaAnagrafica;
			Parita.IsReadOnly = !Entity.VerificaParitaCitta;
            // FileScarti always starts read-only. Only a change of GeneraFileDiScarti to true
            // unlocks it.
            FileScarti.IsReadOnly = true;
            
            // Both combos read VerificaPresenzaAnagrafica and ForzaDatiAnagrafici, so they run
            // after base.OnDataLoaded has loaded the entity.
            ImpostaComboForzaScarta();
			ImpostaComboTipoAnagraficaVerifica();
        }
        /// <summary>
        /// Evento Browser filter per il Listino
        /// </summary>
        /// <param name="arg"></param>
        private void Listino_BrowserFilter(BrowserFilterArg arg)
        {
            // The price list browser offers only lists of type VenditaFatture.
            arg.Filters.Add(new DataParameter("TipoListino", "TipoListino", null, DataType.Int, Operator.Equal, TipoListino.VenditaFatture));
        }

        /// <summary>
        /// Blocca l'esecuzione di determinate azioni a seconda della fase in cui 
        /// si trova l'entità
        /// </summary>
        /// <param name="action">l'azione da eseguire</param>
        /// <returns></returns>
        protected override bool OnAllowAction(string action)
        {
            switch (action)
            {
                case "PreviousPhase":
                    // Going back is refused once the wizard is in Esito. Entering Esito has
                    // already run EseguiSalvataggio, so this keeps the rejected-rows file from
                    // being written again by stepping back and forward.
                    return (Entity.CurrentState != "Esito");
                case "LastPhase":
                    // LastPhase is always refused. The wizard must advance through NextPhase,
                    // because the ListaControllo and Esito handling in OnAfterAction only runs on
                    // NextPhase.
                    return false;
                default:
                    return base.OnAllowAction(action);
            }
        }

        /// <summary>
        /// Visualizza le anagrafiche duplicate se richiesto
        /// </summary>
        /// <param name="action">L'azione da eseguire</param>
        protected override void OnAction(string action)
        {
            // The duplicate view opens after base.OnAction has run for the same action.
            base.OnAction(action);
            //Nel caso si visualizzino le anagrafiche
            if (action == "CMVisualizzaAnagraficheDuplicate")
            {
                VisualizzaAnagraficheDuplicate();
            }
        }
        /// <summary>
        /// Istanzia risorse e gestisce le operazioni dopo le azioni
        /// </summary>
        /// <param name="action">l'azione eseguita</param>
        protected override void OnAfterAction(string action)
        {
            // Phase handling runs after base.OnAfterAction, once CurrentState holds the phase just
            // entered.
            base.OnAfterAction(action);
            switch (action)
            {
                case "NextPhase":
                    switch (Entity.CurrentState)
                    {
                        case "ListaControllo":
                            //Nascondo il descrittore positivo
							ListaControlloResult.ShowPositiveResult = false;
							//Se ci sono elementi mostro gli errori, altrimenti metto un messaggio che comunica al lete di aver superato correttamente la lista di controllo
							if (Entity.ListaControlloNegativo == null || Entity.ListaControlloNegativo.Master.IsEmpty)
                            {
                                MessageList messageList = new MessageList();
                                //Salvo l'esito della lista di controllo
                                messageList.Add(new MessageItem("Lista di Controllo eseguita senza errori.", -1, MessageType.Info));
                                ClientCommand.ShowUserMessage(new TextItem("Pianificazione Attività"), messageList);
                                // The success message replaces the negative-results panel, whose
                                // positive part is already hidden.
                                return;
                            }
                            break;
                        case "Esito":
                            if (Entity.EsitoPositivo != null)
                            {
                                // The filter bar on positive outcomes is enabled only when that
                                // list exists.
                                EsitoResult.PositiveControlDescriptor.AllowFilterBar = true;
                            }
                            //Verifico se ci sono elementi nella lista di esiti negativi
                            if (Entity.EsitoNegativo != null && !Entity.EsitoNegativo.Master.IsEmpty)
                            {
                                EsitoResult.ShowNegativeResult = true;
                            }
                            else
                            {
                                EsitoResult.ShowNegativeResult = false;
                            }
                            // Runs after the outcome lists have been set up, on each NextPhase
                            // that lands in Esito.
                            EseguiSalvataggio();
                            break;
                        default:
                            break;
                    }
                    break;
                default:
                    break;
            }
        }


        /// <summary>
        /// Gestisce la visualizzazione dell'agente, aliquota, categoria e area
        /// stampa la descirzione nella proprietà associata
        /// </summary>
        /// <param name="e"></param>
        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);
            
            switch (e.Property)
            {
                case "Area":
                    // The description comes from the last browser pick. An empty code clears it,
                    // so the code and its description stay in step.
                    if (!string.IsNullOrWhiteSpace(Entity.Area))
                        Entity.DescrizioneArea = Area.LastBrowserResult.Description;
                    else
                        Entity.DescrizioneArea = string.Empty;
                    break;
                case "IvaDefault":
                    if (!string.IsNullOrWhiteSpace(Entity.IvaDefault))
                        Entity.DescrizioneIvaDefault = IvaDefault.LastBrowserResult.Description;
                    else
                        Entity.DescrizioneIvaDefault = string.Empty;
                    break;
                case "Categoria":
                    if (!string.IsNullOrWhiteSpace(Entity.Categoria))
                        Entity.DescrizioneCategoria = Categoria.LastBrowserResult.Description;
                    else
                        Entity.DescrizioneCategoria = string.Empty;
                    break;
                case "IdAgente":
                    // For IdAgente, IdListino and Valutazione, 0 means no selection.
                    if (Entity.IdAgente != 0)
                        Entity.DescrizioneIdAgente = IdAgente.LastBrowserResult.Description;
                    else
                        Entity.DescrizioneIdAgente = string.Empty;
                    break;
                case "IdListino":
                    if (Entity.IdListino != 0)
                        Entity.DescrizioneIdListino = Listino.LastBrowserResult.Description;
                    else
                        Entity.DescrizioneIdListino = string.Empty;
                    break;
				case "Valutazione":
					if (Entity.Valutazione != 0)
						Entity.DescrizioneValutazione = Valutazione.LastBrowserResult.Description;
					else
						Entity.DescrizioneValutazione = string.Empty;
					break;
				case "Profilazione":
					if (!string.IsNullOrWhiteSpace(Entity.Profilazione))
					{
						// Picking a profile fills in its Tipologia and Famiglia from the profile
						// record. A description is only replaced when its lookup is valid,
						// otherwise the previous text stays. An invalid profile leaves every field
						// unchanged.
						Profilazione profilazione = AlbeTorCRM.GetProfilazione(mServerCommand.AlbeTor, Entity.Profilazione);
						if (profilazione.IsValid)
						{
							Entity.Tipologia = profilazione.Tipologia;
							if (!string.IsNullOrWhiteSpace(Entity.Tipologia))
							{
								TipologiaProfilazione tipoProf = AlbeTorCRM.GetTipoloigaProfilazione(mServerCommand.AlbeTor, Entity.Tipologia);
								if (tipoProf.IsValid)
								{
									Entity.DescrizioneTipologia = tipoProf.Descrizione;
								}
							}

							Entity.Famiglia = profilazione.Famiglia;
							if (!string.IsNullOrWhiteSpace(Entity.Famiglia))
							{
								FamigliaProfilazione famProf = AlbeTorCRM.GetFamigliaProfilazione(mServerCommand.AlbeTor, Entity.Famiglia);
								if (famProf.IsValid)
								{
									Entity.DescrizioneFamiglia = famProf.Descrizione;
								}
							}

							Entity.ValoreProfilazione = profilazione.ValoreProfilazione;
							Entity.DescrizioneProfilazione = profilazione.Descrizione;
						}
					}
					else
					{
						// Valutazione and ValoreProfilazione are reset together because the
						// valuation browser filters on ValoreProfilazione.
						Entity.Valutazione = 0;
						Entity.ValoreProfilazione = 0;
						Entity.DescrizioneProfilazione = string.Empty;
					}
					break;
				case "Famiglia":
					if (!string.IsNullOrWhiteSpace(Entity.Famiglia))
					{
						FamigliaProfilazione famProf = AlbeTorCRM.GetFamigliaProfilazione(mServerCommand.AlbeTor, Entity.Famiglia);
						if (famProf.IsValid)
						{
							Entity.Tipologia = famProf.Tipologia;
							if (!string.IsNullOrWhiteSpace(Entity.Tipologia))
							{
								TipologiaProfilazione tipoProf = AlbeTorCRM.GetTipoloigaProfilazione(mServerCommand.AlbeTor, Entity.Tipologia);
								if (tipoProf.IsValid)
								{
									Entity.DescrizioneTipologia = tipoProf.Descrizione;
								}
							}
							// Changing the family drops the profile and valuation picked under the
							// previous family. The profile browser filters on CodFamiglia.
							Entity.Profilazione = string.Empty;
							Entity.Valutazione = 0;
							Entity.ValoreProfilazione = 0;

							Entity.DescrizioneFamiglia = famProf.Descrizione;
						}
					}
					else
					{
						Entity.Profilazione = string.Empty;
						Entity.Valutazione = 0;
						Entity.ValoreProfilazione = 0;
						Entity.DescrizioneFamiglia = string.Empty;
					}
					break;
				case "Tipologia":
					// Tipologia is the top of the chain Tipologia, Famiglia, Profilazione,
					// Valutazione. Any change clears everything below it, even when the same code
					// is chosen again.
					Entity.Famiglia = string.Empty;
					Entity.Profilazione = string.Empty;
					Entity.Valutazione = 0;
					Entity.ValoreProfilazione = 0;
					if (!string.IsNullOrWhiteSpace(Entity.Tipologia))
					{
						Entity.DescrizioneTipologia = Tipologia.LastBrowserResult.Description;
					}
					else
					{
						Entity.DescrizioneTipologia = string.Empty;
					}
					break;
				case "VerificaPresenzaAnagrafica":
                    //Blocco la modifica della modalità di ricerca se non è selezionato
                    VerificaPresenzaAnagrafiche.IsReadOnly = !Entity.VerificaPresenzaAnagrafica;
                    //Se non faccio la verifica dell'anagrafica disimpegno anche l'opzione della modalità di ricerca
                    if (!Entity.VerificaPresenzaAnagrafica)
                    {
                        // Forcing only makes sense when duplicates are searched, so it is switched
                        // off together with the check. The combo and grid settings are then
                        // rebuilt from the new flags.
                        Entity.ForzaDatiAnagrafici = false;
                    }

                    ImpostaComboForzaScarta();
					ImpostaComboTipoAnagraficaVerifica();
					break;
                case "ForzaDatiAnagrafici":
                    ImpostaComboForzaScarta();
                    break;
                case "GeneraFileDiScarti":
					//Nel caso sia mostrato o meno il percorso dello scarto
					if (Entity.GeneraFileDiScarti)
					{
						FileScarti.IsReadOnly = false;
					}
					else
					{
						FileScarti.IsReadOnly = true;
                        // The path is cleared so a path chosen earlier is not kept once the
                        // rejected-rows file is switched off.
                        Entity.PercorsoFileScarti = string.Empty;
                    }
					break;
				case "NomeFile":
                    if (!string.IsNullOrWhiteSpace(Entity.NomeFile))
                    {
                        try
                        {
                            // The file is read into BinaryResult as soon as a name is set. The
                            // exact type check matches only IOException itself, such as a file
                            // locked by another process. Derived types like FileNotFoundException
                            // go to the rethrow branch.
                            Entity.BinaryResult = new BinaryResultEntity(Entity.NomeFile);
                        }
                        catch (Exception ex)
                        {
                            // The name is kept before clearing the field so the message can still
                            // show it. Clearing it forces the user to pick the file again.
                            string lNomeFile = Entity.NomeFile;
                            Entity.NomeFile = string.Empty;
                            if (ex.GetType() == typeof(System.IO.IOException))
                            {
                                ClientCommand.ShowUserMessage(new MessageItem("Impossibile accedere al file {0} perchè è in uso da un altro processo", -1, MessageType.Error, new[] { lNomeFile }));
                            }
                            else
                            {
                                throw ex;
                            }
                        }

                    }
                    break;
                default:
                    break;
            }

        }
        /// <summary>
        /// Gestisce qualsiasi validazione prima di eseguire un azione
        /// </summary>
        /// <param name="action">l'azione da eseguire</param>
        /// <returns></returns>
        protected override MessageList OnBeforeAction(string action)
        {
            MessageList lResult = base.OnBeforeAction(action);
            // The base result is returned unchanged, and no extra checks are added here.
            return lResult;
        }

        /// <summary>
        /// Blocca la modifica del tipo di importazione per le righe non duplicate
        /// </summary>
        /// <param name="args"></param>
        protected virtual void Anagrafiche_BeforeDataEdit(BeforeDataEditArg args)
        {
            //Se la riga non è un duplicata
            if (((args.CurrentItem as RigaLeadImportatoBase).AnagraficaTrovata == false) && args.Property == nameof(RigaLeadImportatoBase.TipoImportazioneLeads))
            {
                // Setting CancelMessage rejects the edit. Only TipoImportazioneLeads on rows with
                // AnagraficaTrovata false is blocked. Other columns, and duplicate rows, stay
                // editable.
                args.CancelMessage = new TextItem("L'anagrafica non è duplicata, non è possibile decidere se forzare o scartare.");
                return;
            }
        }
        /// <summary>
        /// Gestisce l'azione di selezione di un'elemento nell'esito della wizard
        /// </summary>
        /// <param name="arg"></param>
        private void PositiveControlDescriptor_UserSelect(UserSelectArg arg)
        {
            //Casto l'elemento selezionato
            ImportazioneLeadsEsitoPositivo esitoPositivo = arg.CurrentItem as ImportazioneLeadsEsitoPositivo;

            // Only positive-outcome rows open a card. The window stays open so several leads can
            // be opened in turn.
            if (esitoPositivo != null)
            {
                //Mantengo la card aperta
                arg.CloseWindow = false;
                //Apro la card associata all'anagrafica
                ClientCommand.ShowCard("AnagraficaLeads", esitoPositivo.IdAnagrafica);

            }
        }

		/// <summary>
		/// Filtro del browser per la profilazione
		/// </summary>
		/// <param name="arg"></param>
		protected void Profilazione_BrowserFilter(BrowserFilterArg arg)
		{
			//FILTRO PER TIPO PROFILAZIONE (TUTTE O SOLO LE MIE)
			arg.Filters.Add(new DataParameter("TipoProfilazione", "TipoProfilazione", "CRMProfilazione", DataType.Int, Operator.NotEqual, TipoProfilazione.Tutte));
			//FILTRO PER TIPOLOGIA
			if (!string.IsNullOrWhiteSpace(Entity.Tipologia))
			{
				// Tipologia and Famiglia narrow the profile list on top of the filter that
				// excludes TipoProfilazione.Tutte. An empty value adds no filter.
				arg.Filters.Add(new DataParameter("CodTipologia", "CodTipologia", "CRMProfilazione", DataType.String, Operator.Equal, Entity.Tipologia));
			}
			//FILTRO PER FAMIGLIA
			if (!string.IsNullOrWhiteSpace(Entity.Famiglia))
			{
				arg.Filters.Add(new DataParameter("CodFamiglia", "CodFamiglia", "CRMProfilazione", DataType.String, Operator.Equal, Entity.Famiglia));
			}
		}

		/// <summary>
		/// Filtro del browser per la Famiglia
		/// </summary>
		/// <param name="arg"></param>
		protected void Famiglia_BrowserFilter(BrowserFilterArg arg)
		{
			//FILTRO PER TIPOLOGIA
			if (!string.IsNullOrWhiteSpace(Entity.Tipologia))
			{
				arg.Filters.Add(new DataParameter("CodTipologia", "CodTipologia", "CRMFamiglia", DataType.String, Operator.Equal, Entity.Tipologia));
			}
		}

		/// <summary>
		/// Filtro del browser per la valutazione
		/// </summary>
		/// <param name="arg"></param>
		protected void Valutazione_BrowserFilter(BrowserFilterArg arg)
		{

			//FILTRO PER PROFILAZIONE
			if (!string.IsNullOrWhiteSpace(Entity.Profilazione))
			{
				// The valuation filter uses ValoreProfilazione, copied from the chosen profile,
				// not the profile code itself.
				arg.Filters.Add(new DataParameter("CodValProfilazione", "CodValProfilazione", "CRMValProfilazioneRighe", DataType.Int, Operator.Equal, Entity.ValoreProfilazione));
			}
			else
			{
				// With no profile set, the filter is still applied, using -1 in place of
				// ValoreProfilazione.
				arg.Filters.Add(new DataParameter("CodValProfilazione", "CodValProfilazione", "CRMValProfilazioneRighe", DataType.Int, Operator.Equal, -1));
			}
		}
		#endregion Eventi

		#region Metodi Privati
		/// <summary>
		/// Salva il file degli scarti nel percorso indicato
		/// </summary>
		private void EseguiSalvataggio()
        {
            //Verifico se generare il file degli scarti
            if (Entity.GeneraFileDiScarti == true)
            {
                //Scrivo il file degli scarti nel percorso selezionato
                BinaryResultEntity lBinaryResult = SerializeHelper.DataContractDeserialize(Entity.FileExcelScarti) as BinaryResultEntity;
                // FileExcelScarti holds a serialized BinaryResultEntity. If it does not
                // deserialize to one, no file is written and nothing is reported.
                if (lBinaryResult != null)
                {
                    lBinaryResult.BytesToFile(Entity.PercorsoFileScarti);
                }
            }            
        }

        #region Anagrafiche Duplicate


        /// <summary>
        /// Visualizza le anagrafiche duplicate presenti sul database
        /// </summary>
        private void VisualizzaAnagraficheDuplicate()
        {
            RigaLeadImportatoBase lRigaLead = (Anagrafiche.CurrentItem as RigaLeadImportatoBase);
            if (lRigaLead != null)
            {
                // The modal gets the check table name and the row id. When it returns true, the
                // row's import type is reset to None, so neither Forza nor Scarta stays applied.
                LeadsDuplicatiParamEntity lParam = new LeadsDuplicatiParamEntity(Entity.VerificaAnagrafiche.TableName, lRigaLead.IdRigaLeads);
                //Richiamo la modale di ricerca dei duplicati                
                if (ClientCommand.ShowModal<Boolean>("LeadsDuplicati", null, serverParam: lParam))
                {
                    //impongo imposto il tipo di importazione del lead
                    lRigaLead.TipoImportazioneLeads = TipoImportazioneLeads.None;
                }                
            }
        }
        #endregion Anagrafiche Duplicate


        /// <summary>
        /// Imposta i valori nascosti della combo del tipo di anagrafica da verificare
        /// e ne abilita / blocca la modifica in base alla verifica di presenza anagrafica
        /// </summary>
        private void ImpostaComboTipoAnagraficaVerifica()
        {
            // AnagraficaLeads is hidden from the check-type combo whatever the value of
            // VerificaPresenzaAnagrafica. Only the read-only state depends on that flag.
            TipoAnagraficaVerifica.HiddenValues.Add((short)Pellarex.Enum.TipoAnagrafica.Lead);
            if (Entity.VerificaPresenzaAnagrafica)
            {
                TipoAnagraficaVerifica.IsReadOnly = false;
            }
            else
            {
                TipoAnagraficaVerifica.IsReadOnly = true;
            }

        }
        /// <summary>
        /// Imposta il valore da mostrare nella combo 
        /// aggiorna la griglia anagrafica in modo da rendere abilitata / bloccata la modifica di forza / scarta in base ai parametri selezionati
        /// </summary>
        private void ImpostaComboForzaScarta()
        {

            // The import-type and found-record columns are shown only while the duplicate check is
            // on. Without the check there is no choice to make per row.
            if (Entity.VerificaPresenzaAnagrafica)
            {
                //Mostro la colonna del tipo è searchable
                Anagrafiche.HiddenColumns.Remove(nameof(RigaLeadImportatoBase.TipoImportazioneLeads));
                Anagrafiche.HiddenColumns.Remove(nameof(RigaLeadImportatoBase.AnagraficaTrovata));
                Anagrafiche_TipoImportazioneLeads.IsReadOnly = false;
                // Clearing first matters. Each call hides exactly one of Forza and Scarta. Without
                // it, switching ForzaDatiAnagrafici back and forth would end with both values
                // hidden.
                Anagrafiche_TipoImportazioneLeads.HiddenValues.Clear();
                //Se forzo imposto la visibilità
                if (Entity.ForzaDatiAnagrafici)
                {
                    // When forcing is on, the user can choose Forza but not Scarta for a duplicate
                    // row. When it is off, the reverse applies.
                    Anagrafiche_TipoImportazioneLeads.HiddenValues.Add((int)TipoImportazioneLeads.Scarta);
                }
                else
                {
                    Anagrafiche_TipoImportazioneLeads.HiddenValues.Add((int)TipoImportazioneLeads.Forza);
                }
            }
            else
            {
                // With the check off, the import-type column is hidden and also made read-only.
                Anagrafiche_TipoImportazioneLeads.IsReadOnly = true;
                //Nascondo la colonna del tipo è searchable
                Anagrafiche.HiddenColumns.Add(nameof(RigaLeadImportatoBase.TipoImportazioneLeads));
				Anagrafiche.HiddenColumns.Add(nameof(RigaLeadImportatoBase.AnagraficaTrovata));
			}
        }

        /// <summary>
        /// Seleziona il file da importare
        /// </summary>
        /// <returns>la lista di messaggi da mostrare all'uente</returns>
        private MessageList SelezionaFileDaImportare()
        {
            MessageList lResult = new MessageList();

            try
            {
                if (string.IsNullOrWhiteSpace(Entity.NomeFile) == false)
                {
                    //Importo il contenuto file sel server
                    Entity.BinaryResult = new BinaryResultEntity(Entity.NomeFile);
                }
            }
            catch (Exception ex)
            {
                //Se il file è in uso restituisco il messaggio per chiudere il file
                if (ex.GetType() == typeof(System.IO.IOException))
                {
                    // Unlike the NomeFile handler, this leaves Entity.NomeFile set and returns the
                    // message instead of showing it.
                    lResult.Add(new MessageItem("Impossibile accedere al file {0} perchè è in uso da un altro processo", -1, MessageType.Error, new[] { Entity.NomeFile }));                    
                }
                else
                {
                    throw ex;
                }
            }

            return lResult;
        }
        #endregion Metodi Privati
    }
}
