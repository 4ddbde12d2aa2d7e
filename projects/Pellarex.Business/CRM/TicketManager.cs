/*
 * Drives the ticket card. OnInit creates the server command and gives each lookup control its view
 * and, where needed, a browser filter that reads the current ticket. OnDataLoaded and
 * OnDataChanged lock or unlock header fields and keep dependent values consistent: customer,
 * contract, product and classification; state, end date and the start/end order. OnAllowAction
 * decides which commands are enabled, and OnAction opens the modals behind them. When an activity
 * modal returns a result, AssegnaAttivita writes it into an activity row and into the ticket
 * header. Every server lookup goes through mServerCommand, so OnInit must run before any handler
 * that reads it.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.Vendite;
using Pellarex.Operativi;
using Pellarex.Magazzino;
using Pellarex.CRM;
using AlbeTorCommon = Pellarex.Common.AlbeTorCommon;

namespace Pellarex.CRM
{
    /// <summary>
    /// Each handler reads and writes the ticket through Entity. Lookups to the server use
    /// mServerCommand.AlbeTor.
    /// </summary>
    public class TicketManager : UIManagerBase
    {
        /// <summary>
        /// Created in OnInit. Every AlbeTorCRM and AlbeTorCommon lookup in this class passes its
        /// AlbeTor, so it stays null until OnInit has run.
        /// </summary>
        protected CardCommand mServerCommand;

        public TicketManager()
        { }
    
        public TicketEntity Entity
        {
            // Uses "as", so it yields null when mEntity is not a TicketEntity. Almost every
            // handler below dereferences it without a check; only Contratto_BrowserFilter tests
            // for null.
            get { return mEntity as TicketEntity; }
        }
        
        /// <summary>
        /// OnInit and the handlers dereference these descriptors without null checks, so each one
        /// must be assigned before OnInit runs.
        /// </summary>
        public ControlDescriptor IdTicket {get; protected set;}
        public CodeControlDescriptor TipologiaProdotto {get; protected set;}
        public CodeControlDescriptor FamigliaProdotto {get; protected set;}
        public CodeControlDescriptor ClasseProdotto {get; protected set;}
        public CodeControlDescriptor Anagrafica {get; protected set;}
		public CodeControlDescriptor Riferimento {get; protected set;}
		public CodeControlDescriptor Operatore {get; protected set;}
		public CodeControlDescriptor Gruppo {get; protected set;}
		public CodeControlDescriptor StatoTicket {get; protected set;}
		public CodeControlDescriptor TipologiaTicket {get; protected set;}
		/// <summary>
		/// Profiling grid. Its column descriptors share the RigheTicketProfilazione_ prefix and are
		/// kept consistent in OnDataSlaveChanged under the slave name "RigheProfilazioneTicket".
		/// </summary>
		public GridControlDescriptor RigheTicketProfilazione {get; protected set;}
		public CodeControlDescriptor RigheTicketProfilazione_Profilazione {get; protected set;}
		public CodeControlDescriptor RigheTicketProfilazione_Valutazione {get; protected set;}
		public CodeControlDescriptor RigheTicketProfilazione_Famiglia {get; protected set;}
		public CodeControlDescriptor RigheTicketProfilazione_Tipologia {get; protected set;}
		/// <summary>
		/// Activity grid. Users cannot type into it; its rows are created and filled only by
		/// AssegnaAttivita and removed by CMCancellaAttivita.
		/// </summary>
		public GridControlDescriptor RigheTicketAttivita {get; protected set;}
		public CodeControlDescriptor RigheAttivitaTicket_CodiceAttivitaTicket {get; protected set;}
		public CodeControlDescriptor RigheAttivitaTicket_StatoTicket {get; protected set;}
		public CodeControlDescriptor RigheAttivitaTicket_TipologiaTicket {get; protected set;}
		public CodeControlDescriptor RigheAttivitaTicket_GruppoCRM {get; protected set;}
		public CodeControlDescriptor RigheAttivitaTicket_Operatore {get; protected set;}
		public CodeControlDescriptor RigheAttivitaTicket_GruppoCRMAssegnazione {get; protected set;}
		public CodeControlDescriptor RigheAttivitaTicket_OperatoreAssegnazione {get; protected set;}
		public ControlDescriptor GestisciAttivita {get; protected set;}
		public ControlDescriptor DateTicket {get; protected set;}
		public ControlDescriptor DataInserimento {get; protected set;}
		public CodeControlDescriptor Contratto {get; protected set;}
		public CodeControlDescriptor Prodotto {get; protected set;}
    
        public override void OnInit()
        {
            // Has to be the first step, because every lookup performed by the handlers uses this
            // command's AlbeTor.
            mServerCommand = CreateCommand<CardCommand>();

            IdTicket.IsReadOnly = true;
            TipologiaProdotto.ViewName = "TipologieProdotti";
            FamigliaProdotto.ViewName = "Famiglie";
            // Families are limited to the chosen product type. Classes (two lines below) are
            // limited to the chosen family and to the current validity date.
            FamigliaProdotto.BrowserFilter = FamigliaProdotto_BrowserFilter;
            ClasseProdotto.ViewName = "ClasseArticoli";
            ClasseProdotto.BrowserFilter = ClasseProdotto_BrowserFilter;
            Anagrafica.ViewName = "AnagraficaClienti";
            // The customer browser opens at UIUtility.BrowserStartAnagrafiche. Its filter narrows
            // it by validity dates only for tickets that are already saved.
            Anagrafica.BrowserStart = UIUtility.BrowserStartAnagrafiche;
            Anagrafica.BrowserFilter = Anagrafica_BrowserFilter;
            Riferimento.ViewName = "RiferimentiAnagrafica";
            Riferimento.BrowserFilter = Riferimento_BrowserFilter;
            Operatore.ViewName = "OperatoriCalendario";
            Operatore.BrowserFilter = Operatore_BrowserFilter;
            Gruppo.ViewName = "GruppiCRM";
            StatoTicket.ViewName = "StatiTicket";
            TipologiaTicket.ViewName = "TipologieTicket";
            TipologiaTicket.BrowserFilter = TipologiaTicket_BrowserFilter;
            RigheTicketProfilazione_Profilazione.ViewName = "Profilazione";
            RigheTicketProfilazione_Famiglia.ViewName = "FamiglieProfilazione";
            RigheTicketProfilazione_Tipologia.ViewName = "TipologieProfilazione";
            RigheTicketProfilazione_Profilazione.BrowserFilter = RigheTicketProfilazione_Profilazione_BrowserFilter;
            RigheTicketProfilazione_Famiglia.BrowserFilter = RigheTicketProfilazione_Famiglia_BrowserFilter;
            RigheTicketProfilazione_Valutazione.ViewName = "ValoriProfilazione";
            RigheTicketProfilazione_Valutazione.BrowserFilter = RigheTicketProfilazione_Valutazione_BrowserFilter;
			// Users cannot add or delete rows in the grid directly. New rows come from the
			// CMInserisciAttivita modal and deletions from CMCancellaAttivita.
			RigheTicketAttivita.AllowAddNew = false;
            RigheTicketAttivita.AllowDelete = false;
			// Together these make the grid read-only cell by cell, and they copy the selected
			// activity's text into NoteAttivitaTicket.
			RigheTicketAttivita.BeforeDataEdit = RigheTicketAttivita_BeforeDataEdit;
			RigheTicketAttivita.CurrentPositionChanged = RigheTicketAttivita_CurrentPositionChanged;
			RigheAttivitaTicket_CodiceAttivitaTicket.ViewName = "CodiciAttivitaTicketGriglia";
            RigheAttivitaTicket_StatoTicket.ViewName = "StatiTicketGriglia";
            RigheAttivitaTicket_TipologiaTicket.ViewName = "TipologieTicketGriglia";
            RigheAttivitaTicket_GruppoCRM.ViewName = "GruppiCRMGriglia";
            RigheAttivitaTicket_Operatore.ViewName = "OperatoriCalendarioGriglia";
            // The assignment columns reuse the views of the GruppoCRM and Operatore columns, so
            // both pairs pick from the same lists.
            RigheAttivitaTicket_GruppoCRMAssegnazione.ViewName = "GruppiCRMGriglia";
            RigheAttivitaTicket_OperatoreAssegnazione.ViewName = "OperatoriCalendarioGriglia";
			Contratto.ViewName = "ContrattiTicketIntervento";
			Contratto.BrowserFilter = Contratto_BrowserFilter;
			Prodotto.ViewName = "Prodotti";
			Prodotto.BrowserFilter = Prodotto_BrowserFilter;
        }

        protected override void OnDataLoaded()
        {
            // Base loading runs first so that Entity holds the loaded data before the read-only
            // flags below are computed from it.
            base.OnDataLoaded();
            
            // When activities drive the ticket, AssegnaAttivita and CMCancellaAttivita set state,
            // type, group, operator and dates from the activity rows, so the header copies of
            // these fields are locked.
            if(Entity.GestisciAttivitaTicket)
            {
                StatoTicket.IsReadOnly = true;
                TipologiaTicket.IsReadOnly = true;
                Gruppo.IsReadOnly = true;
                Operatore.IsReadOnly = true;
                DateTicket.IsReadOnly = true;
            }
            else
            {
                // Without activities, group and operator can be edited only when
                // AbilitazioneGruppoOperatore is set. State, type and dates are always editable in
                // this branch.
                Gruppo.IsReadOnly = !Entity.AbilitazioneGruppoOperatore;
                Operatore.IsReadOnly = !Entity.AbilitazioneGruppoOperatore;
                StatoTicket.IsReadOnly = false;
                TipologiaTicket.IsReadOnly = false;
                DateTicket.IsReadOnly = false;
            }
            
            // Once any activity row exists, the activity-management flag is locked. OnDataChanged
            // also reverts any attempt to switch it off while rows exist.
            if(Entity.RigheAttivitaTicket.Count > 0)
            {
                GestisciAttivita.IsReadOnly = true;
            }
            else
            {
                GestisciAttivita.IsReadOnly = false;
            }
            
            // A contact can be chosen only after a customer is set, because
            // Riferimento_BrowserFilter narrows contacts by IdAnagrafica.
            if(Entity.IdAnagrafica > 0)
            {
                Riferimento.IsReadOnly = false;
            }
            else
            {
                Riferimento.IsReadOnly = true;
            }
			
			// Any non-zero contract locks the product field. OnDataChanged repeats this rule when
			// the customer or the contract changes.
			Prodotto.IsReadOnly = Entity.IdDocContratto != 0;
			// The insertion date can be edited only on a new, unsaved ticket.
			DataInserimento.IsReadOnly = Entity.EntityState != CardEntityState.Added;
        }

        protected override void OnAfterAction(string action)
        {
            base.OnAfterAction(action);

            // The null test comes before Count(), so a missing message set and an empty one are
            // both skipped silently.
            if(action == "Save" && Entity.MessaggioInvioMail != null && Entity.MessaggioInvioMail.Count() > 0)
            {
                // Copies the items into a new MessageList, because ShowUserMessage receives a
                // MessageList.
                MessageList messageList = new MessageList();
                foreach(MessageItem messageItem in Entity.MessaggioInvioMail)
                {
                    messageList.Add(messageItem);
                }

                ClientCommand.ShowUserMessage(new TextItem("Invio Mail Ticket", -1), messageList);
            }
        }

        protected override void OnAction(string action)
        {
            // The base action runs before the custom commands below. Any action name not listed
            // falls through the switch and does nothing more here.
            base.OnAction(action);
            
            AttivitaTicketParamEntity attivitaTicketParamEntity = null;
            AttivitaTicketEntity attivitaTicketEntity = null;

            // The current activity row, or null when the grid has no current row or the row is not
            // a RigaAttivitaTicket. Modify and delete both act on it.
            RigaAttivitaTicket riga = RigheTicketAttivita.CurrentItem as RigaAttivitaTicket;
            
            switch(action)
            {
                case "CMInserisciAttivita" :
                    // Same permission test that OnAllowAction applies. Repeated here, it shows an
                    // explanatory message instead of failing silently.
                    if(!Entity.AbilitazioneInserimentoModificaCancellazione)
                    {
                        ClientCommand.ShowUserMessage(new TextItem("Non è possibile inserire nuove attività.\nE' stata abilitata la gestione dei filtri Ticket ma non è presente nessun operatore associato all'utente di Login.", -1));
                        return;
                    }
                    // A null row asks for parameters for a brand-new activity. A null modal result
                    // leaves the ticket unchanged; otherwise AssegnaAttivita appends a new row.
                    attivitaTicketParamEntity = Entity.GeneraAttivitaTicketParamEntity(null);
                    attivitaTicketEntity = ClientCommand.ShowModal<AttivitaTicketEntity>("AttivitaTicket", null, null, attivitaTicketParamEntity, false);
                    if(attivitaTicketEntity != null)
                    {
                        AssegnaAttivita(attivitaTicketEntity, null);
                    }
                    break;

                case "CMModificaAttivita" :
                    if(!Entity.AbilitazioneInserimentoModificaCancellazione)
                    {
                        ClientCommand.ShowUserMessage(new TextItem("Non è possibile modificare le attività.\nE' stata abilitata la gestione dei filtri Ticket ma non è presente nessun operatore associato all'utente di Login.", -1));
                        return;
                    }
                    
                    // Passes the current row, so AssegnaAttivita overwrites that row instead of
                    // appending. OnAllowAction enables this command only when that row is the last
                    // activity.
                    if(Entity.RigheAttivitaTicket.Count() > 0)
                    {
                        attivitaTicketParamEntity = Entity.GeneraAttivitaTicketParamEntity(riga);
                        attivitaTicketEntity = ClientCommand.ShowModal<AttivitaTicketEntity>("AttivitaTicket", null, null, attivitaTicketParamEntity, false);
                        if(attivitaTicketEntity != null)
                        {
                            AssegnaAttivita(attivitaTicketEntity, riga);
                        }
                    }
                    break;
                
                case "CMCancellaAttivita" :
                    // No permission test here; OnAllowAction already requires permission and a
                    // current row flagged as the last activity.
                    Entity.RigheAttivitaTicket.Remove(riga);
            
                    // Finds the new last row by assuming NrRiga runs from 1 to the row count. For
                    // example, with rows 1, 2 and 3, removing row 3 leaves a count of 2, so row 2
                    // is found. When nothing matches, for instance because the list is now empty,
                    // the header keeps its current values.
                    RigaAttivitaTicket lastRow = Entity.RigheAttivitaTicket.Where(a => a.NrRiga == Entity.RigheAttivitaTicket.Count()).FirstOrDefault();
                    if(lastRow == null)
                    {
                        break;
                    }
                    // Restores the header state and type from the activity that is now the last
                    // one, mirroring what AssegnaAttivita did when that row was written.
                    Entity.TipologiaTicket = lastRow.TipologiaTicket;
                    Entity.IdStatoTicket = lastRow.IdStatoTicket;
                    
                    StatoTicket statoTicket = AlbeTorCRM.GetStatoTicket(mServerCommand.AlbeTor, Entity.IdStatoTicket);
                    if(statoTicket.ChiudiTicket)
                    {
                        // A closing state needs an end. The row's own end is used, or else the
                        // application date and the current time. The hour is stored as seconds
                        // since midnight, so 14:30 gives 14*3600 + 30*60 = 52200.
                        Entity.EndDate = DBHelper.IsNullDate(lastRow.DataFine) ? UserContext.Current.DataApplicazione.Date : lastRow.DataFine;
                        Entity.EndHour = lastRow.OraFine == 0 ? DateTime.Now.Hour * 3600 + DateTime.Now.Minute * 60 : lastRow.OraFine;
                    }
                    else
                    {
                        // A state that does not close the ticket clears the end date and the end
                        // hour.
                        Entity.EndDate = DBHelper.NullDateValue;
                        Entity.EndHour = 0;
                    }

                    // The header takes the assignment group and operator of the remaining last
                    // row, as AssegnaAttivita does for a new one.
                    Entity.GruppoCRM = lastRow.GruppoCRMAssegnazione;
                    Entity.Operatore = lastRow.OperatoreAssegnazione;

                    // Marks the remaining last row, which is the row OnAllowAction checks before
                    // allowing modify or delete.
                    lastRow.IsUltimaAttivita = true;
                    break;
                
                case "CMDescrizioneTicket":
                    DescrizioneTicketParamEntity descrizioneTicketParamEntity = Entity.GeneraDescrizioneTicketParamEntity();
                    // The modal's result is discarded, so nothing on the ticket changes here.
                    ClientCommand.ShowModal<AttivitaTicketEntity>("DescrizioneTicket", null, null, descrizioneTicketParamEntity, false);
                    break;

                case "CruscottoGestioneAssistenza":        
                    // The dashboard opens filtered to this customer and this state. The insertion
                    // date serves as both the start and the end of its date range.
                    ParametriAperturaCruscottoGestioneAssistenza param = new ParametriAperturaCruscottoGestioneAssistenza();
                    param.IdAnagrafica = Entity.IdAnagrafica;
                    param.DataInizio = Entity.DataInserimento;
                    param.DataFine  = Entity.DataInserimento;
                    param.IdStatoTicket = Entity.IdStatoTicket;

                    ClientCommand.ShowDataView("CruscottoGestioneAssistenza", null, param);
                    break;

                case "CMSelezioneProdotti":
                    SelezioneProdotti();
                    break;
				
				case "CMGenerazioneDocumento":
                    // Passes ticket, customer, contract, insertion date and product to the
                    // generation modal.
                    GenerazioneDocumentoDaTicketParamEntity generazioneDocumentoDaTicketParmEntity = new GenerazioneDocumentoDaTicketParamEntity();
                    generazioneDocumentoDaTicketParmEntity.IdTicket = Entity.IdTicket;
                    generazioneDocumentoDaTicketParmEntity.IdAnagrafica = Entity.IdAnagrafica;
                    generazioneDocumentoDaTicketParmEntity.IdContratto = Entity.IdDocContratto;
                    generazioneDocumentoDaTicketParmEntity.DataInserimento = Entity.DataInserimento;
                    generazioneDocumentoDaTicketParmEntity.IdProdotto = Entity.IdProdotto;
                    ResultEntity result = ClientCommand.ShowModal<ResultEntity>("GenerazioneDocumentoDaTicket", null, null, generazioneDocumentoDaTicketParmEntity, false);
					if(result != null)
					{
						// Nothing is shown unless the result carries info messages. When it also
						// carries data, the generated document's card is opened before the message
						// is shown.
						if(result.MessageList.HasInfos)
						{
							if(result.HasData)
							{
								int idDocumento = result.Data.Get<int>("IdDocumento");
								// TipoDocumento arrives as an int. Preventivo opens the
								// OfferteVendita card, and every other type opens OrdiniCliente.
								TipologiaDocumento tipoDocumento = (TipologiaDocumento)result.Data.Get<int>("TipoDocumento");
								ClientCommand.ShowCard(tipoDocumento == TipologiaDocumento.Preventivo ? "OfferteVendita" : "OrdiniCliente", idDocumento);
							}
							ClientCommand.ShowUserMessage(new TextItem("Operazione Terminata", -1), result.MessageList);
						}
					}
					break;
            }
        }

        protected override MessageList OnBeforeAction(string action)
        {
            return base.OnBeforeAction(action);
        }

        protected override bool OnAllowAction(string action)
        {
            switch (action)
            {
                case "Insert":
                case "Delete":
                    // Inserting and deleting whole tickets depends only on the permission flag.
                    if(Entity.AbilitazioneInserimentoModificaCancellazione)
                    {
                        return true;
                    }
                    return false;

                case "CMInserisciAttivita":
                    // Adding an activity requires the card to be in editing (Added or Modified),
                    // activity management to be on, and the user to have permission.
                    if((Entity.EntityState == CardEntityState.Added || Entity.EntityState == CardEntityState.Modified))
                    {
                        if(Entity.GestisciAttivitaTicket)
                        {
                            if(Entity.AbilitazioneInserimentoModificaCancellazione)
                            {
                                return true;
                            }
                        }
                    }
                    return false;

                case "CMModificaAttivita":
                case "CMCancellaAttivita":
                    // Modify and delete also require at least one row, a ticket not imported into
                    // an intervention, and a current row flagged as the last activity. Only the
                    // latest activity can ever be changed.
                    RigaAttivitaTicket riga = RigheTicketAttivita.CurrentItem as RigaAttivitaTicket;
                    if((Entity.EntityState == CardEntityState.Added || Entity.EntityState == CardEntityState.Modified))
                    {
                        if(Entity.GestisciAttivitaTicket)
                        {
                            if(Entity.RigheAttivitaTicket != null && Entity.RigheAttivitaTicket.Count > 0)
                            {
                                if(!Entity.ImportatoInIntervento)
                                {
                                    if(riga != null && riga.IsUltimaAttivita)
                                    {
                                        if(Entity.AbilitazioneInserimentoModificaCancellazione)
                                        {
                                            return true;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    return false;
                
                case "CMDescrizioneTicket":
                    // The description modal is available only for tickets that are already saved.
                    if(Entity.EntityState == CardEntityState.Added)
                    {
                        return false;
                    }
                    return true;

                case "CMSelezioneProdotti":
                    if((Entity.EntityState == CardEntityState.Added || Entity.EntityState == CardEntityState.Modified))
                    {
						// Needs a customer, plus either a contract or, when there is no contract,
						// a product. For example, customer 5 with contract 0 and product 12
						// enables the command, while customer 5 with contract 0 and product 0 does
						// not.
						if(Entity.IdAnagrafica > 0 && (Entity.IdDocContratto > 0 || (Entity.IdDocContratto == 0 && Entity.IdProdotto > 0)))
						{
							return true;
						}
					}
                    return false;
				
				case "CMGenerazioneDocumento":
                    // Document generation is the reverse of the editing commands. It is allowed
                    // only when the card is not in Added or Modified state, a customer is set and
                    // the ticket is not closed.
                    if((Entity.EntityState == CardEntityState.Added || Entity.EntityState == CardEntityState.Modified) || Entity.IdAnagrafica == 0 || Entity.StatoChiusura == StatoChiusuraAttivitaOpportunita.Chiusa)
                    {
                        return false;
					}
                    return true;

                default:
                    return base.OnAllowAction(action);
            }
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            // Base handling runs first. Each case below then reacts to the one property that
            // changed.
            base.OnDataChanged(e);
            switch (e.Property)
            {
				case "IdAnagrafica":
                    // With no customer, the contact is both locked and cleared, so a contact from
                    // another customer cannot remain.
                    if(Entity.IdAnagrafica > 0)
                    {
                        Riferimento.IsReadOnly = false;
                    }
                    else
                    {
                        Riferimento.IsReadOnly = true;
                        Entity.IdRiferimento = 0;
                    }
					// Order matters here. The contract is looked up first, using the current
					// product; the product lock is then computed from that contract; finally
					// ImpostaClassificazione resets the product to 0 and reloads the
					// classification defaults.
					ImpostaInfoContratto();
					Prodotto.IsReadOnly = Entity.IdDocContratto != 0;
                    ImpostaClassificazione();
                    break;

                case "GestisciAttivitaTicket" :
                    // Switching activity management on locks the header fields and empties group
                    // and operator, which will then come from the activities.
                    if(Entity.GestisciAttivitaTicket)
                    {
                        StatoTicket.IsReadOnly = true;
                        TipologiaTicket.IsReadOnly = true;
                        Gruppo.IsReadOnly = true;
                        Operatore.IsReadOnly = true;
                        
                        Entity.GruppoCRM = string.Empty;
                        Entity.Operatore = string.Empty;                        
                        DateTicket.IsReadOnly = true;
                    }
                    else
                    {
                        // Switching it off is refused while activity rows exist: the flag is set
                        // back to its previous value.
                        if(Entity.RigheAttivitaTicket.Count > 0)
                        {
                            Entity.GestisciAttivitaTicket = (bool)e.OldValue;
                        }
                        else
                        {
                            Gruppo.IsReadOnly = !Entity.AbilitazioneGruppoOperatore;
                            Operatore.IsReadOnly = !Entity.AbilitazioneGruppoOperatore;

                            // With no activities, group and operator default to those of the
                            // operator linked to the logged-in user, when such an operator is
                            // found.
                            OperatoreCalendario operatoreCalendario = AlbeTorCRM.GetOperatore(mServerCommand.AlbeTor, UserContext.Current.User, true, false);
                            if(operatoreCalendario.IsValid)
                            {
                                Entity.Operatore = operatoreCalendario.Operatore;
                                Entity.GruppoCRM = operatoreCalendario.GruppoCRM;
                            }
                        }
                        // This step runs in both branches above. State, type and dates are
                        // unlocked, and the start is reset to the application date and current
                        // time; at 09:05 that is 9*3600 + 5*60 = 32700 seconds.
                        StatoTicket.IsReadOnly = false;
                        TipologiaTicket.IsReadOnly = false;
      
                        DateTicket.IsReadOnly = false;
                        Entity.StartDate = UserContext.Current.DataApplicazione.Date;
                        Entity.StartHour = DateTime.Now.Hour * 3600 + DateTime.Now.Minute * 60;
                    }
                    break;

                case "TipologiaProdotto": 
                    // Clearing the product type also clears the family and the class that depend
                    // on it.
                    if(string.IsNullOrWhiteSpace(Entity.TipologiaProdotto))
                    {
                        Entity.Famiglia =  string.Empty;
                        Entity.ClasseArticolo = string.Empty;
                    }
                    break;

                case "Famiglia" : 
                    if(!string.IsNullOrWhiteSpace(Entity.Famiglia))
                    {
                        // Choosing a family fills in its product type. If the lookup is not valid,
                        // the type is left unchanged.
                        Famiglia famiglia = Pellarex.Common.AlbeTorCommon.GetFamiglieProdotto(mServerCommand.AlbeTor, Entity.Famiglia);
                        if(famiglia.IsValid)
                        {
                            Entity.TipologiaProdotto = famiglia.TipologiaProdotto;
                        }
                    }
                    else
                    {
                        // Clearing the family clears both the type above it and the class below
                        // it.
                        Entity.TipologiaProdotto = string.Empty;
                        Entity.ClasseArticolo = string.Empty;
                    }
                    break;

                case "ClasseArticolo":
                    if(!string.IsNullOrWhiteSpace(Entity.ClasseArticolo))
                    {
                        // Choosing a class walks upward: class to family, then family to product
                        // type. A class with no family clears both of them.
                        ClasseArticolo classeArticolo = Pellarex.Common.AlbeTorCommon.GetClasseArticolo(mServerCommand.AlbeTor, Entity.ClasseArticolo);
                        if(classeArticolo.IsValid)
                        {
                            Entity.Famiglia = classeArticolo.Famiglia;
                            if(!string.IsNullOrWhiteSpace(Entity.Famiglia))
                            {
                                Famiglia famiglia = Pellarex.Common.AlbeTorCommon.GetFamiglieProdotto(mServerCommand.AlbeTor, Entity.Famiglia);
                                if(famiglia.IsValid)
                                {
                                    Entity.TipologiaProdotto = famiglia.TipologiaProdotto;
                                }
                            }
                            else
                            {
                                Entity.TipologiaProdotto = string.Empty;
                                Entity.Famiglia = string.Empty;
                            }
                        }
                    }
                    else
                    {
                        // Clearing the class clears the family and the type as well.
                        Entity.TipologiaProdotto = string.Empty;
                        Entity.Famiglia = string.Empty;
                    }
                    break;

                case "IdStatoTicket":
                    if(Entity.IdStatoTicket != 0)
                    {
                        StatoTicket statoTicket = AlbeTorCRM.GetStatoTicket(mServerCommand.AlbeTor, Entity.IdStatoTicket);
                        // A closing state marks the ticket Chiusa and fills the end only if it is
                        // still empty, so an end already entered is kept.
                        if (statoTicket.ChiudiTicket)
                        {
                            Entity.StatoChiusura = StatoChiusuraAttivitaOpportunita.Chiusa;
                            if(DBHelper.IsNullDate(Entity.EndDate))
                            {
                                Entity.EndDate = UserContext.Current.DataApplicazione.Date;
                                Entity.EndHour = DateTime.Now.Hour * 3600 + DateTime.Now.Minute * 60;
                            }   
                        }
                        else
                        {
                            // A non-closing state reopens the ticket (Aperta) and clears both the
                            // end date and the end hour.
                            Entity.StatoChiusura = StatoChiusuraAttivitaOpportunita.Aperta;
                            Entity.EndDate = DBHelper.NullDateValue;
                            Entity.EndHour = 0;
                        }
                    }
                    else
                    {
                        // A state id of 0 is handled the same way as an open state.
                        Entity.StatoChiusura = StatoChiusuraAttivitaOpportunita.Aperta;
                        Entity.EndDate = DBHelper.NullDateValue;
                        Entity.EndHour = 0;
                    }   
                    break;

                case "Operatore":
                    if(!string.IsNullOrWhiteSpace(Entity.Operatore))
                    {
                        // Choosing an operator sets the group to that operator's group. Clearing
                        // the operator leaves the group as it is.
                        OperatoreCalendario operatoreCalendario = AlbeTorCRM.GetOperatore(mServerCommand.AlbeTor, Entity.Operatore, false, false);
                        Entity.GruppoCRM = operatoreCalendario.GruppoCRM;
                    }
                    break;

                case "GruppoCRM":
                    // Changing the group always clears the operator, since an operator is picked
                    // within a group (see Operatore_BrowserFilter).
                    Entity.Operatore = string.Empty;
                    break;

                case "StartDate":
                    // Keeps the end from falling before the start. Start 10 Mar with end 8 Mar
                    // moves the end to 10 Mar and copies the start hour into the end hour.
                    if(Entity.StartDate.Date > Entity.EndDate.Date)
                    {
                        Entity.EndDate = Entity.StartDate.Date;
                        Entity.EndHour = Entity.StartHour;
                    }
                    break;
                
                case "EndDate":
                    // The same rule seen from the end side: an end date before the start is pulled
                    // back to the start date and start hour.
                    if(Entity.EndDate.Date < Entity.StartDate.Date)
                    {
                        Entity.EndDate = Entity.StartDate.Date;
                        Entity.EndHour = Entity.StartHour;
                    }
                    break;
                
                case "StartHour":
                    // Hours are compared only when start and end fall on the same day. Start 36000
                    // (10:00) with end 32400 (09:00) sets the end to 36000.
                    if(Entity.StartDate.Date == Entity.EndDate.Date)
                    {
                        if(Entity.StartHour > Entity.EndHour)
                        {
                            Entity.EndHour = Entity.StartHour;
                        }
                    }
                    break;
                
                case "EndHour":
                    // On the same day, an end hour earlier than the start hour is raised to the
                    // start hour.
                    if(Entity.StartDate.Date == Entity.EndDate.Date)
                    {
                        if(Entity.EndHour < Entity.StartHour)
                        {
                            Entity.EndHour = Entity.StartHour;
                        }
                    }
                    break;

                case "IdDocContratto":
					// A contract locks the product. ImpostaClassificazione then sets the product
					// to 0 and reloads the default classification.
					Prodotto.IsReadOnly = Entity.IdDocContratto != 0;

                    ImpostaClassificazione();   
                    break;

                case "IdProdotto":
					if(Entity.IdProdotto > 0)
					{
						// Choosing a product copies its classification from the product record and
						// then looks up the customer's contract for that product.
						ProdottiInAssistenza prodottiInAssistenza = AlbeTorCRM.GetProdottiInAssistenza(mServerCommand.AlbeTor, Entity.IdProdotto);
						if(prodottiInAssistenza.IsValid)
						{
							Entity.TipologiaProdotto = prodottiInAssistenza.TipologiaProdotto;
							Entity.Famiglia = prodottiInAssistenza.Famiglia;
							Entity.ClasseArticolo = prodottiInAssistenza.ClasseArticolo;
						}
						ImpostaInfoContratto();
					}
					else
					{
						// Clearing the product also clears the contract and the whole
						// classification.
						Entity.IdDocContratto = 0;
						Entity.TipologiaProdotto = string.Empty;
						Entity.Famiglia = string.Empty;
						Entity.ClasseArticolo = string.Empty;
					}
					break;			
            }
        }

        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            base.OnDataSlaveChanged(e);
            // Only the profiling grid is handled. Within it, each change cascades downward through
            // type, family, profile and value, and stamps DataProfilazione with the application
            // date.
            if(e.DataSlave == "RigheProfilazioneTicket")
            {
                RigaProfilazioneTicket riga = e.CurrentItem as RigaProfilazioneTicket;
                
                    switch(e.Property)
                    {
                        case "Profilazione": 
                            if (riga != null)
                            {
                                if (!string.IsNullOrWhiteSpace(riga.Profilazione))
                                {
                                    // Choosing a profile takes its description, type, family and
                                    // ValoreProfilazione from the profile record, and resets the
                                    // rating. The Valutazione browser filter then filters ratings
                                    // by that ValoreProfilazione.
                                    Profilazione profilazione = AlbeTorCRM.GetProfilazione(mServerCommand.AlbeTor, riga.Profilazione);
                                    if (profilazione.IsValid)
                                    {
                                        riga.DescrizioneProfilazione = profilazione.Descrizione;
                                        riga.Tipologia = profilazione.Tipologia;
                                        riga.Famiglia = profilazione.Famiglia;
                                        riga.Valutazione = 0;
                                        riga.DescrizioneValutazione = string.Empty;
                                        riga.ValoreProfilazione = profilazione.ValoreProfilazione;
                                    }
                                }
                                else
                                {
                                    riga.DescrizioneProfilazione = string.Empty;
                                    riga.Valutazione = 0;
                                    riga.DescrizioneValutazione = string.Empty;
                                    riga.ValoreProfilazione = 0;
                                }
                                riga.DataProfilazione = UserContext.Current.DataApplicazione;
                            }
                            break;

                        case "Famiglia":
                            if (riga != null)
                            {
                                if (!string.IsNullOrWhiteSpace(riga.Famiglia))
                                {
                                    // Choosing a family sets its type and clears the profile and
                                    // rating below it. If the lookup is not valid, the row is left
                                    // as it is, apart from the date.
                                    FamigliaProfilazione famigliaProfilazione = AlbeTorCRM.GetFamigliaProfilazione(mServerCommand.AlbeTor, riga.Famiglia);
                                    if (famigliaProfilazione.IsValid)
                                    {
                                        riga.Tipologia = famigliaProfilazione.Tipologia;
                                        riga.Profilazione = string.Empty;
                                        riga.DescrizioneProfilazione = string.Empty;
                                        riga.Valutazione = 0;
                                        riga.DescrizioneValutazione = string.Empty;
                                        riga.ValoreProfilazione = 0;
                                    }
                                }
                                else
                                {
                                    riga.Profilazione = string.Empty;
                                    riga.DescrizioneProfilazione = string.Empty;
                                    riga.Valutazione = 0;
                                    riga.DescrizioneValutazione = string.Empty;
                                    riga.ValoreProfilazione = 0;
                                }
                                riga.DataProfilazione = UserContext.Current.DataApplicazione;
                            }
                            break;

                        case "Tipologia":
                            if (riga != null)
                            {
                                // Changing the type invalidates everything below it, so family,
                                // profile and rating are all cleared.
                                riga.Famiglia = string.Empty;
                                riga.Profilazione = string.Empty;
                                riga.DescrizioneProfilazione = string.Empty;
                                riga.Valutazione = 0;
                                riga.DescrizioneValutazione = string.Empty;
                                riga.ValoreProfilazione = 0;
                                riga.DataProfilazione = UserContext.Current.DataApplicazione;
                            }
                            break;

                        case "Valutazione":
                            if (riga != null)
                            {
                                if(riga.Valutazione != 0)
                                {
                                    // The rating description comes from the last pick in the
                                    // Valutazione browser, so it matches the rating only when the
                                    // value was chosen through that browser.
                                    riga.DescrizioneValutazione = RigheTicketProfilazione_Valutazione.LastBrowserResult.Description;
                                }
                                else
                                {
                                    riga.DescrizioneValutazione = string.Empty;
                                }
                                riga.DataProfilazione = UserContext.Current.DataApplicazione;
                            }
                            break;
                    }
                }
        }

        private void Anagrafica_BrowserFilter(BrowserFilterArg arg)
        {
            // Applies only to saved tickets with validity dates enabled. It keeps customers whose
            // FineValidita is empty or not earlier than the ticket's insertion date, and joins
            // that condition to any existing pattern with AND.
            if (Entity.EntityState != CardEntityState.Added && Entity.AbilitaGestioneDateValidita)
            {
                if (!string.IsNullOrWhiteSpace(arg.Filters.ForceWherePattern))
                {
                    arg.Filters.ForceWherePattern += "AND (DataFineValidita OR DataFineValiditaVuota)";
                }
                else
                {
                    arg.Filters.ForceWherePattern += "(DataFineValidita OR DataFineValiditaVuota)";
                }
                
                // The names passed to these two parameters are the names used in the pattern
                // above.
                arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", "STDAnagraficaClienti", DataType.Date, Operator.GreatEqual, Entity.DataInserimentoTicket));
                arg.Filters.Add(new DataParameter("DataFineValiditaVuota", "FineValidita", "STDAnagraficaClienti", DataType.Date, Operator.Equal, null));
            }
        }

        private void TipologiaTicket_BrowserFilter(BrowserFilterArg arg)
        {
            // With a product type set, the filter shows ticket types for that product type plus
            // types with no product type, whether stored as null or as an empty string. The
            // pattern is replaced, not appended to.
            if(!string.IsNullOrWhiteSpace(Entity.TipologiaProdotto))
            {
                arg.Filters.ForceWherePattern = "(TipologiaProdotto OR TipologiaProdottoNulla OR TipologiaProdottoVuota) ";
                arg.Filters.Add(new DataParameter("TipologiaProdotto", "CodTipologiaProdotto", "CRMTipologiaTicket", DataType.String, Operator.Equal, Entity.TipologiaProdotto));
                arg.Filters.Add(new DataParameter("TipologiaProdottoNulla", "CodTipologiaProdotto", "CRMTipologiaTicket", DataType.String, Operator.Equal, null));
                arg.Filters.Add(new DataParameter("TipologiaProdottoVuota", "CodTipologiaProdotto", "CRMTipologiaTicket", DataType.String, Operator.Equal, ""));
            }
        }

        private void FamigliaProdotto_BrowserFilter(BrowserFilterArg arg)
        {
            // Shows only the families of the chosen product type; with no type, families are not
            // filtered.
            if (!string.IsNullOrWhiteSpace(Entity.TipologiaProdotto))
            {
                arg.Filters.Add(new DataParameter("CodTipologiaProdotto", "CodTipologiaProdotto", "MAGFamiglie", DataType.String, Operator.Equal, Entity.TipologiaProdotto));
            }
        }

		private void ClasseProdotto_BrowserFilter(BrowserFilterArg arg)
        {
            if (!string.IsNullOrWhiteSpace(Entity.Famiglia))
            {
                // Classes are always limited to those valid at the application date, meaning
                // FineValidita is empty or not earlier than it. When a family is set, they are
                // also limited to that family.
                arg.Filters.ForceWherePattern = "(FineValidita OR FineValiditaNulla) AND CodFamiglia";
                arg.Filters.Add(new DataParameter("CodFamiglia", "CodFamiglia", "MAGClasseArticoli", DataType.String, Operator.Equal, Entity.Famiglia));
            }
            else
            {
            arg.Filters.ForceWherePattern = "(FineValidita OR FineValiditaNulla)";
            }
            arg.Filters.Add(new DataParameter("FineValidita", "FineValidita", "MAGClasseArticoli", DataType.Date, Operator.GreatEqual, UserContext.Current.DataApplicazione));
            arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "MAGClasseArticoli", DataType.Date, Operator.Equal, null));
        }

        private void RigheTicketAttivita_BeforeDataEdit(BeforeDataEditArg arg)
        {
            TextItem messaggioNonEditabile = new TextItem("Campo non editabile", -1);
            var currentItem = arg.CurrentItem;

            // Cancels every cell edit in the activity grid with a fixed message. Activities change
            // only through the activity modal.
            arg.CancelMessage = messaggioNonEditabile;
        }

		private void RigheTicketAttivita_CurrentPositionChanged(CurrentPositionArg arg)
        {
           var riga = arg.CurrentItem as RigaAttivitaTicket;
           if(riga != null)
           {
               // Shows the text of the selected activity in NoteAttivitaTicket. When no row is
               // selected, the previous text stays.
               Entity.NoteAttivitaTicket = riga.Descrizione;
           }
        }

        protected void RigheTicketProfilazione_Profilazione_BrowserFilter(BrowserFilterArg arg)
        {
            var riga = RigheTicketProfilazione.CurrentItem as RigaProfilazioneTicket;
            // Profiles of type Tecnica are never offered in the profiling grid.
            arg.Filters.Add(new DataParameter("TipoProfilazione", "TipoProfilazione", "CRMProfilazione", DataType.Int, Operator.NotEqual, TipoProfilazione.Tecnica));
        }

        protected void RigheTicketProfilazione_Famiglia_BrowserFilter(BrowserFilterArg arg)
        {
            RigaProfilazioneTicket riga = RigheTicketProfilazione.CurrentItem as RigaProfilazioneTicket;
            // Reads riga without a null check, so a current profiling row must exist when the
            // family browser opens.
            if (!string.IsNullOrWhiteSpace(riga.Tipologia))
            {
                arg.Filters.Add(new DataParameter("CodTipologia", "CodTipologia", "CRMFamiglia", DataType.String, Operator.Equal, riga.Tipologia));
            }
        }

        protected void RigheTicketProfilazione_Valutazione_BrowserFilter(BrowserFilterArg arg)
        {
            RigaProfilazioneTicket riga = RigheTicketProfilazione.CurrentItem as RigaProfilazioneTicket;
            // Ratings are filtered by the ValoreProfilazione copied from the chosen profile. With
            // no profile, the filter uses -1 instead.
            if(!string.IsNullOrWhiteSpace(riga.Profilazione))
            {
                arg.Filters.Add(new DataParameter("CodValProfilazione", "CodValProfilazione", "CRMValProfilazioneRighe", DataType.Int, Operator.Equal, riga.ValoreProfilazione)); 
            }
            else
            {
                arg.Filters.Add(new DataParameter("CodValProfilazione", "CodValProfilazione", "CRMValProfilazioneRighe", DataType.Int, Operator.Equal, -1));                
            }
        }

        private void Operatore_BrowserFilter(BrowserFilterArg arg)
        {
            // Only operators of the ticket's group are offered; with no group, the list is not
            // filtered.
            if (!string.IsNullOrWhiteSpace(Entity.GruppoCRM))
            {
                arg.Filters.Add(new DataParameter("GruppoCrm", "GruppoCrm", "PRDOperai", DataType.String, Operator.Equal, Entity.GruppoCRM));
            }
        }

        private void Riferimento_BrowserFilter(BrowserFilterArg arg)
        {
            if(Entity.IdAnagrafica > 0)
            {
                // Contacts are limited to those of the ticket's customer.
                arg.Filters.Add(new DataParameter("IdAnagrafica", "IdAnagrafica", "STDViewAnagRiferimenti", DataType.Int, Operator.Equal, Entity.IdAnagrafica));
            }
        }

        private void Contratto_BrowserFilter(BrowserFilterArg arg)
        {
            if(Entity != null && Entity.IdAnagrafica != 0)
            {
                // Offers contracts whose customer matches either on the header (alias C) or on the
                // rows (alias CC), and whose Disattivo is null or 0. With no customer, contracts
                // are not filtered.
                arg.Filters.ForceWherePattern = "(ClienteTesta OR ClienteRighe) AND (DisattivoNullo OR DisattivoZero) ";
                arg.Filters.Add(new DataParameter("ClienteTesta", "IdAnagrafica", "C", DataType.Int, Operator.Equal, Entity.IdAnagrafica));
                arg.Filters.Add(new DataParameter("ClienteRighe", "IdAnagrafica", "CC", DataType.Int, Operator.Equal, Entity.IdAnagrafica));
                arg.Filters.Add(new DataParameter("DisattivoNullo", "Disattivo", "C", DataType.Boolean, Operator.Equal, null));
				arg.Filters.Add(new DataParameter("DisattivoZero", "Disattivo", "C", DataType.Boolean, Operator.Equal, 0));
            }
        }
		
		private void Prodotto_BrowserFilter(BrowserFilterArg filters)
        {
            // Disabled products are always excluded. Customer and each classification field that
            // has a value narrow the list further, so the filters are cumulative.
            filters.Filters.Add(new DataParameter("Disattivo", "Disattivo", null, DataType.Boolean, Operator.Equal, 0));

            if (Entity.IdAnagrafica != 0)
            {
                filters.Filters.Add(new DataParameter("IdAnagrafica", "CRMProdotti.IdAnagrafica", null, DataType.Int, Operator.Equal, Entity.IdAnagrafica));
            }

            if(!string.IsNullOrWhiteSpace(Entity.TipologiaProdotto))
            {
                filters.Filters.Add(new DataParameter("TipologiaProdotto", "CodTipologiaProdotto", null, DataType.String, Operator.Equal, Entity.TipologiaProdotto));
            }

            if(!string.IsNullOrWhiteSpace(Entity.Famiglia))
            {
                filters.Filters.Add(new DataParameter("Famiglia", "CodFamiglia", null, DataType.String, Operator.Equal, Entity.Famiglia));
            }

            if(!string.IsNullOrWhiteSpace(Entity.ClasseArticolo))
            {
                filters.Filters.Add(new DataParameter("ClasseArticolo", "CodClasse", null, DataType.String, Operator.Equal, Entity.ClasseArticolo));
            }
        }

        /// <summary>
        /// With a null row, a new row is appended and flagged as the only last activity; otherwise
        /// the given row is overwritten. In both cases the header state, closing status, type,
        /// group, operator and reply follow the modal's result.
        /// </summary>
        protected virtual void AssegnaAttivita(AttivitaTicketEntity attivitaTicketEntity, RigaAttivitaTicket riga)
        {
            if(riga == null)
            {
                // The first activity also becomes the ticket's start date and hour.
                if(Entity.RigheAttivitaTicket.Count == 0)
                {
                    Entity.StartDate = attivitaTicketEntity.DataInizio;
                    Entity.StartHour = attivitaTicketEntity.OraInizio;
                }

                // Clears the last-activity flag on every existing row before the new row takes it,
                // so at most one row is flagged after an insert.
                foreach(RigaAttivitaTicket rigaAttivitaTicket in Entity.RigheAttivitaTicket)
                {
                    rigaAttivitaTicket.IsUltimaAttivita = false;
                }

                riga = Entity.RigheAttivitaTicket.CreateRow();
                Entity.RigheAttivitaTicket.Add(riga);
                riga.IsUltimaAttivita = true;
            }
    
            Entity.IdStatoTicket = attivitaTicketEntity.IdStatoTicket;
            StatoTicket statoTicket = AlbeTorCRM.GetStatoTicket(mServerCommand.AlbeTor, Entity.IdStatoTicket);
            // Closing state: the modal's end is used, or else the application date and the current
            // time in seconds, e.g. 16:45 gives 60300. Otherwise the ticket is reopened and its
            // end cleared.
            if(statoTicket.ChiudiTicket)
            {
                Entity.StatoChiusura = StatoChiusuraAttivitaOpportunita.Chiusa;
                Entity.EndDate = DBHelper.IsNullDate(attivitaTicketEntity.DataFine) ? UserContext.Current.DataApplicazione.Date : attivitaTicketEntity.DataFine;
                Entity.EndHour = attivitaTicketEntity.OraFine == 0 ? DateTime.Now.Hour * 3600 + DateTime.Now.Minute * 60 : attivitaTicketEntity.OraFine;
            }
            else
            {
                Entity.StatoChiusura = StatoChiusuraAttivitaOpportunita.Aperta;
                Entity.EndDate = DBHelper.NullDateValue;
                Entity.EndHour = 0;
            }
            
            Entity.TipologiaTicket = attivitaTicketEntity.TipologiaTicket;
            
            riga.IdStatoTicket = attivitaTicketEntity.IdStatoTicket;
            riga.DescrizioneStatoTicket = attivitaTicketEntity.DescrizioneStatoTicket;
            
            riga.TipologiaTicket = attivitaTicketEntity.TipologiaTicket;
            riga.DescrizioneTipologiaTicket = attivitaTicketEntity.DescrizioneTipologiaTicket;

            riga.CodiceAttivitaTicket = attivitaTicketEntity.CodiceAttivitaTicket;
            riga.DescrizioneCodiceAttivitaTicket = attivitaTicketEntity.DescrizioneCodiceAttivitaTicket;
            
            riga.GruppoCRM = attivitaTicketEntity.GruppoCRM;
            riga.DescrizioneGruppoCRM = attivitaTicketEntity.DescrizioneGruppoCRM;

            riga.Operatore = attivitaTicketEntity.Operatore;
            riga.DescrizioneOperatore = attivitaTicketEntity.DescrizioneOperatore;

            riga.GruppoCRMAssegnazione = attivitaTicketEntity.GruppoCRMAssegnazione;
            riga.DescrizioneGruppoCRMAssegnazione = attivitaTicketEntity.DescrizioneGruppoCRMAssegnazione;

            riga.OperatoreAssegnazione = attivitaTicketEntity.OperatoreAssegnazione;
            riga.DescrizioneOperatoreAssegnazione = attivitaTicketEntity.DescrizioneOperatoreAssegnazione;

            // The header group and operator take the assignment values, not the row's own
            // GruppoCRM and Operatore.
            Entity.GruppoCRM = attivitaTicketEntity.GruppoCRMAssegnazione;
            Entity.Operatore = attivitaTicketEntity.OperatoreAssegnazione;

            // Row dates carry the time of day, built from the date part and the
            // seconds-since-midnight hour that is also stored on its own.
            riga.DataInizio = UtilityGestionale.AssegnaOrario(attivitaTicketEntity.DataInizio.Date,attivitaTicketEntity.OraInizio);
            riga.OraInizio = attivitaTicketEntity.OraInizio;

            riga.DataFine = UtilityGestionale.AssegnaOrario(attivitaTicketEntity.DataFine.Date, attivitaTicketEntity.OraFine);
            riga.OraFine = attivitaTicketEntity.OraFine;
            riga.Descrizione = attivitaTicketEntity.DescrizioneAttivita;

            // The ticket reply is either the activity text itself or the separate reply text, as
            // chosen in the modal.
            if(attivitaTicketEntity.TestoAttivitaInRispostaTicket)
            {
                Entity.Risposta = attivitaTicketEntity.DescrizioneAttivita;
            }
            else
            {
                Entity.Risposta = attivitaTicketEntity.DescrizioneRisposta;
            }
                
            // Locks the activity-management flag now that at least one row exists, as OnDataLoaded
            // does on load.
            GestisciAttivita.IsReadOnly = true;

            riga.AllDayEvent = attivitaTicketEntity.AllDayEvent;
            riga.BusyStatus = attivitaTicketEntity.BusyStatus;
            riga.ReminderAttivita = attivitaTicketEntity.ReminderAttivita;
            riga.Subject = attivitaTicketEntity.Subject; 
            riga.Location = attivitaTicketEntity.Location;
            // Resets the sent flag on the ticket after any activity change.
            Entity.Inviato = false;
        }

        private void ImpostaClassificazione()
        {
			// Product and classification are cleared first. If the CRM parameters are not valid,
			// they stay empty and the two activity flags keep their values.
			Entity.IdProdotto = 0;
			Entity.TipologiaProdotto = string.Empty;
			Entity.Famiglia = string.Empty;
			Entity.ClasseArticolo = string.Empty;

            ParametriCRM parametriCRM = AlbeTorCommon.GetParametriCRM(mServerCommand.AlbeTor);
            if (parametriCRM.IsValid)
            {
                // Also reloads activity management and the ticket-filter flag from the CRM
                // parameters, besides the default classification.
                Entity.GestisciAttivitaTicket = parametriCRM.GestisciAttivitaTicket;
                Entity.GestioneFiltriAttivitaTicket = parametriCRM.GestioneFiltriTicket;

                Entity.TipologiaProdotto = parametriCRM.TipologiaProdottoDefault;
                Entity.Famiglia = parametriCRM.FamigliaDefault;
                Entity.ClasseArticolo = parametriCRM.ClasseArticoloDefault;
            }
        }

		private void SelezioneProdotti()
		{
			SelezioneProdottiParamEntity selezioneProdottiParamEntity = new SelezioneProdottiParamEntity();
			selezioneProdottiParamEntity.IdAnagrafica = Entity.IdAnagrafica; 
			selezioneProdottiParamEntity.DataElaborazione = Entity.DataInserimento;
			selezioneProdottiParamEntity.IdDocContratto = Entity.IdDocContratto;
			selezioneProdottiParamEntity.TipologiaProdotto = Entity.TipologiaProdotto;
			selezioneProdottiParamEntity.Famiglia = Entity.Famiglia;
			selezioneProdottiParamEntity.Classe = Entity.ClasseArticolo;
			// Passes "T" as the calling card type, along with the ticket's customer, date,
			// contract, product and classification.
			selezioneProdottiParamEntity.TipoCardChiamante = "T";
			selezioneProdottiParamEntity.IdProdotto = Entity.IdProdotto;

			SelezioneProdottiResult selezioneProdottiResult = ClientCommand.ShowModal<SelezioneProdottiResult>("SelezioneProdotti", null, null, selezioneProdottiParamEntity, false);
			if(selezioneProdottiResult != null)
			{
				// Fills only empty values: a product or contract already on the ticket is never
				// replaced by the modal's choice.
				if(Entity.IdProdotto == 0)
				{
					Entity.IdProdotto = selezioneProdottiResult.IdProdotto;
				}
				if(Entity.IdDocContratto == 0)
				{
					Entity.IdDocContratto = selezioneProdottiResult.IdContratto;
				}
			}
		}
		
		private void ImpostaInfoContratto()
		{
			// Does nothing without a customer. A new ticket first takes the application date as
			// its insertion date, because that date is used to look up the contract.
			if(Entity.IdAnagrafica != 0)
			{
				if(Entity.EntityState == CardEntityState.Added)
				{
					Entity.DataInserimento = UserContext.Current.DataApplicazione;
				}
				Contratto contratto =  null;
				// With a product set, the contract is looked up by customer, date and product;
				// otherwise by customer and date only.
				if(Entity.IdProdotto > 0)
				{
					contratto = AlbeTorCRM.GetContratto(mServerCommand.AlbeTor, Entity.IdAnagrafica, Entity.DataInserimento, Entity.IdProdotto);
				}
				else
				{
					contratto = AlbeTorCRM.GetContratto(mServerCommand.AlbeTor, Entity.IdAnagrafica, Entity.DataInserimento);					
				}
                if(contratto != null)
                {
					// A cancelled contract is still assigned to the ticket, but the user first
					// sees a notice with its number and cancellation date.
					if(contratto.Disdettato)
					{
						MessageList messageList = new MessageList();
						messageList.Add(new MessageItem("Il contratto {0} è stato disdetto in data {1}", -1, MessageType.Info, contratto.NumeroContratto, contratto.DataDisdetta.ToString()));
						ClientCommand.ShowUserMessage(new TextItem("Attenzione", -1), messageList);							
					}
					// When no contract is found, IdDocContratto keeps its current value.
					Entity.IdDocContratto = contratto.IdDoc;	
                }
			}
		}
    }
}
