/*
 * Drives a budget-by-cost-center card. It keeps a tree of cost centers, sub-centers and accounts
 * in Entity.RigheTreeConti and the full set of budget rows in Entity.RigheBudgetCdcIniziale. The
 * Righe grid shows only Entity.RigheBudgetCdc, the subset that matches the tree node the user
 * selects. Rows and branches are added or removed through the InserimentoBudgetCdc modal, or by
 * importing a file through the SelezioneFileBudgetCdc modal, whose rows ImpoRigheXLS validates and
 * merges. Once rows exist, the year, periodicity and budget fields are locked, and the periodicity
 * decides whether the grid shows twelve month columns or one amount column.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Pellarex.Analitica
{
    public class BudgetCdcManager : UIManagerBase
    {

        #region Command
        /// <summary>
        /// Its AlbeTor is used for the lookups of esercizi, cost centers, sub-centers and
        /// accounts.
        /// </summary>
        protected ActiveCardCommand mServerCommand = null;
        #endregion

        #region Controls
        /// <summary>
        /// Albero (conti - CDC)
        /// </summary>
        public TreeViewControlDescriptor Albero { get; protected set; }

        /// <summary>
        /// Grid dettaglio budget per CDC e sottoCDC
        /// </summary>
        public GridControlDescriptor Righe { get; protected set; }

        /// <summary>
        /// Budget generale
        /// </summary>
        public ControlDescriptor Budget { get; protected set; }

        /// <summary>
        /// Periodicità del budget
        /// </summary>
        public ControlDescriptor Periodicita { get; protected set; }

        /// <summary>
        /// Esercizio generale
        /// </summary>
        public CodeControlDescriptor Esercizio { get; protected set; }
        #endregion

        #region Properties
        /// <summary>
        /// ActiveCardEntity gestita dal manager
        /// </summary>
        public BudgetCdcEntity Entity
        {
            get
            {
                // The as-cast yields null when the loaded entity is of another type. None of the
                // handlers below test for that, so they rely on mEntity being a BudgetCdcEntity.
                return mEntity as BudgetCdcEntity;
            }
        }
        #endregion

        #region OnInit
        /// <summary>
        /// Creates the command whose AlbeTor serves the budget-code check, the year lookup in
        /// InserimentoBudget, and the account, center and sub-center checks during import, so those
        /// paths need OnInit to have run. It also routes tree selection changes to
        /// Albero_SelectedChanged and binds the year picker to the "Esercizi" view.
        /// </summary>
        public override void OnInit()
        {
            //Inizializzazione dei comandi
            mServerCommand = CreateCommand<ActiveCardCommand>();

            //Inizializzazione di eventi
            Albero.CurrentItemChanged = Albero_SelectedChanged;

            //Impostiamo le viste collegate
            Esercizio.ViewName = "Esercizi";
        }

        /// <summary>
        /// Questo metodo viene chiamato quando il manager carica/ricarica i dati in memoria (
        /// quando l'applicazione e' in UI cio' avviene quando un oggetto manager apre una card o effettua una nuova ricerca)
        /// </summary>	
        protected override void OnDataLoaded()
        {
            // The base load runs first, so Entity holds the new card before the columns and locks
            // are set from it.
            base.OnDataLoaded();

            //Impostiamo la visualizzazione delle colonne rispetto alla modalità
            ImpostaVisualizzazioneColonne();

            // Existing rows carry the budget code and a period start taken from the year, and the
            // grid layout follows the periodicity. These three header fields are therefore frozen
            // while at least one row is present, and a card with no rows gets them unlocked again.
            if (Entity.RigheBudgetCdc.Count != 0)
            {
                //Blocchiamo i dati se ci sono delle righe
                Esercizio.IsReadOnly = true;
                Periodicita.IsReadOnly = true;
                Budget.IsReadOnly = true;
            }
            else
            {
                //Sblocchiamo i dati
                Esercizio.IsReadOnly = false;
                Periodicita.IsReadOnly = false;
                Budget.IsReadOnly = false;
            }

            // The grid never adds or deletes rows by itself; rows appear and disappear only
            // through the insertion modal and the file import.
            Righe.AllowAddNew = false;
            Righe.AllowDelete = false;    
        }
        #endregion

        #region OnDataChanged
        /// <summary>
        /// Intercetta il cambiamento di un attributo
        /// </summary>
        /// <param name="e">Valore intercettato</param>
        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            // Only two properties get special handling; every other change ends with the base
            // processing done above.
            switch (e.Property)
            {
                case "CodBudget":
                    //Controlliamo che codBudget non coincide con codCdc
                    CentroDiCosto cdc = AlbeTorAnalitica.GetCentroDiCosto(mServerCommand.AlbeTor, Entity.CodBudget);

                    // A budget code that also resolves to a valid cost center is refused: the user
                    // sees a warning and the property is set back to e.OldValue.
                    if (cdc.IsValid)
                    {
                        //Visuliazziamo il messaggio
                        MessageList msgList = new MessageList();
                        msgList.Add(new MessageItem("Attenzione esiste già codice CDC con lo stesso nome del codice budget"));
                        ClientCommand.ShowUserMessage(new TextItem("Attenzione"), msgList);

                        //Resettiamo indietro il valore
                        Entity.CodBudget = (string)e.OldValue;
                    }
                    break;
                // Switching periodicity swaps between the twelve month columns and the single
                // amount column.
                case "Periodicita":
                    //Aggiorniamo la visualizzazione delle colonne rispetto la periodicita
                    ImpostaVisualizzazioneColonne();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Decides which card commands are enabled. Duplicate is always refused. Insertion and
        /// import need a card that is already saved, meaning not in state Added, plus a filled
        /// header. Export needs only a saved card. Any other action falls back to the base rules.
        /// </summary>
        protected override bool OnAllowAction(string action)
        {
            switch (action)
            {
                case ("Duplicate"):
                    return false;
                case ("CMInserimentoBudget"):
                    // Insertion needs a code, a description, a non-zero year and a periodicity
                    // other than Nessuna; for example, a saved card with year 0 keeps the command
                    // disabled.
                    if (this.Entity.EntityState == CardEntityState.Added)
                        return false;
                    else
                    {
                        //Controlliamo se la normale era attiva
                        if(string.IsNullOrEmpty(Entity.CodBudget) || string.IsNullOrEmpty(Entity.Descrizione) || Entity.Esercizio == 0 || Entity.Periodicita == PeriodicitaBudgetCdc.Nessuna)
                        {
                            return false;
                        }
                        else
                        {
                            return true;
                        }
                    }
                case ("CMEsportazioneBudget"):
                    // Export reads the saved budget rows, so it needs a saved card.
                    if (this.Entity.EntityState != CardEntityState.Added)
                    {
                        return true;
                    }
                    else
                        return false;
                case ("CMImportazioneBudget"):
                    // Import checks the same header fields as insertion except the description.
                    // Those are the fields ImpoRigheXLS compares file rows against: CodBudget,
                    // Esercizio and Periodicita.
                    if (this.Entity.EntityState != CardEntityState.Added)
                    {
                        //Controlliamo se la normale era attiva
                        if (string.IsNullOrEmpty(Entity.CodBudget) || Entity.Esercizio == 0 || Entity.Periodicita == PeriodicitaBudgetCdc.Nessuna)
                        {
                            return false;
                        }
                        else
                        {
                            return true;
                        }
                    }
                    else
                        return false;
                default:
                    return base.OnAllowAction(action);
            }
        }

        /// <summary>
        /// Questo metodo viene chiamato dalla View quando un comando viene invocato dall'utente
        /// </summary>
        /// <param name="action">Stringa che indica un comando UI definito dal comando XXUIHint</param>
        protected override void OnAction(string action)
        {
            // The base handler runs before the dispatch, and actions not listed here get only that
            // base handling.
            base.OnAction(action);

            switch (action)
            {
                case ("CMInserimentoBudget"):
                    InserimentoBudget();
                    break;
                case ("CMEsportazioneBudget"):
                    EsportazioneBudget();
                    break;
                case ("CMImportazioneBudget"):
                    ImportazioneBudget();
                    break;
                default:
                    break;
            }
        }

        protected override void OnAfterAction(string action)
        {
            base.OnAfterAction(action);

            // After an export or import the file path on the entity is blanked, so the next file
            // operation does not start from the previous path.
            if (action == "CMEsportazioneBudget" || action == "CMImportazioneBudget")
            {
                Entity.PercorsoFile = string.Empty;
            }
        }

        /// <summary>
        /// Only edits on the RigheBudgetCdc slave are handled here; changes on any other slave skip
        /// base.OnDataSlaveChanged entirely. An ImportoBudget edit is copied onto matching rows of
        /// the full list instead of going through the base handler. Every other property on this
        /// slave is passed to the base.
        /// </summary>
        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            if (e.DataSlave == "RigheBudgetCdc")
            {
                if (e.Property == "ImportoBudget")
                {
                    RigaBudgetCdc riga = (RigaBudgetCdc)e.CurrentItem;

                    //Aggiorniamo il campo su tutte la righe dello stesso provenienti dall'importazione su tutte le colonne
                    List<RigaBudgetCdc> righeWhere;

                    // Without a sub-center the key leaves CodSottoCentro out, so the amount
                    // spreads across all sub-centers. For example, editing a row with center A1,
                    // account 6.01 and no sub-center also updates row A1/S2/6.01 of the same
                    // month. With a sub-center the match narrows to that sub-center.
                    if(string.IsNullOrEmpty(riga.CodSottoCentro))
                    {
                        righeWhere = Entity.RigheBudgetCdcIniziale.Where(a => a.CodBudget == riga.CodBudget 
                                                                        && a.CodCdc == riga.CodCdc
                                                                        && a.CodConto == riga.CodConto
                                                                        && a.Mese == riga.Mese).ToList();
                    }
                    else
                    {
                        righeWhere = Entity.RigheBudgetCdcIniziale.Where(a => a.CodBudget == riga.CodBudget
                                                                        && a.CodCdc == riga.CodCdc
                                                                        && a.CodConto == riga.CodConto
                                                                        && a.CodSottoCentro == riga.CodSottoCentro
                                                                        && a.Mese == riga.Mese).ToList();
                    }

                    // Matching rows are updated in place; nothing is added to or removed from the
                    // full list here.
                    foreach(RigaBudgetCdc rigaVariazione in righeWhere)
                    {
                        rigaVariazione.ImportoBudget = riga.ImportoBudget;
                    }
                }
                else
                {
                    base.OnDataSlaveChanged(e);
                }

                
            }
        }

        #endregion

        #region Metodi di azione
        /// <summary>
        /// Effettuiamo l'inserimento dei dati del budget
        /// </summary>
        private void InserimentoBudget()
        {
            //Passiamo al modal i dati necessari
            BudgetCdcParamEntity param = new BudgetCdcParamEntity();

            //Dati della card
            param.CodBudget = Entity.CodBudget;
            // Opens the insertion modal with the current tree and the branches already marked for
            // deletion. It then turns the modal's checked and unchecked rows into additions and
            // deletions for both the tree and the budget rows. ToList hands the modal a separate
            // list, so Entity.RigheTreeConti changes only when it is replaced after the modal
            // closes.
            param.RigheTreeBudget = Entity.RigheTreeConti.ToList();

            //Inizializziamo se nullo
            if(Entity.RigheTreeEliminate == null)
            {
                // The three lists are created on first use because the loops below add to them and
                // the modal receives RigheTreeEliminate. They are never cleared here, so deletions
                // pile up across repeated calls.
                Entity.RigheTreeEliminate = new System.Collections.Generic.List<RigaBudgetCdcTree>();
            }

            if(Entity.RigheBudgetCdEliminate == null)
            {
                Entity.RigheBudgetCdEliminate = new System.Collections.Generic.List<RigaBudgetCdc>();
            }

            if(Entity.RigheBudgetCdcIniziale == null)
            {
                Entity.RigheBudgetCdcIniziale = new Pellarex.EstroAF.ObservableList<RigaBudgetCdc>();
            }

            //Dati da eliminare
            param.RigheTreeBudgetEliminate = Entity.RigheTreeEliminate;

            // A null result means the modal was closed without a selection; in that case only the
            // header fields are unlocked.
            InserimentoBudgetCdcResult modalResult = ClientCommand.ShowModal<InserimentoBudgetCdcResult>("InserimentoBudgetCdc", null, null, param, false);

            if (modalResult != null)
            {

                //Tree da applicare all'albero
                System.Collections.Generic.List<RigaBudgetCdcTree> nuoviRami = new System.Collections.Generic.List<RigaBudgetCdcTree>();

                //Aggiorniamo l'albero
                RigaBudgetCdcTree rigaTreeCheck;
                // Tree rows are visited from the top level down, and each is rebuilt as a fresh
                // branch stamped with the card's budget code. An unknown CodTree that is checked
                // becomes an addition, and a known CodTree that is unchecked becomes a deletion.
                // The other two combinations leave the tree as it is.
                foreach (RigaBudgetCdcTree rigaTree in (from a in modalResult.RigheTree
                                                        orderby a.Livello ascending
                                                        select a))
                {
                    rigaTreeCheck = new RigaBudgetCdcTree();

                    rigaTreeCheck.CodBudget = Entity.CodBudget;
                    rigaTreeCheck.CodCdc = rigaTree.CodCdc;
                    rigaTreeCheck.DescrizioneCdc = rigaTree.DescrizioneCdc;
                    rigaTreeCheck.CodTree = rigaTree.CodTree;
                    rigaTreeCheck.Descrizione = rigaTree.Descrizione;
                    rigaTreeCheck.Padre = rigaTree.Padre;
                    rigaTreeCheck.Livello = rigaTree.Livello;
                    rigaTreeCheck.CodSottoCdc = rigaTree.CodSottoCdc;
                    rigaTreeCheck.DescrizioneSottoCdc = rigaTree.DescrizioneSottoCdc;

                    if (Entity.RigheTreeConti.Where(a => a.CodTree == rigaTree.CodTree).FirstOrDefault() == null)
                    {
                        //Se non esiste in tabella time lo inseriamo
                        if (rigaTree.IsChecked)
                        {
                            rigaTreeCheck.State = EntityState.Added;
                            nuoviRami.Add(rigaTreeCheck);
                        }
                    }
                    else
                    {
                        if (rigaTree.IsChecked == false)
                        {
                            //Se esiste in tabella view lo eliminiamo
                            rigaTreeCheck.State = EntityState.Deleted;
                            Entity.RigheTreeEliminate.Add(rigaTreeCheck);
                        }
                    }
                }

                // New branches are appended to the modal's list, which started as a copy of the
                // current tree.
                param.RigheTreeBudget.AddRange(nuoviRami);

                foreach (RigaBudgetCdcTree itemRec in Entity.RigheTreeEliminate)
                {
                    // The deletion entries are new objects built in the loop above, not the
                    // instances held in the list. Remove therefore finds them only through the
                    // equality that RigaBudgetCdcTree defines. Every entry accumulated in
                    // RigheTreeEliminate is tried, including those from earlier calls.
                    param.RigheTreeBudget.Remove(itemRec);
                }

                // List.Sort uses the default comparer of RigaBudgetCdcTree, so the tree order
                // depends on how that type compares itself.
                param.RigheTreeBudget.Sort();

                // The tree is replaced by a new observable list rather than edited in place.
                Entity.RigheTreeConti = new ObservableList<RigaBudgetCdcTree>(param.RigheTreeBudget);

                //Aggiorniamo anche le RigheBudgetCdc
                Esercizio esercizio = AlbeTorCommon.GetEsercizio(mServerCommand.AlbeTor, Entity.Esercizio);

                //Tree da applicare all'albero
                List<RigaBudgetCdc> righeBudgetCdc = new List<RigaBudgetCdc>();

                // New budget rows start with amount 0 and a period start equal to the year's start
                // date, read once from the Esercizio lookup above.
                RigaBudgetCdc rigaBase;
                // Rows come ordered by center, sub-center and account. The existence test uses
                // budget, center, sub-center and account but no period. When several period rows
                // share that key, the first one found decides whether the body row counts as new
                // or existing.
                foreach (RigaBudgetCdc rigaBody in (from a in modalResult.RigheBody
                                                    orderby a.CodCdc, a.CodSottoCentro, a.CodConto ascending
                                                    select a))
                {
                    rigaBase = new RigaBudgetCdc();
                    rigaBase.CodBudget = Entity.CodBudget;
                    rigaBase.CodCdc = rigaBody.CodCdc;
                    rigaBase.DescrizioneCdc = rigaBody.DescrizioneCdc;
                    rigaBase.CodSottoCentro = rigaBody.CodSottoCentro;
                    rigaBase.CodConto = rigaBody.CodConto;
                    rigaBase.Descrizione = rigaBody.Descrizione;
                    rigaBase.DataInizioPeriodo = esercizio.DataInizio;
                    rigaBase.ImportoBudget = 0;
                    rigaBase.DescrizioneSottoCdc = rigaBody.DescrizioneSottoCdc;

                    //Otteniamo la riga budget in memoria
                    RigaBudgetCdc rigaInMemoria = null;

                    if(Entity.RigheBudgetCdcIniziale != null)
                    {
                        rigaInMemoria = Entity.RigheBudgetCdcIniziale.Where(a => a.CodBudget == Entity.CodBudget 
                                                                            && a.CodCdc == rigaBody.CodCdc 
                                                                            && a.CodSottoCentro == rigaBody.CodSottoCentro 
                                                                            && a.CodConto == rigaBody.CodConto).FirstOrDefault();
                    }

                    // The same four outcomes apply as for the tree. Checked and new is added;
                    // unchecked and existing is queued in RigheBudgetCdEliminate; the other two
                    // cases are ignored.
                    if (rigaInMemoria == null)
                    {
                        //Se non esiste in tabella time lo inseriamo
                        if (rigaBody.IsChecked)
                        {
                            rigaBase.State = EntityState.Added;
                            righeBudgetCdc.Add(rigaBase);
                        }
                    }
                    else
                    {
                        if (rigaBody.IsChecked == false)
                        {
                            //Se esiste in tabella view lo eliminiamo
                            rigaBase.State = EntityState.Deleted;
                            Entity.RigheBudgetCdEliminate.Add(rigaBase);
                        }
                    }
                }

                // Additions run before removals. Each queued deletion removes at most one row: the
                // first with the same center, sub-center and account, whatever its budget code or
                // period. Entries queued by earlier calls are applied again.
                RunWithoutNotification(() =>
                {
                    foreach (RigaBudgetCdc itemRec in righeBudgetCdc)
                    {
                        Entity.RigheBudgetCdcIniziale.Add(itemRec);
                    }

                    //Cancelliamo
                    foreach (RigaBudgetCdc itemRec in Entity.RigheBudgetCdEliminate)
                    {
                        RigaBudgetCdc riga = Entity.RigheBudgetCdcIniziale.FirstOrDefault(a => a.CodCdc == itemRec.CodCdc
                                                                                            && a.CodSottoCentro == itemRec.CodSottoCentro
                                                                                            && a.CodConto == itemRec.CodConto);

                        if (riga != null)
                        {
                            Entity.RigheBudgetCdcIniziale.Remove(riga);
                        }
                    }
                });

                //Aggiorniamo l'observable
                Entity.RigheBudgetCdc = new ObservableList<RigaBudgetCdc>(Entity.RigheBudgetCdcIniziale);

                // After a successful selection the grid is reset to the whole list, dropping any
                // tree filter. The header is then locked, as on load when rows exist.
                Periodicita.IsReadOnly = true;
                Esercizio.IsReadOnly = true;
                Budget.IsReadOnly = true;
            }
            else
            {
                //Sblocchiamo i dati se la selezione non è stata effettuata
                Periodicita.IsReadOnly = false;
                // Closing the modal without a result unlocks the header even if the card already
                // has rows from before.
                Esercizio.IsReadOnly = false;
                Budget.IsReadOnly = false;
            }
        }

        /// <summary>
        /// Applica il filtro di selezione per il CDC o per i sotto CDC (SYS038)
        /// </summary>
        /// <param name="arg"></param>
        private void Albero_SelectedChanged(CurrentPositionArg arg)
        {
            // Narrows the grid to the rows under the selected node. Nothing changes when the node
            // is not a budget tree row or the full list was never created. Level-1 nodes are whole
            // cost centers. Deeper nodes carry a CodTree of the form center.account or
            // center.subcenter.account, as built by AggiungiRigaTree, and the prefix is stripped
            // to get the account code used as a filter.
            RigaBudgetCdcTree RigaCorrenteTree = Albero.CurrentItem as RigaBudgetCdcTree;

            if (RigaCorrenteTree != null && Entity.RigheBudgetCdcIniziale != null)
            {
                //Ottenamo il codice del piano dei conti
                string codconto = string.Empty;
                string codSubCDC = string.Empty;

                codconto = RigaCorrenteTree.CodTree;
                codSubCDC = RigaCorrenteTree.CodSottoCdc;

                List<RigaBudgetCdc> righeFIltrate = new List<RigaBudgetCdc>();

                if (RigaCorrenteTree.Livello == 1)
                {
                    // A cost-center root shows all its rows, every sub-center and account, ordered
                    // by sub-center.
                    righeFIltrate = (from a in Entity.RigheBudgetCdcIniziale
                                     where a.CodBudget == RigaCorrenteTree.CodBudget
                                     && a.CodCdc == RigaCorrenteTree.CodCdc
                                     orderby a.CodCdc, a.CodSottoCentro ascending
                                     select a).ToList();

                    // The grid list is replaced even when nothing matches, so rows from a previous
                    // selection never stay visible.
                    if (righeFIltrate.Count != 0)
                    {
                        Entity.RigheBudgetCdc = new ObservableList<RigaBudgetCdc>(righeFIltrate);
                    }
                    else
                    {
                        Entity.RigheBudgetCdc = new ObservableList<RigaBudgetCdc>();
                    }
                }
                else
                {
                    //Togliamo prima il prefisso
                    if (string.IsNullOrEmpty(codSubCDC))
                    {
                        // Without a sub-center the prefix is the center code plus one dot: CodTree
                        // A1.6.01 with CodCdc A1 gives account 6.01. A CodTree no longer than the
                        // center code plus one character falls back to the center code itself as
                        // the account filter.
                        if (RigaCorrenteTree.CodCdc.Length + 1 > codconto.Length)
                        {
                            codconto = RigaCorrenteTree.CodCdc;
                        }
                        else
                        {
                            codconto = codconto.Substring(RigaCorrenteTree.CodCdc.Length + 1);
                        }
                    }
                    else
                    {
                        // With a sub-center the prefix is center, dot, sub-center, dot, so
                        // A1.S2.6.01 gives 6.01. A sub-center branch A1.S2 is shorter than that
                        // prefix and yields an empty account, which selects the whole sub-center
                        // in the branch below.
                        if (RigaCorrenteTree.CodCdc.Length + 1 + RigaCorrenteTree.CodSottoCdc.Length + 1 > codconto.Length)
                        {
                            codconto = string.Empty;
                        }
                        else
                        {
                            codconto = codconto.Substring(RigaCorrenteTree.CodCdc.Length + 1 + codSubCDC.Length + 1);
                        }
                    }

                    // The account test is a prefix match, so 6.01 also selects 6.01.05 and 6.010.
                    if (string.IsNullOrEmpty(RigaCorrenteTree.CodSottoCdc))
                    {
                        //Se non c'è il sotto CDC filtriamo sulla base del CDC e del conto
                        righeFIltrate = (from a in Entity.RigheBudgetCdcIniziale
                                         where a.CodBudget == RigaCorrenteTree.CodBudget
                                         && a.CodCdc == RigaCorrenteTree.CodCdc
                                         && (a.CodConto.StartsWith(codconto))
                                         select a).ToList();

                        if (righeFIltrate.Count != 0)
                        {
                            Entity.RigheBudgetCdc = new ObservableList<RigaBudgetCdc>(righeFIltrate);
                        }
                        else
                        {
                            Entity.RigheBudgetCdc = new ObservableList<RigaBudgetCdc>();
                        }
                    }
                    else if (string.IsNullOrEmpty(codconto))
                    {
                        //Se il codice conto è vuoto visualizziamo tutte le righe collegate al subcdc
                        righeFIltrate = (from a in Entity.RigheBudgetCdcIniziale
                                         where a.CodBudget == RigaCorrenteTree.CodBudget
                                         && a.CodCdc == RigaCorrenteTree.CodCdc
                                         && (a.CodSottoCentro == RigaCorrenteTree.CodSottoCdc)
                                         select a).ToList();

                        if (righeFIltrate.Count != 0)
                        {
                            Entity.RigheBudgetCdc = new ObservableList<RigaBudgetCdc>(righeFIltrate);
                        }
                        else
                        {
                            Entity.RigheBudgetCdc = new ObservableList<RigaBudgetCdc>();
                        }
                    }
                    else
                    {
                        //Se subCDC è popolato, facciamo una ricerca sulla base del subcdc e del conto
                        righeFIltrate = (from a in Entity.RigheBudgetCdcIniziale
                                         where a.CodBudget == RigaCorrenteTree.CodBudget
                                         && a.CodCdc == RigaCorrenteTree.CodCdc
                                         && a.CodSottoCentro == RigaCorrenteTree.CodSottoCdc
                                         && (a.CodConto.StartsWith(codconto))
                                         select a).ToList();

                        if (righeFIltrate.Count != 0)
                        {
                            Entity.RigheBudgetCdc = new ObservableList<RigaBudgetCdc>(righeFIltrate);
                        }
                        else
                        {
                            Entity.RigheBudgetCdc = new ObservableList<RigaBudgetCdc>();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Imposta la visualizzazione delle colonne in base alla periodicita del budget
        /// </summary>
        private void ImpostaVisualizzazioneColonne()
        {
            // Any periodicity other than Mensile hides the twelve month columns and shows the
            // single ImportoBudget column; Mensile does the reverse. It runs on every load and on
            // every periodicity change, so the layout follows the current value.
            if (Entity.Periodicita != PeriodicitaBudgetCdc.Mensile)
            {
                //Nascondiamo le colonne dei mesi
                Righe.HiddenColumns.Add("Gen");
                Righe.HiddenColumns.Add("Feb");
                Righe.HiddenColumns.Add("Mar");
                Righe.HiddenColumns.Add("Apr");
                Righe.HiddenColumns.Add("Mag");
                Righe.HiddenColumns.Add("Giu");
                Righe.HiddenColumns.Add("Lug");
                Righe.HiddenColumns.Add("Ago");
                Righe.HiddenColumns.Add("Set");
                Righe.HiddenColumns.Add("Ott");
                Righe.HiddenColumns.Add("Nov");
                Righe.HiddenColumns.Add("Dic");

                Righe.HiddenColumns.Remove("ImportoBudget");
            }
            else
            {
                //Visualizziamo le colonne dei mesi
                Righe.HiddenColumns.Remove("Gen");
                Righe.HiddenColumns.Remove("Feb");
                Righe.HiddenColumns.Remove("Mar");
                Righe.HiddenColumns.Remove("Apr");
                Righe.HiddenColumns.Remove("Mag");
                Righe.HiddenColumns.Remove("Giu");
                Righe.HiddenColumns.Remove("Lug");
                Righe.HiddenColumns.Remove("Ago");
                Righe.HiddenColumns.Remove("Set");
                Righe.HiddenColumns.Remove("Ott");
                Righe.HiddenColumns.Remove("Nov");
                Righe.HiddenColumns.Remove("Dic");

                Righe.HiddenColumns.Add("ImportoBudget");
            }
        }

        /// <summary>
        /// Effettuiamo l'esportazione del file per l'importazione del budget
        /// </summary>
        private void EsportazioneBudget()
        {
            // Passes the operation type and the card's code, description, periodicity and year to
            // the file-selection modal; this manager does no file work itself. It shows the
            // messages the returned result carries, and shows nothing when the result is null or
            // has no messages.
            SelezioneFileBudgetCdcParamEntity param = null;

            param = new SelezioneFileBudgetCdcParamEntity(TipoOperazioneBudgetCdc.Esportazione, this.Entity.CodBudget, this.Entity.Descrizione, this.Entity.Periodicita, this.Entity.Esercizio);
            
            ResultEntity modalResult = ClientCommand.ShowModal<ResultEntity>("SelezioneFileBudgetCdc", null, null, param, false);

            if (modalResult != null && modalResult.HasMessages)
            {
                //Visuliazziamo il messaggio
                ClientCommand.ShowUserMessage(new TextItem("Errori di importazione"), modalResult.MessageList);
            }
        }

        /// <summary>
        /// Effettuiamo l'importazione del Budget da file
        /// </summary>
        private void ImportazioneBudget()
        {
            SelezioneFileBudgetCdcParamEntity param = null;

            //Imposta la visualizzazione corrente
            param = new SelezioneFileBudgetCdcParamEntity(TipoOperazioneBudgetCdc.Importazione, this.Entity.CodBudget, this.Entity.Descrizione, this.Entity.Periodicita, this.Entity.Esercizio);

            // The same modal is opened for import. Its result data must hold the parsed file rows
            // under the key RigheImportateXLS, and a null result skips the merge.
            ResultEntity modalResult = ClientCommand.ShowModal<ResultEntity>("SelezioneFileBudgetCdc", null, null, param, false);

            if (modalResult != null)
            {
                //Modifichiamo esclusivamente i valori
                ImpoRigheXLS(modalResult.Data.Get<List<RigaBudgetCdcImportatoBase>>("RigheImportateXLS"));
            }
        }

        /// <summary>
        /// Importa gli importi utilizzando il file excel per il forecast del budget
        /// </summary>
        /// <param name="righeImportateXLS">Righe importare da excel</param>
        private void ImpoRigheXLS(List<RigaBudgetCdcImportatoBase> righeImportateXLS)
        {
            // Merges imported rows into the card. File rows whose center, sub-center and account
            // match no card row are validated and added together with new tree branches. If the
            // file has no such rows, amounts of existing rows are overwritten in place instead.
            // Any validation error cancels the addition, because the entity collections are
            // replaced only at the end and only when no error was collected. A null list does
            // nothing.
            MessageList mList = new MessageList();

            if (righeImportateXLS != null)
            {
                //Inizializzazione nel caso non ci siano gia delle righe
                if (Entity.RigheBudgetCdcIniziale == null)
                {
                    Entity.RigheBudgetCdcIniziale = new ObservableList<RigaBudgetCdc>();
                }

                // A left outer join on center, sub-center and account that keeps only unmatched
                // file rows. The period is not part of the key: if the card has one row for
                // A1/6.01, every file row for A1/6.01 counts as existing, whatever its month. The
                // query is deferred and is evaluated again at Count and at the foreach.
                var righeNuoveXLS = from rigaBudget in righeImportateXLS
                               join rigaXLS in Entity.RigheBudgetCdcIniziale on new { rigaBudget.CodCdc, rigaBudget.CodSottoCdc, rigaBudget.CodConto } equals new { rigaXLS.CodCdc, CodSottoCdc = rigaXLS.CodSottoCentro, rigaXLS.CodConto } into righeXLSJoin
                               from righeXLS in righeXLSJoin.DefaultIfEmpty()

                               where righeXLS == null

                               select new RigaBudgetCdc
                               {
                                   // Each new row gets its period start from the file's Periodo
                                   // text through ImpostaDataInizioPeriodo. An unparsable Periodo
                                   // therefore throws while the query is being enumerated.
                                   CodBudget = rigaBudget?.CodBudget ?? string.Empty,
                                   CodCdc = rigaBudget?.CodCdc ?? string.Empty,
                                   DescrizioneCdc = rigaBudget?.DescrizioneCDC ?? string.Empty,
                                   CodSottoCentro = rigaBudget?.CodSottoCdc ?? string.Empty,
                                   CodConto = rigaBudget?.CodConto ?? string.Empty,
                                   DescrizioneSottoCdc = rigaBudget?.DescrizioneSottoCdc ?? string.Empty,
                                   Descrizione = rigaBudget?.Descrizione ?? string.Empty,
                                   ImportoBudget = rigaBudget?.ImportoBudget ?? 0,
                                   DataInizioPeriodo = ImpostaDataInizioPeriodo(rigaBudget.Periodo)
                               };

                // A LINQ query is never null, so Count is the check that decides the branch.
                if (righeNuoveXLS != null && righeNuoveXLS.Count() > 0)
                {
                    List<RigaBudgetCdcTree> nuoviRami = new List<RigaBudgetCdcTree>();
                    List<RigaBudgetCdc> nuoveRighe = new List<RigaBudgetCdc>();

                    // The work happens on copies seeded with the current tree and rows; the entity
                    // sees them only if validation ends without errors.
                    nuoviRami.AddRange(Entity.RigheTreeConti);
                    nuoveRighe.AddRange(Entity.RigheBudgetCdcIniziale);

                    //Ruotiamo in base ai codici sintetici principali inseriti (anche se non importabili)
                    string curCdc = string.Empty;
                    // curCdc and curConto hold the previous file row's codes, so branches are
                    // added only when the center or account changes from one row to the next. The
                    // file's row order therefore shapes which branches are created.
                    string curConto = string.Empty;

                    foreach (RigaBudgetCdc rigaNew in righeNuoveXLS)
                    {
                        // A file row with another budget code stops the loop at once with an
                        // error, so later rows are not checked.
                        if (Entity.CodBudget != rigaNew.CodBudget)
                        {
                            mList.Add(new MessageItem("Nel file Excel esiste un codice Budget diverso da quello che si vuole aggiornare (Codice Budget: '{0}')", -1, MessageType.Error, Entity.CodBudget));
                            break;
                        }
                        else
                        {
                            //Se annuale controlliamo la conguenza del dato sulla numericità dell'anno
                            if (Entity.Periodicita == PeriodicitaBudgetCdc.Annuale)
                            {
                                //Controlliamo se effettivamente l'anno fa riferimento a lui
                                if (rigaNew.DataInizioPeriodo > DateTime.ParseExact(Entity.Esercizio + "-01-01", "yyyy-MM-dd", CultureInfo.InvariantCulture))
                                {
                                    // For an annual budget, a period start later than January 1 of
                                    // the card's year means the file holds month rows. With year
                                    // Y, Marzo gives Y-03-01 and is rejected, while Gennaio or the
                                    // plain year Y give Y-01-01 and pass.
                                    mList.Add(new MessageItem("Il file Excel ha una periodicità diversa da quella del budget", -1, MessageType.Error));
                                    break;
                                }
                            }

                            //Controlliamo prima se effettivamente il conto è corretto
                            PianoDeiContiAnalitico conto = AlbeTorCommon.GetPianoDeiContiAnalitico(mServerCommand.AlbeTor, rigaNew.CodConto);

                            // The center and sub-center are checked only when the account is
                            // valid. These errors do not stop the loop, so all invalid codes in
                            // the file are reported together.
                            if (!conto.IsValid)
                            {
                                mList.Add(new MessageItem("Nel file Excel esiste un Conto non censito o con valore vuoto. (Conto: '{0}')", -1, MessageType.Error, rigaNew.CodConto));
                            }
                            else
                            {
                                CentroDiCosto centro = AlbeTorAnalitica.GetCentroDiCosto(mServerCommand.AlbeTor, rigaNew.CodCdc);
                                if (!centro.IsValid)
                                {
                                    mList.Add(new MessageItem("Nel file Excel esiste un Centro di Costo non censito o con valore vuoto. (Centro di Costo: '{0}')", -1, MessageType.Error, rigaNew.CodCdc));
                                }
                                if (!string.IsNullOrEmpty(rigaNew.CodSottoCentro))
                                {
                                    SottoCentroDiCosto sottoCentro = AlbeTorAnalitica.GetSottoCentroDiCosto(mServerCommand.AlbeTor, rigaNew.CodSottoCentro);

                                    if (!sottoCentro.IsValid)
                                    {
                                        mList.Add(new MessageItem("Nel file Excel esiste un Sotto Centro di Costo non censito o con valore vuoto. (Sotto Centro di Costo: '{0}')", -1, MessageType.Error, rigaNew.CodSottoCentro));
                                    }
                                }
                            }

                            // The test covers the whole message list, so after the first error no
                            // further rows or branches are added, though the remaining rows are
                            // still validated.
                            if (!mList.HasErrors)
                            {
                                // The root branch is added when the center differs from the
                                // previous row's and no branch with that exact code exists yet.
                                if (curCdc != rigaNew.CodCdc && nuoviRami.FirstOrDefault(a => a.CodTree == rigaNew.CodCdc) == null)
                                {
                                    //Tree contabile
                                    AggiungiRootCDC(ref nuoviRami, rigaNew);
                                }

                                // The account branch depends only on the account code changing
                                // between consecutive rows, not on the center.
                                if (curConto != rigaNew.CodConto)
                                {
                                    //Tree contabile
                                    AggiungiRigaTree(ref nuoviRami, rigaNew, conto);
                                }

                                nuoveRighe.Add(AggiungiRigaBudget(rigaNew));
                            }

                            //Rinfreschiamo per il prossimo controllo
                            curConto = rigaNew.CodConto;
                            // Both trackers move on even for rows that failed validation.
                            curCdc = rigaNew.CodCdc;
                        }
                    }

                    if (mList.HasErrors)
                    {
                        // With errors nothing is written to the entity, including rows validated
                        // before the failing one.
                        ClientCommand.ShowUserMessage(new TextItem("Errori di importazione"), mList);
                    }
                    else
                    {
                        // Amounts are then applied again from every file row, matching on center,
                        // sub-center, account and period start. Existing rows whose period matches
                        // a file row are updated as well as the new ones.
                        foreach (Common.RigaBudgetCdcImportatoBase rigaBudget in righeImportateXLS)
                        {
                            RigaBudgetCdc rigaXLS = nuoveRighe.FirstOrDefault(a => a.CodCdc == rigaBudget.CodCdc
                                                                                && a.CodSottoCentro == rigaBudget.CodSottoCdc
                                                                                && a.CodConto == rigaBudget.CodConto
                                                                                && a.DataInizioPeriodo == ImpostaDataInizioPeriodo(rigaBudget.Periodo));

                            if (rigaXLS != null)
                            {
                                rigaXLS.ImportoBudget = rigaBudget.ImportoBudget;
                            }
                        }

                        //Ordiniamo i dati
                        nuoviRami.Sort();

                        // The tree and the full list are swapped together; Entity.RigheBudgetCdc,
                        // the grid's view, is not reassigned here.
                        RunWithoutNotification(() =>
                        {
                            Entity.RigheTreeConti = new ObservableList<RigaBudgetCdcTree>(nuoviRami);
                            Entity.RigheBudgetCdcIniziale = new ObservableList<RigaBudgetCdc>(nuoveRighe);
                        });

                        ClientCommand.ShowUserMessage(new TextItem("Importazione Terminata"));
                    }
                }
                else
                {
                    //Facciamo l'update delle righe
                    foreach (Common.RigaBudgetCdcImportatoBase rigaBudget in righeImportateXLS)
                    {
                        // This branch runs when every file row already matches a card row. File
                        // rows with no match are skipped without any message, and no summary
                        // message is shown at the end.
                        RigaBudgetCdc rigaXLS = null;

                        // For an annual budget, rows are matched with the period start and receive
                        // the single amount. For any other periodicity the match ignores the
                        // period, and the twelve month amounts are copied onto the first matching
                        // row.
                        if (Entity.Periodicita == PeriodicitaBudgetCdc.Annuale)
                        {
                            rigaXLS = Entity.RigheBudgetCdcIniziale.FirstOrDefault(a => a.CodCdc == rigaBudget.CodCdc
                                                                                    && a.CodSottoCentro == rigaBudget.CodSottoCdc
                                                                                    && a.CodConto == rigaBudget.CodConto
                                                                                    && a.DataInizioPeriodo == ImpostaDataInizioPeriodo(rigaBudget.Periodo));

                            if (rigaXLS != null)
                            {
                                rigaXLS.ImportoBudget = rigaBudget.ImportoBudget;
                            }
                        }
                        else
                        {
                            rigaXLS = Entity.RigheBudgetCdcIniziale.FirstOrDefault(a => a.CodCdc == rigaBudget.CodCdc
                                                                                    && a.CodSottoCentro == rigaBudget.CodSottoCdc
                                                                                    && a.CodConto == rigaBudget.CodConto);

                            if (rigaXLS != null)
                            {
                                rigaXLS.Gen = rigaBudget.Gen;
                                rigaXLS.Feb = rigaBudget.Feb;
                                rigaXLS.Apr = rigaBudget.Apr;
                                rigaXLS.Mar = rigaBudget.Mar;
                                rigaXLS.Mag = rigaBudget.Mag;
                                rigaXLS.Giu = rigaBudget.Giu;
                                rigaXLS.Lug = rigaBudget.Lug;
                                rigaXLS.Ago = rigaBudget.Ago;
                                rigaXLS.Set = rigaBudget.Set;
                                rigaXLS.Ott = rigaBudget.Ott;
                                rigaXLS.Nov = rigaBudget.Nov;
                                rigaXLS.Dic = rigaBudget.Dic;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Aggiunge un ramo del CDC nell'Alber
        /// </summary>
        /// <param name="nuoviRami"></param>
        /// <param name="rigaNew"></param>
        private void AggiungiRootCDC(ref List<RigaBudgetCdcTree> nuoviRami, RigaBudgetCdc rigaNew)
        {
            // A root branch sits at level 1, with the center code as CodTree and a description
            // made of the code and the registry description. AggiungiRiga then sets its Padre to
            // the code itself, since the code has no dot.
            int livello = 0;
            string codTree = string.Empty;
            string descrizioneTree = string.Empty;

            //Aggiungiamo il ramo del conto
            livello = 1;
            codTree = rigaNew.CodCdc;
            CentroDiCosto cdcInfo = AlbeTorAnalitica.GetCentroDiCosto(mServerCommand.AlbeTor, rigaNew.CodCdc);
            descrizioneTree = rigaNew.CodCdc + " - " + cdcInfo.Descrizione;

            nuoviRami.Add(AggiungiRiga(rigaNew, livello, codTree, descrizioneTree));

        }

        /// <summary>
        /// Aggiunge il ramo del conto nell'albero
        /// </summary>
        /// <param name="nuoviRami"></param>
        /// <param name="rigaNew"></param>
        /// <param name="pianoDeiConti"></param>
        private void AggiungiRigaTree(ref List<RigaBudgetCdcTree> nuoviRami, RigaBudgetCdc rigaNew, PianoDeiContiAnalitico pianoDeiConti)
        {
            // Builds the account branch, preceded by a level-2 sub-center branch when the account
            // is of type Ordine and a sub-center is set. The level counts the dots in the account
            // code: 6.01.05 has two, giving level 4 under the center alone or level 5 under a
            // sub-center.
            int livello = 0;
            string codTree = string.Empty;
            string descrizioneTree = string.Empty;

            //Aggiunge ramo del sottoconto se esiste
            if (pianoDeiConti.TipoContoAnalitico == TipoConto.Ordine && !string.IsNullOrEmpty(rigaNew.CodSottoCentro))
            {
                livello = 2;
                codTree = rigaNew.CodCdc + "." + rigaNew.CodSottoCentro;
                descrizioneTree = rigaNew.CodCdc + " - " + rigaNew.CodSottoCentro + " - " + rigaNew.DescrizioneSottoCdc;

                nuoviRami.Add(AggiungiRiga(rigaNew, livello, codTree, descrizioneTree));
            }

            if (string.IsNullOrEmpty(rigaNew.CodSottoCentro))
            {
                //Aggiungiamo il ramo del conto
                livello = rigaNew.CodConto.Length - rigaNew.CodConto.Replace(".", "").Length + 2;
                codTree = rigaNew.CodCdc + "." + rigaNew.CodConto;
                descrizioneTree = rigaNew.CodCdc + " - " + rigaNew.CodConto + " - " + rigaNew.Descrizione;
            }
            else
            {
                livello = rigaNew.CodConto.Length - rigaNew.CodConto.Replace(".", "").Length + 3;
                codTree = rigaNew.CodCdc + "." + rigaNew.CodSottoCentro + "." + rigaNew.CodConto;
                descrizioneTree = rigaNew.CodCdc + " - " + rigaNew.CodSottoCentro + " - " + rigaNew.DescrizioneSottoCdc + " - " + rigaNew.CodConto + " - " + rigaNew.Descrizione;
            }

            nuoviRami.Add(AggiungiRiga(rigaNew, livello, codTree, descrizioneTree));
        }

        /// <summary>
        /// Aggiunge le righe nell'RigaBudgetCdtTree
        /// </summary>
        /// <param name="rigaNew"></param>
        /// <param name="livello"></param>
        /// <param name="codTree"></param>
        /// <param name="descrizioneTree"></param>
        private RigaBudgetCdcTree AggiungiRiga(RigaBudgetCdc rigaNew, int livello, string codTree, string descrizioneTree)
        {
            // Creates a new branch marked Added, copying the center and sub-center from the budget
            // row and taking the budget code from the card.
            RigaBudgetCdcTree itemTree = new RigaBudgetCdcTree();
            itemTree.CodBudget = Entity.CodBudget;
            itemTree.CodCdc = rigaNew.CodCdc;
            itemTree.CodSottoCdc = rigaNew.CodSottoCentro;
            itemTree.DescrizioneSottoCdc = rigaNew.DescrizioneSottoCdc;
            //Impostiamo il livello
            itemTree.Livello = (short)(livello);

            //Impostiamo i dati necessari
            itemTree.CodTree = codTree;
            itemTree.Descrizione = descrizioneTree;

            //Indichiamo il padre
            string stringaCrosco = new string(itemTree.CodTree.Reverse().ToArray());
            // Padre is CodTree cut at its last dot, found by reversing the string. A1.S2.6.01
            // reversed has its first dot at index 2, so the length 10 minus 3 leaves A1.S2.6. With
            // no dot, IndexOf returns -1 and Padre equals the whole code.
            itemTree.Padre = itemTree.CodTree.Substring(0, itemTree.CodTree.Length - stringaCrosco.IndexOf(".") - 1);
            itemTree.State = EntityState.Added;

            return itemTree;
        }

        /// <summary>
        /// Aggiungiamo la riga Budget
        /// </summary>
        /// <param name="rigaNew"></param>
        /// <returns></returns>
        private RigaBudgetCdc AggiungiRigaBudget(RigaBudgetCdc rigaNew)
        {
            // Copies a validated import row into a fresh row marked Added, stamped with the card's
            // budget code rather than the file's. The two codes match here because a mismatching
            // code stops the import earlier.
            RigaBudgetCdc rigaBase = new RigaBudgetCdc();

            rigaBase.CodBudget = Entity.CodBudget;
            rigaBase.CodCdc = rigaNew.CodCdc;
            rigaBase.DescrizioneCdc = rigaNew.DescrizioneCdc;
            rigaBase.CodSottoCentro = rigaNew.CodSottoCentro;
            rigaBase.CodConto = rigaNew.CodConto;
            rigaBase.DataInizioPeriodo = rigaNew.DataInizioPeriodo;
            rigaBase.Descrizione = rigaNew.Descrizione;
            rigaBase.ImportoBudget = rigaNew.ImportoBudget;
            rigaBase.DescrizioneSottoCdc = rigaNew.DescrizioneSottoCdc;
            rigaBase.State = EntityState.Added;
            return rigaBase;
        }

        /// <summary>
        /// Turns a file's Periodo text into a period start. An Italian month name gives the first
        /// day of that month in the card's year; any other non-blank text is parsed as a year and
        /// gives January 1 of it; null or blank gives DBHelper.NullDateValue. The string switch
        /// matches exactly and is case-sensitive, so "marzo" in lower case reaches the default
        /// branch and ParseExact throws a FormatException.
        /// </summary>
        public DateTime ImpostaDataInizioPeriodo(string periodo)
        {
            DateTime dataInizioPeriodo = DBHelper.NullDateValue;

            switch (periodo)
            {
                case "Gennaio":
                    dataInizioPeriodo = DateTime.ParseExact(Entity.Esercizio + "-01-01", "yyyy-MM-dd", CultureInfo.InvariantCulture);
                    break;
                case "Febbraio":
                    dataInizioPeriodo = DateTime.ParseExact(Entity.Esercizio + "-02-01", "yyyy-MM-dd", CultureInfo.InvariantCulture);
                    break;
                case "Marzo":
                    dataInizioPeriodo = DateTime.ParseExact(Entity.Esercizio + "-03-01", "yyyy-MM-dd", CultureInfo.InvariantCulture);
                    break;
                case "Aprile":
                    dataInizioPeriodo = DateTime.ParseExact(Entity.Esercizio + "-04-01", "yyyy-MM-dd", CultureInfo.InvariantCulture);
                    break;
                case "Maggio":
                    dataInizioPeriodo = DateTime.ParseExact(Entity.Esercizio + "-05-01", "yyyy-MM-dd", CultureInfo.InvariantCulture);
                    break;
                case "Giugno":
                    dataInizioPeriodo = DateTime.ParseExact(Entity.Esercizio + "-06-01", "yyyy-MM-dd", CultureInfo.InvariantCulture);
                    break;
                case "Luglio":
                    dataInizioPeriodo = DateTime.ParseExact(Entity.Esercizio + "-07-01", "yyyy-MM-dd", CultureInfo.InvariantCulture);
                    break;
                case "Agosto":
                    dataInizioPeriodo = DateTime.ParseExact(Entity.Esercizio + "-08-01", "yyyy-MM-dd", CultureInfo.InvariantCulture);
                    break;
                case "Settembre":
                    dataInizioPeriodo = DateTime.ParseExact(Entity.Esercizio + "-09-01", "yyyy-MM-dd", CultureInfo.InvariantCulture);
                    break;
                case "Ottobre":
                    dataInizioPeriodo = DateTime.ParseExact(Entity.Esercizio + "-10-01", "yyyy-MM-dd", CultureInfo.InvariantCulture);
                    break;
                case "Novembre":
                    dataInizioPeriodo = DateTime.ParseExact(Entity.Esercizio + "-11-01", "yyyy-MM-dd", CultureInfo.InvariantCulture);
                    break;
                case "Dicembre":
                    dataInizioPeriodo = DateTime.ParseExact(Entity.Esercizio + "-12-01", "yyyy-MM-dd", CultureInfo.InvariantCulture);
                    break;
                default:
                    if (!string.IsNullOrWhiteSpace(periodo))
                    {
                        // A four-digit year gives January 1 of that year; text that is not a year
                        // makes ParseExact throw.
                        dataInizioPeriodo = DateTime.ParseExact(periodo + "-01-01", "yyyy-MM-dd", CultureInfo.InvariantCulture);
                    }
                    break;
            }

            return dataInizioPeriodo;
        }
        #endregion

    }
}
