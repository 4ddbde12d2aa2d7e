/*
 * Drives a screen for authorizing, de-authorizing or authorizing on behalf of someone a filtered
 * list of documents. Changing the document type resets the filters, derives the document family
 * and picks the lookup views, visible columns and read-only state of the other controls. Ticking a
 * row stores it as the current row and appends a row holding only its IdDoc to
 * Entity.DocumentiSelezionatidaAutorizzare. Before an authorization action runs, the selection is
 * checked and a NotaAutorizzazione modal collects the note (and, for on-behalf authorization, the
 * operator). The action itself is then sent to the server through mServerCommand, with Entity as
 * its payload.
 */
using System;
using System.Data;
using System.Linq;
using System.Collections.Generic;

using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.Operativi;
using Pellarex.EstroAF.Core;

namespace Pellarex.Operativi
{
    /// <summary>
    /// Screen manager that reacts to framework events (init, data changes, row selection, actions)
    /// and keeps control state and Entity in step.
    /// </summary>
    public class AutorizzazioneDocumentiManager : UIManagerBase
    {        
        #region Properties

            #region Controls
            /// <summary>
            /// Lookup for the document type. Its value drives almost every other control through
            /// OnDataChanged.
            /// </summary>
            public CodeControlDescriptor TipoDocumento
            { get; protected set; }
            /// <summary>
            /// Lookup for the counterparty. Its view is switched between clients, suppliers and
            /// leads depending on the document type and the LeadsCliente action.
            /// </summary>
            public CodeControlDescriptor Controparte
            { get; protected set; }
            /// <summary>
            /// Lookup for document properties. Its view is chosen per document type by
            /// ImpostaViewNameProprieta.
            /// </summary>
            public CodeControlDescriptor ProprietaDocumento
            { get; protected set; }
            /// <summary>
            /// Lookup for the numbering series. Its view is chosen by ImpostaViewNameNumerazione
            /// and read back by Numerazione_BrowserFilter to pick the year column.
            /// </summary>
            public CodeControlDescriptor Numerazione
            { get; protected set; }
            /// <summary>
            /// Read-only whenever no document type is chosen (see AbilitaCampi).
            /// </summary>
            public ControlDescriptor AbilitazioneControlli
            { get; protected set; }
            /// <summary>
            /// Grid of documents to authorize. Its hidden columns are rebuilt on each document type
            /// change, and double-click opens the document card.
            /// </summary>
            public ListViewControlDescriptor Documenti
            { get; protected set; }
            /// <summary>
            /// Made read-only on load when Entity.IdTemplate is 0.
            /// </summary>
            public ControlDescriptor AbilitaMail
            { get; protected set; }
            /// <summary>
            /// Status combo for the grid rows. OnInit hides the authorized, partly authorized and
            /// rejected values from it.
            /// </summary>
            public ComboControlDescriptor Righe_StatoAutorizzazioni
            { get; protected set; }
            #endregion

            #region Entity
            /// <summary>
            /// Typed view of the base entity. The "as" cast yields null if mEntity is of another
            /// type, and every handler here dereferences it.
            /// </summary>
            public AutorizzazioneDocumentiEntity Entity
            {
                get { return mEntity as AutorizzazioneDocumentiEntity; }
            } 
            #endregion
        #endregion

        #region Fields

            /// <summary>
            /// Server-side command that runs Refresh and the three authorization actions with
            /// Entity as payload. Created in OnInit, so OnInit must run before OnAction.
            /// </summary>
            protected ActionViewCommand mServerCommand;
            /// <summary>
            /// State of the LeadsCliente toggle. It starts at ClientiEFornitori and is changed only
            /// by that action.
            /// </summary>
            private TipoAnagrafica mTipoAngrafica = TipoAnagrafica.ClientiEFornitori;
            private int mNumeroDocSelezionati;
        #endregion

        #region Constructor

            public AutorizzazioneDocumentiManager()
            {

            }

        #endregion
        
        #region Action Events

            /// <summary>
            /// Creates the server command, then binds the lookup views, browser filters and grid
            /// double-click handler used by the rest of the class.
            /// </summary>
            public override void OnInit()
            {
                // Must happen here: OnAction calls mServerCommand without a null check.
                mServerCommand = CreateCommand<ActionViewCommand>();
                // Starting views. OnDataChanged and the ImpostaViewName methods replace them once
                // a document type is chosen.
                TipoDocumento.ViewName = "TipologieDocumento";
                TipoDocumento.BrowserFilter = this.TipoDocumento_BrowserFilter;

                Controparte.ViewName = "Anagrafiche";
                
                ProprietaDocumento.ViewName = "ProprietaDocEme";

                Numerazione.ViewName = "SezionaliIva";
                Numerazione.BrowserFilter = this.Numerazione_BrowserFilter;

                Documenti.UserSelect = this.Documenti_UserSelect;
                // These three statuses are removed from the row status combo, so the user cannot
                // set them by hand.
                Righe_StatoAutorizzazioni.HiddenValues.Add((int)StatoAutorizzazione.AutorizzatoParziale);
                Righe_StatoAutorizzazioni.HiddenValues.Add((int)StatoAutorizzazione.Autorizzato);
                Righe_StatoAutorizzazioni.HiddenValues.Add((int)StatoAutorizzazione.Rifiutato);


            }

            /// <summary>
            /// Enables each of the three authorization actions only when
            /// Entity.TipoOperazioneAutorizzazione matches it. For example, with Deautorizzazione
            /// selected, only the "Deautorizzazione" action is allowed. Other actions go to the
            /// base class.
            /// </summary>
            protected override bool OnAllowAction(string action)
            {
                switch (action)
                {
                    case "Autorizzazione":
                        return Entity.TipoOperazioneAutorizzazione == TipoOperazioneAutorizzazione.Autorizzazione;
                    case "Deautorizzazione":
                        return Entity.TipoOperazioneAutorizzazione == TipoOperazioneAutorizzazione.Deautorizzazione;
                    case "Autorizzazionepercontodi":
                        return Entity.TipoOperazioneAutorizzazione == TipoOperazioneAutorizzazione.Autorizzapercontodi;
                    default:
                        return base.OnAllowAction(action);
                }
            }

            /// <summary>
            /// Runs the pre-checks for the authorization actions and collects the note through a
            /// modal. Every problem is added to the returned list. Each check ends the switch with
            /// "break" at the first failure, so at most one of the type or document checks is
            /// reported, while ControlloRigheSelezionate may add several messages.
            /// </summary>
            protected override MessageList OnBeforeAction(string action)
            {
                // Parameter object for the NotaAutorizzazione modal. It is built here for both
                // branches and only filled once the checks pass.
                NotaAutorizzazioneParamEntity nota = new NotaAutorizzazioneParamEntity();
                MessageList messageList = new MessageList();
                switch (action)
                {
                    case "Autorizzazione":
                    case "Deautorizzazione":
                        #region Controlli
                        // A document type is required before anything else is checked.
                        if (Entity.TipoDocumento == TipologiaDocumento.Nessuno)
                        {
                            messageList.Add(new MessageItem("Inserire un tipo documento", -1, MessageType.Warning));
                            break;
                        }
                        // Documenti is null until a Refresh has loaded rows, and it is set back to
                        // null by type or operation changes and by AbilitaCampi.
                        if (Entity.Documenti == null)
                        {
                            messageList.Add(new MessageItem("Non esistono documenti da elaborare", -1, MessageType.Warning));
                            break;

                        }

                        // ControlloRigheSelezionate appends to the same list. A non-zero count
                        // means the selection was rejected and the modal is not shown.
                        if (ControlloRigheSelezionate(messageList).Count > 0)
                            break;
                        #endregion

                        #region Recupero Nota Autorizzazione
                        // Only two actions reach this branch, so anything other than
                        // "Autorizzazione" means Deautorizzazione.
                        nota.TipoOperazione = action == "Autorizzazione" ? TipoOperazioneAutorizzazione.Autorizzazione : TipoOperazioneAutorizzazione.Deautorizzazione;                 
                        nota.InserimentoNota = Entity.InserimentoNota;
                        nota.Operatore = Entity.Operatore;
                        // Passes the modal every row ticked in the grid, rebuilt from Documenti
                        // rather than taken from DocumentiSelezionatidaAutorizzare.
                        nota.DocumentiSelezionatiDaAutorizzare = new ObservableList<RigaDocumentoDaAutorizzare>(Entity.Documenti.Cast<RigaDocumentoDaAutorizzare>().Where(x => x.IsSelected == TempTableColumnIsSelected.Selected));
                        nota.TipoFamiglia = Entity.TipoFamiglia;
                        nota.RigaDocdaAutorizzare = Entity.RigaCorrente;
                        // A null result means the modal was cancelled.
                        NotaAutorizzazioneResult result = ClientCommand.ShowModal<NotaAutorizzazioneResult>("NotaAutorizzazione", null, null, nota);

                        if (result != null)
                        {
                            Entity.NotaAutorizzazione = result.Nota;
                        }
                        else
                        {
                            // On cancel, the loaded rows, current row and selection list are
                            // cleared, so the user must refresh before trying again.
                            messageList.Add(new MessageItem("Operazione Annullata", -1));
                            Entity.Documenti = null;
                            Entity.RigaCorrente = null;
                            Entity.DocumentiSelezionatidaAutorizzare = null;
                        }
                        #endregion
                        break;
                    // Same checks as above, but the modal also returns the operator the
                    // authorization is made on behalf of. Unlike the branch above, cancelling here
                    // leaves the loaded documents in place.
                    case "Autorizzazionepercontodi":
                        #region Controlli
                        if (Entity.TipoDocumento == TipologiaDocumento.Nessuno)
                        {
                            messageList.Add(new MessageItem("Inserire un tipo documento", -1, MessageType.Warning));
                            break;
                        }
                        if (Entity.Documenti == null)
                        {
                            messageList.Add(new MessageItem("Non esistono documenti da autorizzare", -1, MessageType.Warning));
                            break;
                        }
                        if (ControlloRigheSelezionate(messageList).Count > 0)
                            break;
                        #endregion

                        #region Recupero Nota Autorizzazione
                        // Unlike the branch above, no Operatore is passed to the modal here. The
                        // operator comes back in the result instead.
                        nota.TipoOperazione = TipoOperazioneAutorizzazione.Autorizzapercontodi;
                        nota.TipoFamiglia = Entity.TipoFamiglia;                        
                        nota.InserimentoNota = Entity.InserimentoNota;                        
                        nota.RigaDocdaAutorizzare = Entity.RigaCorrente;
                        nota.DocumentiSelezionatiDaAutorizzare = new ObservableList<RigaDocumentoDaAutorizzare>(Entity.Documenti.Cast<RigaDocumentoDaAutorizzare>().Where(x => x.IsSelected == TempTableColumnIsSelected.Selected));
                        NotaAutorizzazioneResult resultPerContoDi = ClientCommand.ShowModal<NotaAutorizzazioneResult>("NotaAutorizzazione", null, null, nota);

                        if (resultPerContoDi != null)
                        {                            
                            // Stores the operator chosen in the modal for the server action to
                            // use.
                            Entity.OperatoreAutorizzato = resultPerContoDi.Operatore;
                            Entity.NotaAutorizzazione = resultPerContoDi.Nota;
                        }
                        else
                        {
                            messageList.Add(new MessageItem("Autorizzazione Annullata", -1));
                        }
                        #endregion
                        break;
                    default:
                        break;
                }
                return messageList;
            }

            /// <summary>
            /// Handles the toolbar actions. The three authorization actions and Refresh go to the
            /// server. The base OnAction is always called afterwards, whichever case ran.
            /// </summary>
            protected override void OnAction(string action)
            {
                // Placeholder result. It is replaced by the server result for the authorization
                // actions.
                ResultEntity result = new ResultEntity();
                switch (action)
                {
                    // Clears the counterparty and, for sales offers only, flips the counterparty
                    // lookup between clients and leads. From the initial ClientiEFornitori state,
                    // the first press shows clients, the second shows leads, and so on. The flag
                    // is not reset when the document type changes.
                    case "LeadsCliente":
                        Entity.Controparte = 0;
                        if (Entity.TipoDocumento == Pellarex.Enum.TipologiaDocumento.OffertaDiVendita)
                        {
                            if (mTipoAngrafica == TipoAnagrafica.ClientiEFornitori)
                            {
                                Controparte.ViewName = "AnagraficaClienti";
                                mTipoAngrafica = TipoAnagrafica.Cliente;
                            }
                            else
                            {
                                Controparte.ViewName = "AnagraficaLeads";
                                mTipoAngrafica = TipoAnagrafica.ClientiEFornitori;
                            }
                        }
                        break;
                    case "Refresh":
                        // Starts a fresh selection list, because OnDataSlaveChanged only ever
                        // appends to it.
                        Entity.DocumentiSelezionatidaAutorizzare = new ObservableList<RigaDocumentoDaAutorizzare>();
                        mServerCommand.ExecuteAction("Refresh", Entity);
                        break;
                    case "Autorizzazione":
                    case "Autorizzazionepercontodi":
                    case "Deautorizzazione":
                        // A non-null result with no messages counts as success. Otherwise nothing
                        // is shown here and the messages are left to the result.
                        result = mServerCommand.ExecuteAction(action, Entity);
                        if (result != null && !result.HasMessages)
                        {
                            ClientCommand.ShowUserMessage(new TextItem("Operazione avvenuta con successo", -1));
                            // Re-applies read-only state and, if no document type is set, the
                            // default filters.
                            AbilitaCampi();
                        }
                        break;
                }
                base.OnAction(action);
            }

            /// <summary>
            /// Fires when a grid row property changes. Only a row being ticked is handled: it
            /// becomes Entity.RigaCorrente, and a new row holding just its IdDoc is appended to the
            /// selection list sent to the server. Unticking a row does not remove it from that
            /// list.
            /// </summary>
            protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
            {
                base.OnDataSlaveChanged(e);
                RigaDocumentoDaAutorizzare RigaCorrente = e.CurrentItem as RigaDocumentoDaAutorizzare;
                if (e.Property == "IsSelected" && RigaCorrente.IsSelected == TempTableColumnIsSelected.Selected)
                {
                    Entity.RigaCorrente = RigaCorrente;
                    RigaDocumentoDaAutorizzare RigaPulita = new RigaDocumentoDaAutorizzare();
                    RigaPulita.IdDoc = RigaCorrente.IdDoc;
                    // DocumentiSelezionatidaAutorizzare must already exist. Refresh creates it,
                    // while a cancelled modal in OnBeforeAction sets it to null.
                    Entity.DocumentiSelezionatidaAutorizzare.Add(RigaPulita);
                }
            }
            /// <summary>
            /// Reacts to header field edits. A document type change or an operation type change
            /// resets the dependent filters and rebuilds the lookup views and read-only state.
            /// </summary>
            protected override void OnDataChanged(DataChangedEventArgs e)
            {
                base.OnDataChanged(e);
                switch (e.Property)
                {
                    case "TipoDocumento":
                        // Counterparty, property and numbering depend on the document type, so
                        // they are cleared before the new views are set.
                        Entity.Controparte = 0;
                        Entity.Proprieta = string.Empty;
                        Entity.Numerazione = string.Empty;

                        #region TipoFamiglia
                        // Derives the family from the document type: sales-side types map to
                        // CicloAttivo, purchase-side types to CicloPassivo. A type not listed
                        // falls to the default case and keeps the previous TipoFamiglia.
                        switch (Entity.TipoDocumento)
                        {
                            case TipologiaDocumento.Nessuno:
                                Entity.TipoFamiglia = TipoFamigliaDocumento.Nessuno;
                                break;
                            case TipologiaDocumento.OffertaDiVendita:
                            case TipologiaDocumento.OrdineDaCliente:
                            case TipologiaDocumento.DDTEmesso:
                            case TipologiaDocumento.FatturaDaEmettere:
                            case TipologiaDocumento.NotaCreditoDaEmettere:
                            case TipologiaDocumento.RicevutaFiscale:
                            case TipologiaDocumento.DDTRicevutoDaClienteViaggiante:
                            case TipologiaDocumento.FatturaEmessaProvvisoria:
                            case TipologiaDocumento.NotaDiCreditoEmessaProvvisoria:
                                Entity.TipoFamiglia = TipoFamigliaDocumento.CicloAttivo;
                                break;
                            case TipologiaDocumento.OrdineAFornitore:
                            case TipologiaDocumento.DDTRicevuto:
                            case TipologiaDocumento.FatturaRicevuta:
                            case TipologiaDocumento.NotaDiCreditoRicevuta:
                            case TipologiaDocumento.DDTRicevutoDaCliente:
                            case TipologiaDocumento.RichiestaDiAcquisto:
                            case TipologiaDocumento.OrdineLavorazione:
                            case TipologiaDocumento.RichiestaDiOffertaFornitore:
                            case TipologiaDocumento.FatturaRicevutaProvvisoria:
                            case TipologiaDocumento.NotaDiCreditoRicevutaProvvisoria:
                                Entity.TipoFamiglia = TipoFamigliaDocumento.CicloPassivo;
                                break;
                            default:
                                break;
                        }
                        #endregion
                        // Chooses the counterparty lookup from the family, with two exceptions. A
                        // DDT received from a travelling customer looks up suppliers, and a DDT
                        // received from a customer looks up clients. Sales offers start on leads.
                        switch (Entity.TipoFamiglia)
                        {
                            case TipoFamigliaDocumento.CicloAttivo:
                                if (Entity.TipoDocumento == TipologiaDocumento.DDTRicevutoDaClienteViaggiante)
                                    Controparte.ViewName = "AnagraficaFornitori";
                                else if (Entity.TipoDocumento == TipologiaDocumento.OffertaDiVendita)
                                    Controparte.ViewName = "AnagraficaLeads";
                                else
                                    Controparte.ViewName = "AnagraficaClienti";
                                break;
                            case TipoFamigliaDocumento.CicloPassivo:
                                if (Entity.TipoDocumento == TipologiaDocumento.DDTRicevutoDaCliente)
                                    Controparte.ViewName = "AnagraficaClienti";
                                else
                                    Controparte.ViewName = "AnagraficaFornitori";
                                break;
                        }

                        // Order matters: AbilitaCampi may clear Documenti and the filters, and the
                        // two view setters read the new TipoDocumento.
                        AbilitaCampi();
                        ImpostaViewNameProprieta();
                        ImpostaViewNameNumerazione();

                        break;
                    case "InvioMail":
                        // Turning mail off drops the chosen template.
                        if(!(Entity.InvioMail))
                        {
                            Entity.IdTemplate = 0;
                        }
                        break;
                    // Switching the operation type resets every filter to "no document type".
                    // AbilitaCampi then also restores the default date range and makes the other
                    // controls read-only.
                    case "TipoOperazioneAutorizzazione":
                        Entity.Controparte = 0;
                        Entity.Proprieta = string.Empty;
                        Entity.Numerazione = string.Empty;
                        Entity.TipoDocumento = TipologiaDocumento.Nessuno;
                        Entity.TipoFamiglia = TipoFamigliaDocumento.Nessuno;
                        Entity.Documenti = null;

                        AbilitaCampi();
                        ImpostaViewNameProprieta();
                        ImpostaViewNameNumerazione();
                        break;
                    default:
                        break;
                }
            }
            
            /// <summary>
            /// After loading, applies read-only state (and default filters when no type is set),
            /// then locks the mail control when there is no template.
            /// </summary>
            protected override void OnDataLoaded()
            {
                base.OnDataLoaded();
                AbilitaCampi();
               
                AbilitaMail.IsReadOnly = Entity.IdTemplate == 0;
            }

            /// <summary>
            /// Limits the document type lookup to types whose Famiglia in STDTipologieDocumento is
            /// CicloAttivo or CicloPassivo, using an In filter on both values.
            /// </summary>
            private void TipoDocumento_BrowserFilter(BrowserFilterArg arg)
            {
                List<int> famiglieDocumenti = new List<int>();
                famiglieDocumenti.Add((int)Pellarex.Enum.TipoFamigliaDocumento.CicloAttivo);
                famiglieDocumenti.Add((int)Pellarex.Enum.TipoFamigliaDocumento.CicloPassivo);
                arg.Filters.Add(new DataParameter("Famiglia", "Famiglia", "STDTipologieDocumento", DataType.Int, Operator.In, famiglieDocumenti.ToArray()));
            }
        
            /// <summary>
            /// Double-clicking a row keeps the browser open, makes that row current and opens the
            /// card for its IdDoc, choosing the card item from the document type. Nothing happens
            /// with no row or no document type.
            /// </summary>
            private void Documenti_UserSelect(UserSelectArg arg)
            {
                if (arg.CurrentItem != null && Entity.TipoDocumento != TipologiaDocumento.Nessuno)
                {
                    arg.CloseWindow = false;
                    Entity.RigaCorrente = arg.CurrentItem as RigaDocumentoDaAutorizzare;
                    ClientCommand.ShowCard(ItemName.GetItemName(Entity.TipoDocumento), Entity.RigaCorrente.IdDoc);
                }                
            }

            /// <summary>
            /// Restricts the numbering lookup to the year of DaDataDocumento. Most types filter on
            /// an "Anno" column. Accounting sections filter on "CodEsercizio" instead, using the
            /// same year value. A type with no case, or Nessuno and RichiestaDiAcquisto, gets no
            /// extra filter, and a year of 0 skips filtering entirely.
            /// </summary>
            private void Numerazione_BrowserFilter(BrowserFilterArg arg)
            {
                int anno = Entity.DaDataDocumento.Year;
                if (anno != 0)
                {
                    switch (Entity.TipoDocumento)
                    {
                        case TipologiaDocumento.Nessuno:
                        case TipologiaDocumento.RichiestaDiAcquisto:
                            //nessun filtro aggiuntivo
                            break;
                        case TipologiaDocumento.OffertaDiVendita:
                        case TipologiaDocumento.RichiestaDiOffertaFornitore:
                            arg.Filters.Add(new DataParameter("Anno", "Anno", null, DataType.Int, Operator.Equal, anno));
                            break;
                        case TipologiaDocumento.OrdineDaCliente:
                        case TipologiaDocumento.OrdineAFornitore:
                        case TipologiaDocumento.OrdineLavorazione:
                            arg.Filters.Add(new DataParameter("Anno", "Anno", null, DataType.Int, Operator.Equal, anno));
                            break;
                        case TipologiaDocumento.DDTEmesso:
                        case TipologiaDocumento.DDTRicevutoDaClienteViaggiante:
                        case TipologiaDocumento.DDTRicevuto:
                        case TipologiaDocumento.DDTRicevutoDaCliente:
                            arg.Filters.Add(new DataParameter("Anno", "Anno", null, DataType.Int, Operator.Equal, anno));                            
                            break;
                        case TipologiaDocumento.FatturaDaEmettere:
                        case TipologiaDocumento.NotaCreditoDaEmettere:
                        case TipologiaDocumento.RicevutaFiscale:
                        case TipologiaDocumento.FatturaRicevuta:
                        case TipologiaDocumento.NotaDiCreditoRicevuta:
                            // Invoices, credit notes and receipts choose the column from the
                            // current numbering view. For example, FatturaRicevuta has the view
                            // set to SezionaliIvaPassivi by ImpostaViewNameNumerazione, so it
                            // filters Anno equal to the start date's year.
                            if (Numerazione.ViewName == "SezionaliContabili" ||
                                Numerazione.ViewName == "SezionaliContabiliProvv")
                                arg.Filters.Add(new DataParameter("CodEsercizio", "CodEsercizio", null, DataType.Int, Operator.Equal, anno));
                            else
                                arg.Filters.Add(new DataParameter("Anno", "Anno", null, DataType.Int, Operator.Equal, anno));
                            break;
                        // Provisional documents always filter on CodEsercizio, in step with the
                        // SezionaliContabiliProvv view they are given.
                        case TipologiaDocumento.FatturaEmessaProvvisoria:
                        case TipologiaDocumento.NotaDiCreditoEmessaProvvisoria:
                        case TipologiaDocumento.RicevutaFiscaleProvvisoria:
                        case TipologiaDocumento.FatturaRicevutaProvvisoria:
                        case TipologiaDocumento.NotaDiCreditoRicevutaProvvisoria:
                            arg.Filters.Add(new DataParameter("CodEsercizio", "CodEsercizio", null, DataType.Int, Operator.Equal, anno));
                            break;
                        default:
                            break;
                    }
                }
            }
        #endregion

        #region Custom methods
            
            /// <summary>
            /// Sets the numbering lookup view for the document type and hides the two grid columns
            /// that don't apply. Each case leaves only the matching one of Classe, Bollettario or
            /// SezionaleIva visible. For example, a DDT keeps Bollettario and hides Classe and
            /// SezionaleIva.
            /// </summary>
            private void ImpostaViewNameNumerazione()
            {
                // Cleared first so that columns hidden for a previous type do not build up. With
                // Nessuno or an unlisted type, all columns end up visible and the view keeps its
                // previous value.
                Documenti.HiddenColumns.Clear();
                switch (Entity.TipoDocumento)
                {
                
                    case TipologiaDocumento.OffertaDiVendita:
                        Numerazione.ViewName = "CodClasseOfferteVendita";
                        Documenti.HiddenColumns.Add("Bollettario");
                        Documenti.HiddenColumns.Add("SezionaleIva");
                        break;
                    case TipologiaDocumento.OrdineDaCliente:
                        Numerazione.ViewName = "CodClasseOrdiniAttivi";
                        Documenti.HiddenColumns.Add("Bollettario");
                        Documenti.HiddenColumns.Add("SezionaleIva");
                        break;
                    case TipologiaDocumento.DDTEmesso:
                    case TipologiaDocumento.DDTRicevutoDaClienteViaggiante:
                        Numerazione.ViewName = "CodBollettariVendita";
                        Documenti.HiddenColumns.Add("Classe");
                        Documenti.HiddenColumns.Add("SezionaleIva"); 
                        break;
                    case TipologiaDocumento.FatturaDaEmettere:
                    case TipologiaDocumento.NotaCreditoDaEmettere:
                    case TipologiaDocumento.RicevutaFiscale:                    
                        Numerazione.ViewName = "SezionaliIvaAttivi";
                        Documenti.HiddenColumns.Add("Classe");
                        Documenti.HiddenColumns.Add("Bollettario");
                        break;                    
                    case TipologiaDocumento.OrdineAFornitore:
                        Numerazione.ViewName = "CodClasseOrdiniPassivi";                    
                        Documenti.HiddenColumns.Add("SezionaleIva");
                        Documenti.HiddenColumns.Add("Bollettario");
                        break;
                    case TipologiaDocumento.DDTRicevuto:                
                    case TipologiaDocumento.DDTRicevutoDaCliente:
                        Numerazione.ViewName = "CodBollettariAcquisto";                    
                        Documenti.HiddenColumns.Add("Classe");
                        Documenti.HiddenColumns.Add("SezionaleIva");
                        break;
                    case TipologiaDocumento.FatturaRicevuta:
                    case TipologiaDocumento.NotaDiCreditoRicevuta:                   
                        Numerazione.ViewName = "SezionaliIvaPassivi";
                        Documenti.HiddenColumns.Add("Classe");
                        Documenti.HiddenColumns.Add("Bollettario");
                        break;
                    case TipologiaDocumento.RichiestaDiAcquisto:
                        Numerazione.ViewName = "CodClasseRichiesteDiAcquisto";
                        Documenti.HiddenColumns.Add("SezionaleIva");
                        Documenti.HiddenColumns.Add("Bollettario");
                        break;
                    case TipologiaDocumento.RichiestaDiOffertaFornitore:
                        Numerazione.ViewName = "CodClasseRichOfferteForn";                    
                        Documenti.HiddenColumns.Add("Bollettario");
                        Documenti.HiddenColumns.Add("SezionaleIva");
                        break;
                    case TipologiaDocumento.OrdineLavorazione:
                        Numerazione.ViewName = "CodClasseOrdiniLavTerzisti";
                        Documenti.HiddenColumns.Add("Bollettario");
                        Documenti.HiddenColumns.Add("SezionaleIva");
                        break;
                    case TipologiaDocumento.FatturaEmessaProvvisoria:
                    case TipologiaDocumento.FatturaRicevutaProvvisoria:
                    case TipologiaDocumento.NotaDiCreditoEmessaProvvisoria:
                    case TipologiaDocumento.NotaDiCreditoRicevutaProvvisoria:
                    case TipologiaDocumento.RicevutaFiscaleProvvisoria:
                        Numerazione.ViewName = "SezionaliContabiliProvv";
                        Documenti.HiddenColumns.Add("Classe");
                        Documenti.HiddenColumns.Add("Bollettario");
                        break;
                    default:
                        break;
                }
            }
            /// <summary>
            /// Picks the property lookup view for the document type. Types with no case, such as
            /// NotaCreditoDaEmettere, RicevutaFiscale, OrdineLavorazione or Nessuno, keep whatever
            /// view was set before.
            /// </summary>
            private void ImpostaViewNameProprieta()
            {
                switch (Entity.TipoDocumento)
                {
                    case TipologiaDocumento.OffertaDiVendita:
                        ProprietaDocumento.ViewName = "ProprietaOfferteDiVendita";
                        break;
                    case TipologiaDocumento.OrdineDaCliente:
                        ProprietaDocumento.ViewName = "ProprietaOrdineDaCliente";
                        break;
                    case TipologiaDocumento.DDTEmesso:
                        ProprietaDocumento.ViewName = "ProprietaDdtEmessi";
                        break;
                    case TipologiaDocumento.DDTRicevutoDaClienteViaggiante:
                        ProprietaDocumento.ViewName = "ProprietaDdtEmessiAFornitore";
                        break;
                    case TipologiaDocumento.FatturaDaEmettere:
                        ProprietaDocumento.ViewName = "ProprietaFattureEmesse";
                        break;
                    case TipologiaDocumento.FatturaEmessaProvvisoria:
                        ProprietaDocumento.ViewName = "ProprietaFattureEmesseProvv";
                        break;
                    case TipologiaDocumento.NotaDiCreditoEmessaProvvisoria:
                        ProprietaDocumento.ViewName = "ProprietaNoteDiCreditoEmeProvv";
                        break;
                    case TipologiaDocumento.RicevutaFiscaleProvvisoria:
                        ProprietaDocumento.ViewName = "ProprietaRicevuteFiscaliProvv";
                        break;
                    case TipologiaDocumento.OrdineAFornitore:
                        ProprietaDocumento.ViewName = "ProprietaOrdiniAFornitore";
                        break;
                    case TipologiaDocumento.DDTRicevuto:
                        ProprietaDocumento.ViewName = "ProprietaDdtRicevuti";
                        break;
                    case TipologiaDocumento.DDTRicevutoDaCliente:
                        ProprietaDocumento.ViewName = "ProprietaDdtRicevutiDaCliente";
                        break;
                    case TipologiaDocumento.FatturaRicevuta:
                        ProprietaDocumento.ViewName = "ProprietaFattureRicevute";
                        break;
                    case TipologiaDocumento.FatturaRicevutaProvvisoria:
                        ProprietaDocumento.ViewName = "ProprietaFattureRicevuteProvv";
                        break;
                    case TipologiaDocumento.NotaDiCreditoRicevuta:
                        ProprietaDocumento.ViewName = "ProprietaNoteDiCreditoRicevute";
                        break;
                    case TipologiaDocumento.NotaDiCreditoRicevutaProvvisoria:
                        ProprietaDocumento.ViewName = "ProprietaNoteDiCreditoRicProvv";
                        break;
                    case TipologiaDocumento.RichiestaDiAcquisto:
                        ProprietaDocumento.ViewName = "ProprietaRichDiAcquisto";
                        break;
                    case TipologiaDocumento.RichiestaDiOffertaFornitore:
                        ProprietaDocumento.ViewName = "ProprietaRichOffertaAFornitore";
                        break;
                    default:
                        break;
                }
            }
            /// <summary>
            /// Makes the filter controls and grid read-only while no document type is chosen. The
            /// counterparty is also locked for purchase requests. With no type, it resets the
            /// filters to defaults and clears the loaded documents.
            /// </summary>
            private void AbilitaCampi()
            {
                Controparte.IsReadOnly = Entity.TipoDocumento == TipologiaDocumento.Nessuno ||
                                         Entity.TipoDocumento == TipologiaDocumento.RichiestaDiAcquisto;
                ProprietaDocumento.IsReadOnly = Entity.TipoDocumento == TipologiaDocumento.Nessuno;
                Numerazione.IsReadOnly = Entity.TipoDocumento == TipologiaDocumento.Nessuno;
                Documenti.IsReadOnly = Entity.TipoDocumento == TipologiaDocumento.Nessuno;
                AbilitazioneControlli.IsReadOnly = Entity.TipoDocumento == TipologiaDocumento.Nessuno;
                if (Entity.TipoDocumento == TipologiaDocumento.Nessuno)
                {                    
                    Entity.Controparte = 0;
                    // The default range covers the month of the application date: from its first
                    // day to its last day.
                    Entity.ADataDocumento = DateUtility.UltimoGiornoMese(UserContext.Current.DataApplicazione);
                    Entity.ANumeroDocumento = string.Empty;
                    Entity.DaDataDocumento = DateUtility.PrimoGiornoMese(UserContext.Current.DataApplicazione);
                    Entity.DaNumeroDocumento = string.Empty;
                    Entity.Numerazione = string.Empty;
                    Entity.Proprieta = string.Empty;
                    Entity.Documenti = null;
                }
            }

            /// <summary>
            /// Checks the grid selection and adds warnings to the given list, returning that same
            /// list. A warning is added whenever a ticked row with a non-empty IdPratica is reached
            /// after another ticked row. For example, ticked rows [plain, pratica] warn once, while
            /// [pratica, plain] do not warn, because the count is still 1 at the pratica row. No
            /// ticked rows at all gives "Selezionare almeno un documento".
            /// </summary>
            private MessageList ControlloRigheSelezionate(MessageList messageList)
            {
                int Contatore = 0;
                // Entity.Documenti must be non-null here. Both callers check that first.
                foreach (RigaDocumentoDaAutorizzare Riga in Entity.Documenti)
                {
                    if (Riga.IsSelected == TempTableColumnIsSelected.Selected)
                    {
                        Contatore++;
                        if (!String.IsNullOrEmpty(Riga.IdPratica) && Contatore > 1)
                        {
                            messageList.Add(new MessageItem("Sono stati selezionati più documenti. Per eseguire la firma SignBook occorre selezionare i documenti singolarmente", -1, MessageType.Warning));
                        }                        
                    }
                }
                if(Contatore == 0) 
                {
                    messageList.Add(new MessageItem("Selezionare almeno un documento", -1, MessageType.Warning));
                }
                return messageList;
            }
        #endregion        
    }
}
