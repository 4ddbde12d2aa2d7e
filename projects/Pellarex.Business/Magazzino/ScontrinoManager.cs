/*
 * Drives the editing form of a retail receipt: it configures the form's control descriptors,
 * decides which menu actions are enabled and runs them through modal dialogs. It also reacts to
 * edits of header fields and of RigheDocumento rows. Header edits such as the customer or payment
 * type reset the causal, the deposit and field read-only states. Row edits refetch prices, VAT
 * rates, causals and deposits, then call CalcolaTotali, which recomputes the row and then the
 * whole document. All data lives on Entity and the descriptors, which OnInit configures before
 * OnDataLoaded derives their enabled state. Saving a receipt without returned rows first passes
 * through the payment dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Enum;

namespace Pellarex.Magazzino
{
    /// <summary>
    /// Overrides the hooks of MagazzinoManagerBase; members used below but not declared here, such
    /// as IdAnagrafica, DataReg, NumDoc, CodCausale, RigheDocumento, mServerCommand and mEntity,
    /// come from the base class chain.
    /// </summary>
    public class ScontrinoManager : MagazzinoManagerBase
    {
        #region Dichiarazioni

        /// <summary>
        /// Receives whatever the note-import modal returns in ImportaNoteDaFile and is overwritten
        /// on each call; a null value there means nothing is imported.
        /// </summary>
        protected ImportazioneNoteFileEntity mImportazioneNoteFileEntity;

        // Proprietà
        public ScontrinoEntity Entity
        {
            // Typed view of the base mEntity; the cast throws InvalidCastException if the manager
            // is bound to another entity type, so every member below assumes a ScontrinoEntity.
            get { return (ScontrinoEntity)mEntity; }
        }

        /// <summary>
        /// Form control descriptors with protected setters; this class only reads them, so they
        /// must already be assigned when OnInit dereferences them.
        /// </summary>
        public CodeControlDescriptor CodPagamento { get; protected set; }

        public GraphicComboControlDescriptor RigheDocumento_TipoRiga { get; protected set; }

        /// <summary>
        /// Checklist of document status flags; OnInit makes five of them read-only so the user can
        /// see them but not toggle them.
        /// </summary>
        public ChecklistControlDescriptor OperazioniDocumento { get; protected set; }

        public ControlDescriptor TotaliDocumento { get; protected set; }

        public CodeControlDescriptor IdBancaPOS { get; protected set; }

        public ControlDescriptor SoloMagazzino { get; protected set; }

        public CodeControlDescriptor Operatore { get; protected set; }

        public CodeControlDescriptor RigheDocumento_Iva { get; protected set; }

        /// <summary>
        /// TipologiaPagamento and TipologiaPagamento2 let a receipt split payment across two types;
        /// AbilitaTipoPagamento hides values on both from the cash-register settings.
        /// </summary>
        public ComboControlDescriptor TipologiaPagamento { get; protected set; }
            
        public ComboControlDescriptor TipologiaPagamento2 { get; protected set; }
        
        public ControlDescriptor Reso { get; protected set; }

        /// <summary>
        /// Progressive number of a return, masked as 0000-0000 in OnInit and unlocked by
        /// AbilitaReso only when some row is a return.
        /// </summary>
        public TextControlDescriptor ResoProgressivo { get; protected set; }

        public CodeControlDescriptor SezionaleIva { get; protected set; }

        /// <summary>
        /// AbilitaLotteriaScontrini and AbilitaReso decide whether this field is editable; whenever
        /// AbilitaLotteriaScontrini locks it, the stored code is also cleared.
        /// </summary>
        public ControlDescriptor CodiceLotteria { get; protected set; }

        #endregion

        #region Costruttori

        /// <summary>
        /// Does no setup; all configuration happens in OnInit and OnDataLoaded.
        /// </summary>
        public ScontrinoManager()
        {
        }

        #endregion

        #region Proprietà

        #endregion

        #region Metodi

        #region Base

        /// <summary>
        /// Metodo di inizializzazione.
        /// </summary>
        /// <remarks>
        /// Base.OnInit
        /// </remarks>
        public override void OnInit()
        {
            // Called first so that the assignments below override whatever the base configured for
            // the same descriptors.
            base.OnInit();

            // Configurazione dei Controlli
            CodPagamento.ViewName = "CondizioniPagamento";

            // Customer lookup uses the AnagraficaClienti view; the overridden
            // IdAnagrafica_BrowserFilter further limits it by validity dates.
            IdAnagrafica.ViewName = "AnagraficaClienti";

            IdBancaPOS.ViewName = "BancheDitta";

            // Row VAT lookup uses the AliquoteIvaNonIndetraibili view, with a date filter applied
            // only when the entity enables validity dates.
            RigheDocumento_Iva.ViewName = "AliquoteIvaNonIndetraibili";
            RigheDocumento_Iva.BrowserFilter = RigheDocumento_Iva_BrowserFilter;

            // Registration date and document number cannot be typed on a receipt.
            DataReg.IsReadOnly = true;
            NumDoc.IsReadOnly = true;

            // Causals offered depend on whether a customer is set; see CodCausale_BrowserFilter.
            CodCausale.BrowserFilter = CodCausale_BrowserFilter;

            // Operator lookup lists only active point-of-sale operators; OnDataLoaded then locks
            // the field after every load.
            Operatore.ViewName = "Operai";
            Operatore.BrowserFilter = Operatore_BrowserFilter;

            // With no current row the article lookup starts on the combined articles-and-services
            // view; RigheDocumento_CurrentPositionChanged narrows it per row.
            ImpostaViewNameProdotto(null);
            
            // Article lookups on rows exclude variant bases and some service types; see
            // RigheDocumento_Articolo_BrowserFilter.
            this.RigheDocumento_Articolo.BrowserFilter = RigheDocumento_Articolo_BrowserFilter;

            // Every move to another grid row re-selects the article and price-list views for that
            // row.
            this.RigheDocumento.CurrentPositionChanged = RigheDocumento_CurrentPositionChanged;

            // Hides the six row-type values 4 to 9 inclusive from the row-type combo.
            for (int i = 4; i <= 9; i++)
                this.RigheDocumento_TipoRiga.HiddenValues.Add(i);

            // These flags are set by actions rather than by the user, for example Stampato after
            // StampaScontrino and ContabilitaAggiornata after TrasformaScontrino in OnAction.
            this.OperazioniDocumento.ReadonlyValues.Add("Stampato");
            this.OperazioniDocumento.ReadonlyValues.Add("MagazzinoAggiornato");
            this.OperazioniDocumento.ReadonlyValues.Add("ContabilitaAggiornata");
            this.OperazioniDocumento.ReadonlyValues.Add("FatturaGenerata");
            this.OperazioniDocumento.ReadonlyValues.Add("SegueFattura");

            // Totals are computed by CalcolaTotali and are never typed.
            this.TotaliDocumento.IsReadOnly = true;

            // The mask forces the return number into two four-digit groups.
            this.ResoProgressivo.Mask = "0000-0000";

            // VAT sections come from the SezionaliIvaCorrispettivi view, filtered to the
            // registration year.
            this.SezionaleIva.ViewName = "SezionaliIvaCorrispettivi";
            this.SezionaleIva.BrowserFilter = SezionaleIva_BrowserFilter;
        }

        /// <summary>
        /// Metodo chiamato nel momento in cui i dati sono pronti per essere visualizzati.
        /// </summary>
        /// <remarks>
        /// Base.OnDataLoaded
        /// </remarks>
        protected override void OnDataLoaded()
        {
            // Base load handling runs first; the calls below derive each control's state from the
            // loaded entity, so they must follow it.
            base.OnDataLoaded();

            // Column visibility follows the header causal loaded with the document.
            ImpostaVisibilitaColonne();

            // Once accounting has been updated the SoloMagazzino flag is frozen.
            SoloMagazzino.IsReadOnly = Entity.ContabilitaAggiornata;

            // The operator is never editable on a loaded receipt.
            Operatore.IsReadOnly = true;

            // Unlocks the return fields only when at least one row is a return.
            AbilitaReso();

            // POS bank is editable only if either payment type is POS.
            AbilitaBancaPOS();

            // Hides payment-type values the cash register does not support.
            AbilitaTipoPagamento();

            // Decides the lottery field from the two payment types and clears the code when it is
            // locked.
            AbilitaLotteriaScontrini();
        }

        /// <summary>
        /// Metodo chiamato da ogni pulsante e da ogni menu di azione per autorizzarne o meno l'esecuzione.
        /// <para>Attenzione: Ha la precedenza sulla proprietà EntityState.</para>
        /// </summary>
        /// <param name="action">E' la stringa che rappresenta l'azione da eseguire:</param>
        /// <remarks>
        /// I possibili valori di action sono:
        /// <list type="bullet">
        /// <item><description>"Insert" - Eseguito dal pulsante "Inserisci nuovo" nella barra di navigazione sotto la griglia.</description></item>
        /// <item><description>"Modify" - Eseguito dal pulsante "Modifica" nella barra di navigazione sotto la griglia.</description></item>
        /// <item><description>"RebuildRowId" - Eseguito dal pulsante "Ricalcola nr. righe" nel menu Strumenti.</description></item>
        /// </list>
        /// </remarks>
        protected override bool OnAllowAction(string action)
        {
            // Each action named here is decided from the entity state, its flags and the license;
            // any other name falls through to the base rule.
            switch (action)
            {
                case "ImportatoreOrdiniDaCliente":
                    // Importing customer orders is allowed only while the receipt is Added or
                    // Modified and the ScontrinoFiscale module is licensed.
                    if (Entity.EntityState == CardEntityState.Modified || Entity.EntityState == CardEntityState.Added)
                    {
                        if (LicenseHelper.IsEnabled(Pellarex.Enum.ModuliGestionali.ScontrinoFiscale))
                            return true;
                    }
                    return false;

                case "TrasformaScontrino":
                    // Invoice conversion needs state None, a customer, SoloMagazzino off, the
                    // license, no invoice yet, payment NonRiscosso with SegueFattura set, and no
                    // returned row; any failing condition disables it.
                    if (Entity.EntityState == CardEntityState.None && Entity.IdAnagrafica != 0 &&
                        !Entity.SoloMagazzino && LicenseHelper.IsEnabled(Pellarex.Enum.ModuliGestionali.ScontrinoFiscale) &&
                        !Entity.FatturaGenerata && Entity.TipologiaPagamento == TipoPagamento.NonRiscosso && Entity.SegueFattura &&
                        Entity.GetRigheDocumento<RigaDocumentoScontrino>().Where(a => a.Reso).Count() == 0)
                        return true;
                    return false;

                case "TrasformaScontrinoInDDT":
                    // DDT conversion has no payment or SegueFattura condition, but requires that
                    // the warehouse has not yet been updated and that no row is a return.
                    if (Entity.EntityState == CardEntityState.None && Entity.IdAnagrafica != 0 &&
                        !Entity.SoloMagazzino && !Entity.MagazzinoAggiornato && LicenseHelper.IsEnabled(Pellarex.Enum.ModuliGestionali.ScontrinoFiscale) &&
                        Entity.GetRigheDocumento<RigaDocumentoScontrino>().Where(a => a.Reso).Count() == 0)
                        return true;
                    return false;

                case "StampaScontrino":
                    // Printing is offered only in state None, when not yet printed and not yet
                    // posted to accounting.
                    if (Entity.EntityState == CardEntityState.None && !Entity.Stampato && !Entity.ContabilitaAggiornata)
                        return true;
                    return false;

                case "CMAttribuzioneMatricole":
                    // Serial-number assignment needs a state other than None and at least one row
                    // that was imported and tracks serial numbers.
                    if (Entity.EntityState != CardEntityState.None && Entity.GetRigheDocumento<RigaDocumentoScontrino>().Where(a => a.RigaImportata && a.GestitoMatricole).Count() > 0)
                        return true;
                    return false;

                case "CMImportaNote":
                    // Notes can be imported only in a state other than None.
                    if (Entity.EntityState != CardEntityState.None)
                        return true;
                    return false;

                default:
                    return base.OnAllowAction(action);
            }
                
        }

        /// <summary>
        /// Metodo chiamato quando viene click su un pulsante di azione.
        /// </summary>
        /// <param name="action">E' la stringa che rappresenta l'azione da eseguire.</param>
        /// <remarks>
        /// Base.OnAction
        /// </remarks>
        protected override void OnAction(string action)
        {
            // Base action handling always runs first, including for the actions handled below.
            base.OnAction(action);

            // Null when no row is current or it is not a RigaDocumentoBase; only CMImportaNote
            // uses it.
            RigaDocumentoBase riga = RigheDocumento.CurrentItem as RigaDocumentoBase;

            switch (action)
            {
                case "ImportatoreOrdiniDaCliente":

                    // Parameters ask the importer to copy from sales documents into this receipt's
                    // document type, with no destination property and subcontractor entry off.
                    Pellarex.Importatore.ImportatoreParamEntity param = new Pellarex.Importatore.ImportatoreParamEntity();
                    param.Source = Pellarex.Enum.TipologiaDocumento.DocumentoVendita;
                    param.Destination = Entity.TipoDocumento;
                    param.ProprietaDestinazione = String.Empty;
                    param.EntrataProdottiTerzista = false;

                    // Before the importer opens, the header causal is reset to the customer causal
                    // and reapplied with applicaDefault false.
                    Entity.CausaleMagazzino = Entity.Impostazioni.CodCausaleCliente;
                    ImpostaCausale(false);

                    // The receipt entity itself is passed to the modal together with the
                    // parameters.
                    ClientCommand.ShowModal("ImportatoreOrdiniDaCliente", null, Entity, param, false);

                    break;

                case "TrasformaScontrino":
                case "TrasformaScontrinoInDDT":

                    // Both conversions share one parameter entity; IsFattura, true only for
                    // TrasformaScontrino, tells them apart.
                    Pellarex.Vendite.TrasformaScontrinoParamEntity p = new Pellarex.Vendite.TrasformaScontrinoParamEntity();
                    p.IdDocumento = Entity.IdDocumento;
                    p.MagazzinoAggiornato = Entity.MagazzinoAggiornato;
                    p.IdAnagrafica = Entity.IdAnagrafica;
                    p.ValoreUnitarioIvato = Entity.ValoreUnitarioIvato;
                    p.IsFattura = action == "TrasformaScontrino" ? true : false;

                    // Opens the modal named after the action; its result has effect only when it
                    // carries info messages.
                    ResultEntity res = ClientCommand.ShowModal<ResultEntity>(action == "TrasformaScontrino" ? "TrasformaScontrino" : "TrasformaScontrinoInDDT", null, null, p, false);
                    if (res != null && res.MessageList.HasInfos)
                    {
                        // Only an invoice conversion that returned data marks the receipt as
                        // posted to accounting; a DDT conversion changes no flag here.
                        if (res.HasData && action == "TrasformaScontrino")
                            Entity.ContabilitaAggiornata = true;

                        ClientCommand.ShowUserMessage(new TextItem("Operazione Terminata"), res.MessageList);
                    }

                    break;

                case "StampaScontrino":

                    // Prints through a modal bound to the entity; the same info-message rule as
                    // the conversions applies.
                    ResultEntity f = ClientCommand.ShowModal<ResultEntity>(action, null, Entity, null, false);
                    if (f != null && f.MessageList.HasInfos)
                    {
                        // Returned data marks the receipt as printed, which then disables
                        // StampaScontrino in OnAllowAction.
                        if (f.HasData)
                            Entity.Stampato = true;

                        ClientCommand.ShowUserMessage(new TextItem("Operazione Terminata"), f.MessageList);
                    }

                    break;

                case "CMAttribuzioneMatricole":

                    // Opens the serial-number dialog and writes the chosen serials back into the
                    // movement details.
                    AttribuisciMatricole();

                    break;

                case "CMImportaNote":

                    // Notes attach to the selected row; with no row selected nothing happens.
                    if (riga != null)
                        ImportaNoteDaFile(riga.IdRiga);

                    break;
            }
        }

        /// <summary>
        /// Metodo chiamato dopo l'esecuzione di un'azione.
        /// </summary>
        /// <param name="action">E' la stringa che rappresenta l'azione da eseguire.</param>
        /// <remarks>
        /// I possibili valori di action sono:
        /// <list type="bullet">
        /// <item><description>"Insert" - Eseguito dal pulsante "Inserisci nuovo" nella barra di navigazione sotto la griglia.</description></item>
        /// <item><description>"Modify" - Eseguito dal pulsante "Modifica" nella barra di navigazione sotto la griglia.</description></item>
        /// <item><description>"RebuildRowId" - Eseguito dal pulsante "Ricalcola nr. righe" nel menu Strumenti.</description></item>
        /// </list>
        /// Base.OnAfterAction
        /// </remarks>
        protected override void OnAfterAction(string action)
        {
            // Insert, Duplicate and SelectTemplate record the workstation and refresh the return
            // fields without calling the base hook; every other action goes to the base.
            if (action == "Insert" || action == "Duplicate" || action == "SelectTemplate")
            {
                // Resolves the name LocalHost through System.Net.Dns and stores the resulting
                // HostName on the receipt.
                Entity.Workstation = System.Net.Dns.GetHostEntry("LocalHost").HostName;

                // The return fields follow the rows of the new or copied receipt.
                AbilitaReso();
            }
            else
                base.OnAfterAction(action);
        }

        /// <summary>
        /// Metodo chiamato prima dell'esecuzione di un'azione, per un ulteriore controllo che ne autorizza o meno l'esecuzione.
        /// </summary>
        /// <param name="action">E' la stringa che rappresenta l'azione da eseguire.</param>
        /// <remarks>
        /// I possibili valori di action sono:
        /// <list type="bullet">
        /// <item><description>"Insert" - Eseguito dal pulsante "Inserisci nuovo" nella barra di navigazione sotto la griglia.</description></item>
        /// <item><description>"Modify" - Eseguito dal pulsante "Modifica" nella barra di navigazione sotto la griglia.</description></item>
        /// <item><description>"RebuildRowId" - Eseguito dal pulsante "Ricalcola nr. righe" nel menu Strumenti.</description></item>
        /// </list>
        /// Base.OnBeforeAction
        /// </remarks>
        protected override MessageList OnBeforeAction(string action)
        {
            // Returned empty unless the payment dialog on Save yields nothing.
            MessageList messageList = new MessageList();

            switch (action)
            {
                case "Save":

                    // The payment dialog is shown only when no row is a return; a receipt with any
                    // returned row saves without it.
                    if (Entity.RigheDocumento.Where(a => a.Reso).Count() == 0)
                    {
                        // A new dialog entity is fetched from the server and filled with both
                        // payment types and amounts, the amount due and its displayed form, the
                        // customer and the rounding setting.
                        ImpostaPagamentoScontrinoEntity i = mServerCommand.GetEntity<ImpostaPagamentoScontrinoEntity>("ImpostaPagamentoScontrino");
                        i.TipologiaPagamento = Entity.TipologiaPagamento;
                        i.TipologiaPagamento2 = Entity.TipologiaPagamento2;
                        i.ImportoPagamento = Entity.ImportoTipoPagamento;
                        i.ImportoPagamento2 = Entity.ImportoTipoPagamento2;
                        i.TotDaPagare = Entity.TotaleDaPagareVB;
                        i.TotDaPagareVisualizzato = Entity.TotaleDaPagareVisualizzatoVB;
                        i.IdAnagrafica = Entity.IdAnagrafica;
                        i.NonArrotondareImponibile = Entity.ParametriScontriniEDI.NonArrotondareImponibile;

                        // Opens the payment dialog with the prepared entity as its data.
                        ImpostaPagamentoScontrinoEntity result = ClientCommand.ShowModal<ImpostaPagamentoScontrinoEntity>("ImpostaPagamentoScontrino", i, null, null, false);

                        // A null result aborts the save with the message Salvataggio Annullato.
                        if (result != null)
                        {
                            // With NonArrotondareImponibile, accepting the displayed total
                            // unchanged stores the exact TotaleDaPagareVB: if 9.996 is due and
                            // 10.00 is displayed, entering 10.00 stores 9.996. Any other amount is
                            // kept as entered.
                            if (Entity.ParametriScontriniEDI.NonArrotondareImponibile)
                            {
                                if (result.ImportoPagamento == result.TotDaPagareVisualizzato)
                                    Entity.ImportoTipoPagamento = Entity.TotaleDaPagareVB;
                                else
                                    Entity.ImportoTipoPagamento = result.ImportoPagamento;
                            }
                            else
                                Entity.ImportoTipoPagamento = result.ImportoPagamento;

                            // The second payment amount is stored from the dialog without
                            // adjustment.
                            Entity.ImportoTipoPagamento2 = result.ImportoPagamento2;

                            // SegueFattura comes from the dialog and later decides whether
                            // TrasformaScontrino is allowed.
                            Entity.SegueFattura = result.SegueFattura;
                        }
                        else
                            return new MessageList() { new MessageItem("Salvataggio Annullato", -1) };
                    }
                    break;
                // Modify has no extra check and returns the empty list, the same as any unlisted
                // action.
                case "Modify":

                    return messageList;
            }

            return messageList;
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            // Base change handling runs before the receipt-specific reactions.
            base.OnDataChanged(e);

            switch (e.Property)
            {
                case "IdAnagrafica":

                    // A non-zero customer becomes a Cliente counterpart; only when the server
                    // finds it valid and CheckControparte accepts it are its data copied and the
                    // causal and deposit switched to the customer defaults.
                    if (Entity.IdAnagrafica != 0)
                    {
                        Entity.TipologiaControparte = TipoAnagraficaOperativa.Cliente;

                        ControparteMagazzinoResult res = AlbeTorCommon.GetControparteMagazzinoResult(mServerCommand.AlbeTor, Entity.TipologiaControparte, Entity.IdAnagrafica);

                        if (res.IsValid)
                        {
                            if (CheckControparte(e, res))
                            {
                                Entity.SetControparte(res, true);

                                Entity.CausaleMagazzino = Entity.Impostazioni.CodCausaleCliente;
                                ImpostaCausale(false);

                                // A non-blank cash-register DepositoCliente takes precedence over
                                // CodDepositoCliente; the plain deposit below follows the same
                                // precedence.
                                if (Entity.Impostazioni.Cassa != null && !string.IsNullOrWhiteSpace(Entity.Impostazioni.Cassa.DepositoCliente))
                                    Entity.Deposito = Entity.Impostazioni.Cassa.DepositoCliente;
                                else
                                    Entity.Deposito = Entity.Impostazioni.CodDepositoCliente;
                            }
                        }
                    }
                    else
                    {
                        // Clearing the customer (id 0) restores the default causal and deposit and
                        // makes the company the counterpart.
                        Entity.CausaleMagazzino = Entity.Impostazioni.CodCausale;
                        ImpostaCausale(false);

                        if (Entity.Impostazioni.Cassa != null && !string.IsNullOrWhiteSpace(Entity.Impostazioni.Cassa.Deposito))
                            Entity.Deposito = Entity.Impostazioni.Cassa.Deposito;
                        else
                            Entity.Deposito = Entity.Impostazioni.CodDeposito;

                        Entity.TipologiaControparte = TipoAnagraficaOperativa.Azienda;
                    }

                    break;

                case "CausaleMagazzino":

                    // A non-blank causal is applied with its defaults (applicaDefault true); a
                    // blank one clears the deposit.
                    if (!string.IsNullOrWhiteSpace(Entity.CausaleMagazzino))
                        ImpostaCausale(true);
                    else
                    {
                        Entity.Deposito = String.Empty;
                    }

                    break;

                case "AbbuonoVB":

                    // Amount and percentage discounts exclude each other: a non-zero AbbuonoVB
                    // zeroes PercentualeAbbuono, so setting an amount of 5 clears the percentage.
                    // Totals are recomputed either way.
                    if (Entity.AbbuonoVB != 0)
                        Entity.PercentualeAbbuono = 0;

                    Entity.CalcolaTotali();

                    break;

                case "PercentualeAbbuono":

                    // A percentage of 0 also clears the amount; a non-zero percentage leaves the
                    // amount as it is.
                    if (Entity.PercentualeAbbuono == 0)
                        Entity.AbbuonoVB = 0;

                    Entity.CalcolaTotali();

                    break;

                case "ContanteVersatoVB":

                    // Cash paid feeds the document totals, so they are recomputed.
                    Entity.CalcolaTotali();

                    break;

                case "TipologiaPagamento":

                    // Each payment type updates its own payment condition; the POS bank and
                    // lottery fields are then re-evaluated from both types.
                    Entity.ImpostaCondizionePagamento();

                    AbilitaBancaPOS();

                    AbilitaLotteriaScontrini();

                    break;
                
                case "TipologiaPagamento2":

                    Entity.ImpostaCondizionePagamento2();

                    AbilitaBancaPOS();

                    AbilitaLotteriaScontrini();

                    break;
            }
        }

        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            // Base row handling runs before the receipt-specific reactions.
            base.OnDataSlaveChanged(e);

            // The current item is cast to RigaDocumentoScontrino before the grid name is checked.
            RigaDocumentoScontrino riga = (RigaDocumentoScontrino)e.CurrentItem;
            MessageList messageList = new MessageList();

            if (e.DataSlave == "RigheDocumento")
            {
                switch (e.Property)
                {
                    case "TipoRiga":

                        // Row type chooses between the articles, services or combined lookup
                        // views.
                        ImpostaViewNameProdotto(riga);

                        break;

                    case "UnitaMisura":

                        // A unit change discards the row's movement details; the user is warned
                        // only when the row tracks details, locations or variants.
                        Entity.CancellaDettagliMovimentazione(riga);

                        if (riga.GestitoDettagliOrUbicazioni || riga.GestitoVarianti)
                        {
                            messageList.Add(new MessageItem("I precedenti dettagli di movimentazione e gli eventuali collegamenti con i documenti di origine sono stati eliminati", -1, MessageType.Info));
                            ClientCommand.ShowUserMessage(new TextItem("Attenzione:"), messageList);
                        }


                        // Fetches the factor for the new unit and recomputes QuantitaBase as
                        // Quantita times factor, rounded; 3 boxes with factor 12 give 36.
                        FattoreConversioneResult res = Common.AlbeTorCommon.GetFattoreConversioneResult(mServerCommand.AlbeTor, riga.Articolo, riga.UnitaMisura);
                        bool modified = riga.FattoreConversione != res.FattoreConversione;
                        riga.FattoreConversione = res.FattoreConversione;
                        riga.QuantitaBase = ProdottiBase.ArrotondaQuantita(riga.Quantita * res.FattoreConversione);

                        // Prices are refetched only when the factor changed or a price list is
                        // set; otherwise existing prices and totals stay.
                        if (modified || riga.IdListino != 0)
                        {
                            PrezziScontiProdottoRigaDocumento p = AlbeTorCommon.GetPrezziScontiProdottoRigaDocumentoScontrino(mServerCommand.AlbeTor, Entity, riga);
                            Entity.SetPrezziArticolo(riga, p);

                            CalcolaTotali(riga);
                        }
                        break;

                    case "QuantitaBase":

                        // A base-quantity edit reprices only when Quantita is non-zero, through
                        // the same handler as a factor change.
                        if (riga.Quantita != 0)
                            OnDataSlaveChanged_RigheDocumento_FattoreConversione(riga);

                        break;
                    case "FattoreConversione":

                        // A factor edit recomputes the base quantity first, then reprices rows
                        // bound to a price list.
                        riga.QuantitaBase = ProdottiBase.ArrotondaQuantita(riga.Quantita * riga.FattoreConversione);

                        OnDataSlaveChanged_RigheDocumento_FattoreConversione(riga);

                        break;
                    // Discounts and unit price feed row and document totals; the price-list view
                    // is refreshed afterwards.
                    case "Sconto1":
                    case "Sconto2":
                    case "Sconto3":
                    case "Sconto4":
                    case "ScontoAValore":
                    case "ValoreUnitario":

                        CalcolaTotali(riga);

                        ImpostaViewNameListini(riga);
                        
                        break;

                    case "IdListino":

                        // A valid list sets the row's list type, refetches its prices,
                        // recalculates totals and switches the list view; an invalid id leaves the
                        // row unchanged.
                        Listini.Listino listino = Listini.AlbeTorListini.GetListino(mServerCommand.AlbeTor, riga.IdListino);

                        if (listino.IsValid)
                        {
                            riga.TipoListino = listino.TipoListino;

                            PrezziScontiProdottoRigaDocumento p = AlbeTorCommon.GetPrezziScontiProdottoRigaDocumentoScontrino(mServerCommand.AlbeTor, Entity, riga);
                            Entity.SetPrezziArticolo(riga, p);

                            CalcolaTotali(riga);

                            ImpostaViewNameListini(riga);
                        }

                        break;

                    case "IdListinoAcquisto":
                        // A purchase list only sets its type and lookup view; prices and totals
                        // are untouched.
                        Listini.Listino listinoAcquisto = Listini.AlbeTorListini.GetListino(mServerCommand.AlbeTor, riga.IdListinoAcquisto);

                        if (listinoAcquisto.IsValid)
                        {
                            riga.TipoListinoAcquisto = listinoAcquisto.TipoListino;

                            ImpostaViewNameListinoAcquisto(riga);
                        }

                        break;

                    case "Iva":

                        OnDataSlaveChanged_Iva(riga);

                        break;

                    case "Reparto":
                        
                        // A department with its own VAT code overrides the row VAT and runs the
                        // same recalculation as a direct VAT edit; a blank department, an invalid
                        // one or one without VAT changes nothing.
                        if (!String.IsNullOrWhiteSpace(riga.Reparto))
                        {
                            RepartoArticolo re = AlbeTorCommon.GetRepartoArticolo(mServerCommand.AlbeTor, riga.Reparto);

                            if (re.IsValid && !string.IsNullOrWhiteSpace(re.Iva))
                            {
                                riga.Iva = re.Iva;
                                OnDataSlaveChanged_Iva(riga);
                            }
                        }

                        break;

                    case "Reso":
                    
                        // Marking a return switches the row to the CodCausaleReso causal and the
                        // return deposit, with the cash-register CodDepositoReso preferred over
                        // the general one, and clears its discounts.
                        if (riga.Reso)
                        {
                            CausaliMagazzino c = Common.AlbeTorCommon.GetCausaliMagazzino(mServerCommand.AlbeTor, Entity.Impostazioni.CodCausaleReso);
                            if (c.IsValid)
                                Entity.SetCausale1Magazzino(riga, c);

                            string codDeposito = String.Empty;
                            if (Entity.Impostazioni.Cassa != null && !string.IsNullOrWhiteSpace(Entity.Impostazioni.Cassa.CodDepositoReso))
                            {
                                codDeposito = Entity.Impostazioni.Cassa.CodDepositoReso;
                            }
                            else
                                codDeposito = Entity.Impostazioni.CodDepositoReso;

                            // The deposit is applied only when the code is non-blank and resolves
                            // to a valid deposit; otherwise the row keeps its previous one.
                            if (!string.IsNullOrWhiteSpace(codDeposito))
                            {
                                Deposito d = Common.AlbeTorCommon.GetDeposito(mServerCommand.AlbeTor, codDeposito);
                                if (d.IsValid)
                                {
                                    riga.Deposito1 = d.CodiceDeposito;
                                    Entity.SetDeposito1(riga, d);
                                }
                            }
                            // Discounts are cleared on every row marked as a return, after the
                            // causal and deposit are set.
                            Entity.AzzeraSconti(riga);
                        }
                        else
                        {
                            // Unmarking restores the header causal and picks the deposit by
                            // counterpart: company deposit with no customer, customer deposit
                            // otherwise, each preferring the cash-register value.
                            Entity.SetCausale1Magazzino(riga, Entity.CausaleMagazzinoEDI);

                            string codDeposito = String.Empty;

                            if (Entity.IdAnagrafica == 0)
                            {
                                if (Entity.Impostazioni.Cassa != null && !string.IsNullOrWhiteSpace(Entity.Impostazioni.Cassa.Deposito))
                                {
                                    codDeposito = Entity.Impostazioni.Cassa.Deposito;
                                }
                                else
                                    codDeposito = Entity.Impostazioni.CodDeposito;
                            }
                            else
                            {
                                if (Entity.Impostazioni.Cassa != null && !string.IsNullOrWhiteSpace(Entity.Impostazioni.Cassa.DepositoCliente))
                                {
                                    codDeposito = Entity.Impostazioni.Cassa.DepositoCliente;
                                }
                                else
                                    codDeposito = Entity.Impostazioni.CodDepositoCliente;
                            }

                            // When both configured deposits are blank, the header causal's own
                            // Deposito1 is used.
                            if (string.IsNullOrWhiteSpace(codDeposito))
                                codDeposito = Entity.CausaleMagazzinoEDI.Deposito1;

                            if (!string.IsNullOrWhiteSpace(codDeposito))
                            {
                                Deposito d = Common.AlbeTorCommon.GetDeposito(mServerCommand.AlbeTor, codDeposito);
                                if (d.IsValid)
                                {
                                    riga.Deposito1 = d.CodiceDeposito;
                                    Entity.SetDeposito1(riga, d);
                                }
                            }

                        }

                        // Return and lottery fields depend on whether any row is a return, so they
                        // are refreshed before totals.
                        AbilitaReso();
                    
                        CalcolaTotali(riga);
                        break;

                    case "Storno":

                        // A reversal row takes the CodCausaleStorno causal and keeps its deposit;
                        // unmarking restores the header causal and picks the deposit from the
                        // general settings only, falling back to the causal's Deposito1.
                        if (riga.Storno)
                        {
                            CausaliMagazzino c = Common.AlbeTorCommon.GetCausaliMagazzino(mServerCommand.AlbeTor, Entity.Impostazioni.CodCausaleStorno);
                            if (c.IsValid)
                                Entity.SetCausale1Magazzino(riga, c);
                        }
                        else
                        {
                            Entity.SetCausale1Magazzino(riga, Entity.CausaleMagazzinoEDI);

                            string codDeposito = Entity.IdAnagrafica == 0 ? Entity.Impostazioni.CodDeposito : Entity.Impostazioni.CodDepositoCliente;

                            if (string.IsNullOrWhiteSpace(codDeposito))
                                codDeposito = Entity.CausaleMagazzinoEDI.Deposito1;

                            if (!string.IsNullOrWhiteSpace(codDeposito))
                            {
                                Deposito d = Common.AlbeTorCommon.GetDeposito(mServerCommand.AlbeTor, codDeposito);
                                if (d.IsValid)
                                {
                                    riga.Deposito1 = d.CodiceDeposito;
                                    Entity.SetDeposito1(riga, d);
                                }
                            }
                        }

                        // Row totals and any linked gift row are recomputed, then the document
                        // totals.
                        OnDataSlaveChanged_PrezziSconti(riga);
                    
                        CalcolaTotali(riga);
                        break;
                }
            }
        }

        /// <summary>
        /// Rows without a price list (IdListino 0) keep their current price; bound rows refetch
        /// prices and recalculate totals.
        /// </summary>
        protected virtual void OnDataSlaveChanged_RigheDocumento_FattoreConversione(RigaDocumentoScontrino riga)
        {
            if (riga.IdListino != 0)
            {
                PrezziScontiProdottoRigaDocumento p = AlbeTorCommon.GetPrezziScontiProdottoRigaDocumentoScontrino(mServerCommand.AlbeTor, Entity, riga);
                Entity.SetPrezziArticolo(riga, p);
                CalcolaTotali(riga);
            }
        }

        protected virtual void OnDataSlaveChanged_Iva(RigaDocumentoScontrino riga)
        {
            // If the row's VAT code is missing from the cached rate table, the whole rate list is
            // reloaded from the server before it is read.
            if (Entity.CastellettoIvaEDI.GetAliquoteIva.FirstOrDefault(a => a.Iva == riga.Iva) == null)
            {
                Entity.CastellettoIvaEDI.SetAliquoteIva(Common.AlbeTorCommon.GetAliquotaIvaArray(mServerCommand.AlbeTor));
            }

            OnDataSlaveChanged_PrezziSconti(riga);

            CalcolaTotali(riga);
        }

        protected virtual void OnDataSlaveChanged_PrezziSconti(RigaDocumentoScontrino riga)
        {
            // Recomputes the row from its VAT rate, then mirrors key values onto its gift child.
            AliquotaIva aliqIva = Entity.CastellettoIvaEDI.LeggiAliquotaIva(riga.Iva);

            Entity.CalcolaTotaliRiga(riga, aliqIva, Entity.ValoreUnitarioIvato);

            // A gift child is the first Articolo row linked through RigaCollegata with Sconto1
            // equal to 100, matched only when the PromozioniScontoMerce setting is on.
            RigaDocumentoScontrino rigaOmaggioFiglia = Entity.GetRigheDocumento<RigaDocumentoScontrino>().FirstOrDefault(a => a.RigaCollegata == riga.IdRiga && a.TipoRiga == TipoRigaDocumento.Articolo && a.Sconto1 == 100 && Entity.Impostazioni.PromozioniScontoMerce);
            if (rigaOmaggioFiglia != null)
            {
                // Copies unit price, VAT, return and reversal flags to the child inside
                // RunWithoutNotification, then recomputes the child's totals with its own VAT
                // rate.
                RunWithoutNotification(() =>
                        {
                            rigaOmaggioFiglia.ValoreUnitario = riga.ValoreUnitario;
                            rigaOmaggioFiglia.Iva = riga.Iva;
                            rigaOmaggioFiglia.Reso = riga.Reso;
                            rigaOmaggioFiglia.Storno = riga.Storno;

                            Entity.CalcolaTotaliRiga(rigaOmaggioFiglia, Entity.CastellettoIvaEDI.LeggiAliquotaIva(rigaOmaggioFiglia.Iva),
                                                     Entity.ValoreUnitarioIvato);
                        });
            }
        }

        private void RigheDocumento_Iva_BrowserFilter(BrowserFilterArg arg)
        {
            // With validity dates enabled, VAT codes must end on or after the registration date or
            // have no end date; ForceWherePattern ORs the two named parameters.
            if (Entity.AbilitaGestioneDateValidita)
            {
                arg.Filters.ForceWherePattern = "(DataFineValidita OR FineValiditaNulla)";

                arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", "STDIva", DataType.Date, Operator.GreatEqual, Entity.DataRegistrazione));
                arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "STDIva", DataType.Date, Operator.Equal, null));
            }
        }

        private void CodCausale_BrowserFilter(BrowserFilterArg arg)
        {
            // Without a customer only company causals are offered; with one, customer causals with
            // a non-empty CodBollettario. In both cases FlagQtaDisponibile must equal
            // Segno.Negativo.
            if (Entity.IdAnagrafica == 0)
                arg.Filters.Add(new DataParameter("TipoControparte", "TipoControparte", null, DataType.Int, Operator.Equal, TipoControparte.Azienda));
            else
            {
                arg.Filters.Add(new DataParameter("TipoControparte", "TipoControparte", null, DataType.Int, Operator.Equal, TipoControparte.Cliente));
                arg.Filters.Add(new DataParameter("CodBollettario", "CodBollettario", null, DataType.String, Operator.NotEqual, string.Empty));
            }

            arg.Filters.Add(new DataParameter("FlagQtaDisponibile", "FlagQtaDisponibile", null, DataType.Int, Operator.Equal, Segno.Negativo));
        }

        private void Operatore_BrowserFilter(BrowserFilterArg arg)
        {
            // Lists only operators that are active and flagged for the point of sale.
            arg.Filters.Add(new DataParameter("NotDisattivo", "Disattivo", "PRDOperai", DataType.Boolean, Operator.Equal, false));
            arg.Filters.Add(new DataParameter("OperatorePuntoVendita", "OperatorePuntoVendita", "PRDOperai", DataType.Boolean, Operator.Equal, true));
        }

        protected virtual void RigheDocumento_CurrentPositionChanged(CurrentPositionArg arg)
        {
            // The as cast yields null for other row types or no row; ImpostaViewNameProdotto then
            // falls back to the combined view.
            RigaDocumentoScontrino o = arg.CurrentItem as RigaDocumentoScontrino;

            ImpostaViewNameProdotto(o);

            ImpostaViewNameListini(o);
        }

        protected override void IdAnagrafica_BrowserFilter(BrowserFilterArg arg)
        {
            // Applies only to customer registries with validity dates: records ending on or after
            // the document date, or the registration date when the document date is the null-date
            // value, or with no end date.
            if (Entity.Impostazioni.AbilitaGestioneDateValidita && Entity.TipologiaAnagrafica == TipoAnagrafica.Cliente)
            {
                arg.Filters.ForceWherePattern = "(FineValidita OR FineValiditaNulla)";

                if (Entity.DataDocumento != DBHelper.NullDateValue)
                    arg.Filters.Add(new DataParameter("FineValidita", "FineValidita", "STDAnagraficaClienti", DataType.Date, Operator.GreatEqual, Entity.DataDocumento));
                else
                    arg.Filters.Add(new DataParameter("FineValidita", "FineValidita", "STDAnagraficaClienti", DataType.Date, Operator.GreatEqual, Entity.DataRegistrazione));

                arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "STDAnagraficaClienti", DataType.Date, Operator.Equal, null));
            }
        }

        protected override void RigheDocumento_BeforeDataEdit(BeforeDataEditArg arg)
        {
            base.RigheDocumento_BeforeDataEdit(arg);

            // Shared message for the fields locked further down.
            TextItem messaggio = new TextItem("Campo non editabile", -1);

            RigaDocumentoScontrino riga = arg.CurrentItem as RigaDocumentoScontrino;

            switch (arg.Property)
            {
                // A row can become a return only if it has a product and a non-zero quantity; a
                // reversal row can never be a return.
                case "Reso":
                    if (riga == null || riga.TipoRiga == TipoRigaDocumento.Nessuno || riga.Quantita == 0)
                        arg.CancelMessage = new TextItem("Campo non editabile: indicare prima un prodotto", -1);

                    if (riga.Storno)
                        arg.CancelMessage = new TextItem("Campo non editabile: la riga è di storno", -1);

                    break;

                // Mirror rule for reversal: needs a product and a non-zero quantity, and a
                // returned row cannot be a reversal.
                case "Storno":
                    if (riga == null || riga.TipoRiga == TipoRigaDocumento.Nessuno || riga.Quantita == 0)
                        arg.CancelMessage = new TextItem("Campo non editabile: indicare prima un prodotto", -1);

                    if (riga.Reso)
                        arg.CancelMessage = new TextItem("Campo non editabile: la riga è di reso", -1);

                    break;

                case "DescrizioneListinoAcquisto":
                    // The purchase price-list description is editable only on rows priced from a
                    // registry or generic list while the counterpart is a customer.
                    if ((riga.TipoPrezzoListino != TipoPrezzoListino.ListinoAnagrafico && riga.TipoPrezzoListino != TipoPrezzoListino.ListinoGenerico) || Entity.TipologiaControparte != TipoAnagraficaOperativa.Cliente)
                        arg.CancelMessage = messaggio;
                    break;
            }
            
            // Note rows accept only Descrizione, TipoRiga, NonStampa, RigaChiusa and any field
            // whose name starts with NCP.
            if (riga.TipoRiga == Pellarex.Enum.TipoRigaDocumento.Nota)
            {
                if (arg.Property != "Descrizione" && arg.Property != "TipoRiga" && arg.Property != "NonStampa" && arg.Property != "RigaChiusa" &&
                    !arg.Property.StartsWith("NCP"))
                    arg.CancelMessage = new TextItem("Campo non editabile perché la riga è una nota", -1);
            }
            else
            {
                // Gift child rows are locked except for the two delivery dates, since
                // OnDataSlaveChanged_PrezziSconti and GestisciRighePromozioni copy their values
                // from the parent.
                if (riga.Sconto1 == 100 && Entity.Impostazioni.PromozioniScontoMerce && riga.RigaCollegata != 0 && arg.Property != "DataPresConsegnaConfermata" && arg.Property != "DataPresConsegnaRichiesta")
                    arg.CancelMessage = messaggio;

                // Computed amounts, the registration date, the row number, the fulfilment
                // quantities and RigaChiusa are never editable on non-note rows.
                if (arg.Property == "Imponibile")
                    arg.CancelMessage = messaggio;

                if (arg.Property == "Imposta")
                    arg.CancelMessage = messaggio;

                if (arg.Property == "Totale")
                    arg.CancelMessage = messaggio;

                if (arg.Property == "ImponibileVB")
                    arg.CancelMessage = messaggio;

                if (arg.Property == "ImpostaVB")
                    arg.CancelMessage = messaggio;

                if (arg.Property == "TotaleNetto")
                    arg.CancelMessage = messaggio;

                if (arg.Property == "DataRegistrazione")
                    arg.CancelMessage = messaggio;

                if (arg.Property == "NumeroRiga")
                    arg.CancelMessage = messaggio;

                if (arg.Property == "QuantitaDaEvadere")
                    arg.CancelMessage = messaggio;

                if (arg.Property == "QuantitaEvasa")
                    arg.CancelMessage = messaggio;

                if (arg.Property == "RigaChiusa")
                    arg.CancelMessage = messaggio;
            }
        }

        protected override void RigheDocumento_AfterDelete(AfterDeleteArg arg)
        {
            base.RigheDocumento_AfterDelete(arg);

            // Totals are recomputed after a row is removed.
            Entity.CalcolaTotali();
        }

        protected virtual void RigheDocumento_Articolo_BrowserFilter(BrowserFilterArg arg)
        {
            // Variant base articles are always excluded.
            arg.Filters.Add(new DataParameter("BaseVariante", "BaseVariante", "MAGAnagraficaArticoli", DataType.Boolean, Operator.Equal, false));

            // For browser keys 3 and 4 the articles are restricted to the current counterpart, or
            // to TipoAnagrafica.Nessuno when there is none.
            if (arg.CurrentKey == 3 || arg.CurrentKey == 4)
            {
                // With no customer the filter compares IdAnagrafica with TipoAnagrafica.Nessuno.
                if (Entity.IdAnagrafica != 0)
                    arg.Filters.Add(new DataParameter("IdAnagrafica", "IdAnagrafica", "STDAnagrafiche", DataType.Int, Operator.Equal, Entity.IdAnagrafica));
                else
                    arg.Filters.Add(new DataParameter("IdAnagrafica", "IdAnagrafica", "STDAnagrafiche", DataType.Int, Operator.Equal, TipoAnagrafica.Nessuno));
            }
            else if (Entity.Impostazioni.AbilitaGestioneDateValidita)
            {
                // If a pattern already exists the validity clause is appended with AND; otherwise
                // the pattern begins from BaseVariante.
                if (!string.IsNullOrWhiteSpace(arg.Filters.ForceWherePattern))
                    arg.Filters.ForceWherePattern = arg.Filters.ForceWherePattern + "AND (DataFineValidita OR FineValiditaNulla) ";
                else
                    arg.Filters.ForceWherePattern = arg.Filters.ForceWherePattern + "BaseVariante AND (DataFineValidita OR FineValiditaNulla) ";

                // An article is valid if it ends on or after the registration date or has no end
                // date.
                arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", "MAGAnagraficaArticoli", DataType.Date, Operator.GreatEqual, Entity.DataRegistrazione));
                arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "MAGAnagraficaArticoli", DataType.Date, Operator.Equal, null));
            }

            // Any existing pattern is wrapped in parentheses and ANDed with the two service-type
            // conditions.
            if (!string.IsNullOrWhiteSpace(arg.Filters.ForceWherePattern))
                arg.Filters.ForceWherePattern = "(" + arg.Filters.ForceWherePattern + ") AND TipoServizioPrepagato AND TipoServizioDetratto ";

            // Both parameters test the TipoServizioPrepagato column, one against Nessuno and one
            // against Prepagato.
            arg.Filters.Add(new DataParameter("TipoServizioPrepagato", "TipoServizioPrepagato", "MAGAnagraficaArticoli", DataType.Int, Operator.NotEqual, TipoServizioPrepagato.Nessuno));
            arg.Filters.Add(new DataParameter("TipoServizioDetratto", "TipoServizioPrepagato", "MAGAnagraficaArticoli", DataType.Int, Operator.NotEqual, TipoServizioPrepagato.Prepagato));
        }

        protected override void RigheDocumento_DescrizioneListino_BrowserFilter(BrowserFilterArg arg)
        {
            // Offers company customer lists, or registry lists of this customer, that match the
            // receipt's VAT-inclusive flag and base currency.
            arg.Filters.ForceWherePattern = "(TipoListinoAziendale OR (TipoListinoAnagrafico AND IdAnagrafica )) AND Ivato ";
            arg.Filters.Add(new DataParameter("TipoListinoAnagrafico", "TipoListino", null, DataType.Int, Operator.Equal, TipoListino.AnagraficoCliente));
            arg.Filters.Add(new DataParameter("TipoListinoAziendale", "TipoListino", null, DataType.Int, Operator.Equal, TipoListino.AziendaleCliente));
            arg.Filters.Add(new DataParameter("IdAnagrafica", "IdAnagrafica", null, DataType.Int, Operator.Equal, Entity.IdAnagrafica));
            arg.Filters.Add(new DataParameter("Ivato", "Ivato", null, DataType.Boolean, Operator.Equal, Entity.ValoreUnitarioIvato));

            arg.Filters.ForceWherePattern = arg.Filters.ForceWherePattern + "AND CodDivisa";
            arg.Filters.Add(new DataParameter("CodDivisa", "CodDivisa", null, DataType.String, Operator.Equal, Entity.CambioDocumentoEDI.ValutaBase.Divisa));
        }
        
        protected override void RigheDocumento_DescrizioneListinoAcquisto_BrowserFilter(BrowserFilterArg arg)
        {
            // Purchase lists are limited to the receipt's VAT-inclusive flag and its base
            // currency.
            arg.Filters.ForceWherePattern = "Ivato ";

            arg.Filters.Add(new DataParameter("Ivato", "Ivato", null, DataType.Boolean, Operator.Equal, Entity.ValoreUnitarioIvato));

            arg.Filters.ForceWherePattern = arg.Filters.ForceWherePattern + "AND CodDivisa";
            arg.Filters.Add(new DataParameter("CodDivisa", "CodDivisa", null, DataType.String, Operator.Equal, Entity.CambioDocumentoEDI.ValutaBase.Divisa));
        }

        protected virtual void SezionaleIva_BrowserFilter(BrowserFilterArg arg)
        {
            // Only VAT sections of the registration year are listed.
            int anno = Entity.DataRegistrazione.Year;

            arg.Filters.Add(new DataParameter("Anno", "Anno", null, DataType.Int, Operator.Equal, anno));
        }

        protected virtual void ImportaNoteDaFile(int idRiga)
        {
            // The entity is fetched from the server, edited in the modal, and the returned text
            // inserted at the given row.
            mImportazioneNoteFileEntity = mServerCommand.GetEntity<ImportazioneNoteFileEntity>("ImportazioneNoteFile");
            mImportazioneNoteFileEntity = ClientCommand.ShowModal<ImportazioneNoteFileEntity>("ImportazioneNoteFile", mImportazioneNoteFileEntity, null, null, false);

            if (mImportazioneNoteFileEntity != null)
            {
                Entity.InserisciNotedaFile(mImportazioneNoteFileEntity.TestoFile, idRiga);
            }

        }

        protected override void ImpostaViewNameListinoAcquisto(RigaDocumentoBase riga)
        {
            // A null row selects the supplier grid view; otherwise the row's purchase list type
            // picks the company or registry view, and any other type the grid.
            if (riga == null)
                RigheDocumento_DescrizioneListinoAcquisto.ViewName = "ListinoGrigliaFornitore";
            else
            {
                RigaDocumentoScontrino r = riga as RigaDocumentoScontrino;
                
                switch (r.TipoListinoAcquisto)
                {
                    case TipoListino.AziendaleFornitore:
                        RigheDocumento_DescrizioneListinoAcquisto.ViewName = "ListinoAziendaleFornitore";
                        break;

                    case TipoListino.AnagraficoFornitore:
                        RigheDocumento_DescrizioneListinoAcquisto.ViewName = "ListinoAnagraficoFornitore";
                        break;
                    default:
                        RigheDocumento_DescrizioneListinoAcquisto.ViewName = "ListinoGrigliaFornitore";
                        break;
                }
            }
        }
        
        protected override Common.PrezziScontiProdottoRigaDocumento LeggiPrezziScontiProdotto(RigaDocumentoBase riga)
        {
            // Receipt-specific price lookup; the row must be a RigaDocumentoScontrino.
            return AlbeTorCommon.GetPrezziScontiProdottoRigaDocumentoScontrino(mServerCommand.AlbeTor, Entity, (RigaDocumentoScontrino)riga);
        }

        protected override void CalcolaTotali(RigaDocumentoBase riga)
        {
            // After the base row handling, the row is recomputed with its VAT rate and then the
            // document totals, so the grand total includes the row.
            base.CalcolaTotali(riga);

            Entity.CalcolaTotaliRiga((RigaDocumentoScontrino)riga, Entity.CastellettoIvaEDI.LeggiAliquotaIva(((RigaDocumentoScontrino)riga).Iva), Entity.ValoreUnitarioIvato);

            Entity.CalcolaTotali();

            // When the document exceeds the maximum number of VAT rates, the warning appears at
            // each row recalculation while the row is kept.
            if (Entity.AliquoteSuperate)
            {
                MessageList messageList = new MessageList();
                messageList.Add(new MessageItem("Attenzione! E' stato superato il numero massimo di aliquote iva.", -1));
                ClientCommand.ShowUserMessage(new TextItem("Attenzione", 1), messageList);
            }
        }

        protected override PrezziScontiArticoloParamEntity AssegnaModalePrezziScontiArticolo(RigaDocumentoBase riga, string itemName)
        {
            // Starts from the base parameters and adds the registry type, document type, exchange,
            // VAT-inclusive flag and the row's VAT rate.
            PrezziScontiArticoloParamEntity pPrezziSconti = base.AssegnaModalePrezziScontiArticolo(riga, itemName);
            pPrezziSconti.TipoAnagrafica = Entity.TipologiaAnagrafica;
            pPrezziSconti.TipoDocumento = Entity.TipoDocumento;
            pPrezziSconti.CambioDocumento = Entity.CambioDocumentoEDI;
            pPrezziSconti.ValoreUnitarioIvato = Entity.ValoreUnitarioIvato;
            pPrezziSconti.Aliquota = Entity.CastellettoIvaEDI.LeggiAliquota(((RigaDocumentoScontrino)riga).Iva);

            return pPrezziSconti;
        }

        protected override void GestisciRighePromozioni(RigaDocumentoBase riga)
        {
            // Only non-kit Articolo rows in a promotion with non-zero total and paid quantities
            // are handled.
            if (!Entity.IsRigaCollegataDistintaBase(riga))
                if (riga.TipoRiga == TipoRigaDocumento.Articolo)
                    if (riga.IdPromozione != 0)
                        if (((RigaDocumentoScontrino)riga).QuantitaTotale != 0 && ((RigaDocumentoScontrino)riga).QuantitaPagata != 0)
                        {
                            // Looks for an existing gift child: an Articolo row linked to this one
                            // with Sconto1 equal to 100.
                            RigaDocumentoScontrino rigaOmaggioFiglia = Entity.GetRigheDocumento<RigaDocumentoScontrino>().FirstOrDefault(a => a.RigaCollegata == riga.IdRiga && a.TipoRiga == TipoRigaDocumento.Articolo && a.Sconto1 == 100);

                            if (rigaOmaggioFiglia != null)
                            {
                                RunWithoutNotification(() =>
                                            {
                                                // With an existing child its values are re-derived
                                                // from the parent, and unless that marked it
                                                // Deleted, its totals are recalculated.
                                                Entity.ImpostaValoriRighePromozione((RigaDocumentoScontrino)riga, rigaOmaggioFiglia);

                                                if (rigaOmaggioFiglia.State != EntityState.Deleted)
                                                {
                                                    Entity.CalcolaTotaliRiga(rigaOmaggioFiglia, Entity.CastellettoIvaEDI.LeggiAliquotaIva(rigaOmaggioFiglia.Iva),
                                                    Entity.ValoreUnitarioIvato);
                                                }
                                            });
                            }
                            else
                            {
                                // With no child yet, one is added right after the parent
                                // (NumeroRiga + 1) once the quantity reaches QuantitaTotale; with
                                // QuantitaTotale 3, quantity 2 adds nothing and 3 adds a gift row.
                                if (riga.Quantita >= ((RigaDocumentoScontrino)riga).QuantitaTotale)
                                {
                                    rigaOmaggioFiglia = (RigaDocumentoScontrino)Entity.GetRigheDocumento<RigaDocumentoScontrino>().CreateRow();
                                    Entity.GetRigheDocumento<RigaDocumentoScontrino>().Add(rigaOmaggioFiglia, riga.NumeroRiga + 1);
                                    RunWithoutNotification(() =>
                                            {
                                                Entity.InserisciRigaOmaggio((RigaDocumentoScontrino)riga, rigaOmaggioFiglia);
                                                Entity.CalcolaTotaliRiga(rigaOmaggioFiglia, Entity.CastellettoIvaEDI.LeggiAliquotaIva(rigaOmaggioFiglia.Iva),
                                                    Entity.ValoreUnitarioIvato);
                                            });
                                }
                            }

                            // The parent row's totals are recomputed in every handled case, after
                            // any child update.
                            Entity.CalcolaTotaliRiga((RigaDocumentoScontrino)riga, Entity.CastellettoIvaEDI.LeggiAliquotaIva(((RigaDocumentoScontrino)riga).Iva),
                                                     Entity.ValoreUnitarioIvato);
                        }
        }

        protected override void OnDataSlaveChanged_Articolo(RigaDocumentoBase riga)
        {
            // A new article resets unit price, quantity and VAT before the article's data are
            // fetched and applied.
            riga.ValoreUnitario = 0;
            riga.Quantita = 0;
            ((RigaDocumentoScontrino)riga).Iva = String.Empty;

            RigaScontrinoResult rigaDocumento = AlbeTorCommon.GetRigaScontrinoResult(mServerCommand.AlbeTor, riga, Entity, false);

            // Movement details of the previous article are discarded before the new data are set.
            Entity.CancellaDettagliMovimentazione(riga);

            // SetRigaDocumento takes the row number by ref, so a local copy is passed.
            int nrRiga = riga.NumeroRiga;
            RunWithoutNotification(() =>
            {
                Entity.SetRigaDocumento(riga, rigaDocumento, ref nrRiga);
            });

            ImpostaViewNameProdotto((RigaDocumentoScontrino)riga);

            Entity.CalcolaTotali();
        }

        protected override void ImportaRigheDaFileAsync(List<RigaMovimentoResult> righeResult, TipoImportazione tipoImportazione)
        {
            // Totals are recomputed after the base import adds rows.
            base.ImportaRigheDaFileAsync(righeResult, tipoImportazione);

            Entity.CalcolaTotali();
        }

        protected override void RicalcolaRigheDopoModificaDettagli(RigaDocumentoBase riga, decimal quantita)
        {
            base.RicalcolaRigheDopoModificaDettagli(riga, quantita);

            // After the base recalculation the row is re-processed for the new quantity.
            OnDataSlaveChanged_Qta((RigaDocumentoScontrino)riga, quantita);
        }

        protected override void ImpostaVisibilitaColonne()
        {
            base.ImpostaVisibilitaColonne();

            // The four causal and deposit columns are made visible and then hidden again by the
            // rules below, so repeated calls start from the same state.
            this.RigheDocumento.HiddenColumns.Remove("Causale1");
            this.RigheDocumento.HiddenColumns.Remove("Deposito1");
            this.RigheDocumento.HiddenColumns.Remove("Causale2");
            this.RigheDocumento.HiddenColumns.Remove("Deposito2");

            // The second causal and deposit columns appear only for a deposit-to-deposit causal.
            if (string.IsNullOrWhiteSpace(Entity.CausaleMagazzino) || Entity.CausaleMagazzinoEDI == null || !Entity.CausaleMagazzinoEDI.MovimentoDaDepositoADeposito)
            {
                this.RigheDocumento.HiddenColumns.Add("Causale2");
                this.RigheDocumento.HiddenColumns.Add("Deposito2");
            }

            // Causal columns are hidden unless the header causal has MostraCausale.
            if (string.IsNullOrWhiteSpace(Entity.CausaleMagazzino) || Entity.CausaleMagazzinoEDI == null || !Entity.CausaleMagazzinoEDI.MostraCausale)
            {
                this.RigheDocumento.HiddenColumns.Add("Causale1");
                this.RigheDocumento.HiddenColumns.Add("Causale2");
            }
        }

        protected virtual void ImpostaViewNameProdotto(RigaDocumentoScontrino riga)
        {
            // A null row selects the combined view; Articolo and Servizio rows get their own views
            // and every other type the combined one.
            if (riga == null)
                RigheDocumento_Articolo.ViewName = "AnagraficaArticoliServizi";
            else
            {
                switch (riga.TipoRiga)
                {
                    case TipoRigaDocumento.Articolo:
                        RigheDocumento_Articolo.ViewName = "AnagraficaArticoli";
                        break;

                    case TipoRigaDocumento.Servizio:
                        RigheDocumento_Articolo.ViewName = "AnagraficaServizi";
                        break;

                    default:
                        RigheDocumento_Articolo.ViewName = "AnagraficaArticoliServizi";
                        break;
                }
            }
        }

        protected override void ImportaRigheDaFile(int idRiga, bool daXLS)
        {
            // Rows are built on the server from the selected schema and file text and imported
            // only when both are non-blank; otherwise mImportaArticoli is set to false.
            base.ImportaRigheDaFile(idRiga, daXLS);

            if (mSelezioneSchemaImportazioneFileEntity != null)
            {
                if (!string.IsNullOrWhiteSpace(mSelezioneSchemaImportazioneFileEntity.SchemaImportazione) &&
                    !string.IsNullOrWhiteSpace(mSelezioneSchemaImportazioneFileEntity.TestoFile))
                {
                    List<Pellarex.Common.RigaMovimentoResult> righeResultList = AlbeTorCommon.GetRigaScontrinoResultArray(mServerCommand.AlbeTor, Entity, idRiga, mSelezioneSchemaImportazioneFileEntity.SchemaImportazione, mSelezioneSchemaImportazioneFileEntity.TestoFile);

                    ImportaRigheDaFileAsync(righeResultList, TipoImportazione.ImportazioneDaFile);
                }
                else
                    mImportaArticoli = false;
            }
            else
                mImportaArticoli = false;
        }

        protected virtual void AttribuisciMatricole()
        {
            AttribuzioneMatricoleParamEntity pm = new AttribuzioneMatricoleParamEntity();

            // For each serial-tracked row whose first detail is a placeholder
            // (IsDettaglioFittizio), details and evasion entries numbered above QuantitaBase are
            // dropped; QuantitaBase 2 keeps 1 and 2.
            List<RigaDocumentoScontrino> righeGestiteMatricole = Entity.GetRigheDocumento<RigaDocumentoScontrino>().Where(a => a.GestitoMatricole).ToList();

            foreach (RigaDocumentoScontrino rigaDocumentoGestiteMatricole in righeGestiteMatricole)
            {
                RigaDettaglioMovimentazioneBase rigaDettaglioMovimentazione = Entity.DettagliMovimentazione.Where(a => a.IdRiga == rigaDocumentoGestiteMatricole.IdRiga && a.NrDettaglio == 1 && a.NrDettaglioMovimentazione == 1).FirstOrDefault();
                if (rigaDettaglioMovimentazione != null)
                {
                    if (rigaDettaglioMovimentazione.IsDettaglioFittizio)
                    {
                        Entity.DettagliMovimentazione.RemoveAll(a => a.IdRiga == rigaDocumentoGestiteMatricole.IdRiga && a.NrDettaglioMovimentazione > rigaDocumentoGestiteMatricole.QuantitaBase);
                        Entity.DettaglioEvasione.RemoveAll(a => a.IdRiga == rigaDocumentoGestiteMatricole.IdRiga && a.NrDettaglioMovimentazione > rigaDocumentoGestiteMatricole.QuantitaBase);
                    }
                }
            }

            // Candidates are first-level details (NrDettaglio 1) whose serial is blank or the text
            // <Da Assegnare>.
            List<RigaDettaglioMovimentazioneBase> righeDettagliSenzaMatricoleAssegnate = Entity.DettagliMovimentazione.Where(a =>
                ( (String.IsNullOrWhiteSpace(a.Matricola) || a.Matricola == "<Da Assegnare>") && (a.NrDettaglio == 1) )).ToList();

            // Only evasion entries linked to another document (IdDocumentoCollegato non-zero) are
            // kept.
            List<RigaDettaglioEvasioneCommon> righeDettagliEvasioneConDocumento = Entity.DettaglioEvasione.Where(a => a.IdDocumentoCollegato != 0).ToList();

            // Joins serial-tracked rows to unassigned details by document and row, then keeps only
            // those with a matching linked evasion entry; keys are joined with a NUL separator, so
            // ids 1 and 23 never equal 12 and 3.
            List<RigaAttribuzioneMatricole> righeDocumento = righeGestiteMatricole.Join(righeDettagliSenzaMatricoleAssegnate, n => n.IdDocumento + "\0" + n.IdRiga, d => d.IdDocumento + "\0" + d.IdRiga,
                (c, d) => new RigaAttribuzioneMatricole()
                {
                    TipoDocumento = d.TipoDocumento,
                    IdDocumento = d.IdDocumento,
                    IdRiga = d.IdRiga,
                    NrDettaglio = d.NrDettaglio,
                    NrDettaglioMovimentazione = d.NrDettaglioMovimentazione,
                    NrRiga = c.NumeroRiga,
                    NrDettaglioMovimentazioneInScaricoAVideo = (d.NrDettaglioMovimentazioneInScaricoAVideo != 0) ? d.NrDettaglioMovimentazioneInScaricoAVideo : d.NrDettaglioMovimentazione, 
                    Articolo = c.Articolo,
                    Descrizione = c.Descrizione,
                    IdMatricola = d.IdMatricola,
                    Matricola = d.Matricola
                }).Join(righeDettagliEvasioneConDocumento, (r) => r.IdDocumento + "\0" + r.IdRiga + "\0" + r.NrDettaglio + "\0" + r.NrDettaglioMovimentazione,
                    d => d.IdDocumento + "\0" + d.IdRiga + "\0" + d.NrDettaglio + "\0" + d.NrDettaglioMovimentazione,
                    (r, d) => new RigaAttribuzioneMatricole()
                    {
                        TipoDocumento = r.TipoDocumento,
                        IdDocumento = r.IdDocumento,
                        IdRiga = r.IdRiga,
                        NrDettaglio = r.NrDettaglio,
                        NrDettaglioMovimentazione = r.NrDettaglioMovimentazione,
                        NrRiga = r.NrRiga,
                        NrDettaglioMovimentazioneInScaricoAVideo = (r.NrDettaglioMovimentazioneInScaricoAVideo != 0) ? r.NrDettaglioMovimentazioneInScaricoAVideo : r.NrDettaglioMovimentazione,
                        Articolo = r.Articolo,
                        Descrizione = r.Descrizione,
                        IdMatricola = r.IdMatricola,
                        Matricola = r.Matricola
                    }).ToList();

            // The dialog receives the unassigned rows, all movement details and both dates.
            pm.RigheDettagliateSenzaMatricola = righeDocumento;
            pm.DettagliMovimentazione = Entity.DettagliMovimentazione;
            pm.DataRegistrazione = Entity.DataRegistrazione;
            pm.DataDocumento = Entity.DataDocumento;

            // The dialog result holds the updated details under
            // RigheDettagliMovimentazioneAggiornati.
            ResultEntity resultAttribuzioneMatricole = ClientCommand.ShowModal<ResultEntity>("AttribuzioneMatricole", null, null, pm, false);

            if (resultAttribuzioneMatricole != null)
            {
                // Each updated detail is copied onto every entity detail with the same document,
                // row and movement number: serial id, serial, external serial, year and the import
                // placeholder flag.
                foreach (RigaDettaglioMovimentazioneBase rigaAttribuzioneMatricole in resultAttribuzioneMatricole.Data.Get<List<RigaDettaglioMovimentazioneBase>>("RigheDettagliMovimentazioneAggiornati"))
                {
                    foreach (RigaDettaglioMovimentazioneBase rigaDettaglioMovimentazione in Entity.DettagliMovimentazione.Where(a => a.IdDocumento == rigaAttribuzioneMatricole.IdDocumento && a.IdRiga == rigaAttribuzioneMatricole.IdRiga && a.NrDettaglioMovimentazione == rigaAttribuzioneMatricole.NrDettaglioMovimentazione).ToList())
                    {
                        if (rigaDettaglioMovimentazione != null)
                        {
                            rigaDettaglioMovimentazione.IdMatricola = rigaAttribuzioneMatricole.IdMatricola;
                            rigaDettaglioMovimentazione.Matricola = rigaAttribuzioneMatricole.Matricola;
                            rigaDettaglioMovimentazione.MatricolaEsterna = rigaAttribuzioneMatricole.MatricolaEsterna;
                            rigaDettaglioMovimentazione.Anno = rigaAttribuzioneMatricole.Anno;
                            rigaDettaglioMovimentazione.DettaglioFittizioDaImportazione = rigaAttribuzioneMatricole.DettaglioFittizioDaImportazione;
                        }
                    }
                }
            }
        }

        private void AbilitaTipoPagamento()
        {
            // Without a cash-register configuration both payment combos are left as they are.
            if (Entity.Impostazioni.Cassa != null) 
            {
                // Value 6 is always hidden from the first payment type when a register exists.
                this.TipologiaPagamento.HiddenValues.Add(6);

                // Values 0 to 5 map in order to TipoPagamentoContanti, CartaCredito, Assegno, POS,
                // NonRiscosso and BuonoPasto; each is hidden when its setting is Nessuno and
                // unhidden otherwise, so a reload reflects a changed register.
                if (Entity.Impostazioni.Cassa.TipoPagamentoContanti == TipoPagamentoCassa.Nessuno)
                {
                    this.TipologiaPagamento.HiddenValues.Add(0);
                }
                else
                    this.TipologiaPagamento.HiddenValues.Remove(0);

                if (Entity.Impostazioni.Cassa.TipoPagamentoCartaCredito == TipoPagamentoCassa.Nessuno)
                {
                    this.TipologiaPagamento.HiddenValues.Add(1);
                }
                else
                    this.TipologiaPagamento.HiddenValues.Remove(1);

                if (Entity.Impostazioni.Cassa.TipoPagamentoAssegno == TipoPagamentoCassa.Nessuno)
                {
                    this.TipologiaPagamento.HiddenValues.Add(2);
                }
                else
                    this.TipologiaPagamento.HiddenValues.Remove(2);

                if (Entity.Impostazioni.Cassa.TipoPagamentoPOS == TipoPagamentoCassa.Nessuno)
                {
                    this.TipologiaPagamento.HiddenValues.Add(3);
                }
                else
                    this.TipologiaPagamento.HiddenValues.Remove(3);

                if (Entity.Impostazioni.Cassa.TipoPagamentoNonRiscosso == TipoPagamentoCassa.Nessuno)
                {
                    this.TipologiaPagamento.HiddenValues.Add(4);
                }
                else
                    this.TipologiaPagamento.HiddenValues.Remove(4);

                if (Entity.Impostazioni.Cassa.TipoPagamentoBuonoPasto == TipoPagamentoCassa.Nessuno)
                {
                    this.TipologiaPagamento.HiddenValues.Add(5);
                }
                else
                    this.TipologiaPagamento.HiddenValues.Remove(5);

                // The second payment type follows the same rules for 0 to 5; value 6 is not hidden
                // here.
                if (Entity.Impostazioni.Cassa.TipoPagamentoContanti == TipoPagamentoCassa.Nessuno)
                {
                    this.TipologiaPagamento2.HiddenValues.Add(0);
                }
                else
                    this.TipologiaPagamento2.HiddenValues.Remove(0);

                if (Entity.Impostazioni.Cassa.TipoPagamentoCartaCredito == TipoPagamentoCassa.Nessuno)
                {
                    this.TipologiaPagamento2.HiddenValues.Add(1);
                }
                else
                    this.TipologiaPagamento2.HiddenValues.Remove(1);

                if (Entity.Impostazioni.Cassa.TipoPagamentoAssegno == TipoPagamentoCassa.Nessuno)
                {
                    this.TipologiaPagamento2.HiddenValues.Add(2);
                }
                else
                    this.TipologiaPagamento2.HiddenValues.Remove(2);

                if (Entity.Impostazioni.Cassa.TipoPagamentoPOS == TipoPagamentoCassa.Nessuno)
                {
                    this.TipologiaPagamento2.HiddenValues.Add(3);
                }
                else
                    this.TipologiaPagamento2.HiddenValues.Remove(3);

                if (Entity.Impostazioni.Cassa.TipoPagamentoNonRiscosso == TipoPagamentoCassa.Nessuno)
                {
                    this.TipologiaPagamento2.HiddenValues.Add(4);
                }
                else
                    this.TipologiaPagamento2.HiddenValues.Remove(4);

                if (Entity.Impostazioni.Cassa.TipoPagamentoBuonoPasto == TipoPagamentoCassa.Nessuno)
                {
                    this.TipologiaPagamento2.HiddenValues.Add(5);
                }
                else
                    this.TipologiaPagamento2.HiddenValues.Remove(5);
            }
        }

        private void AbilitaReso()
        {
            // Any returned row unlocks Reso and ResoProgressivo and locks the lottery code;
            // otherwise the return fields lock and the payment types decide the lottery field.
            if (Entity.RigheDocumento.Where(a => a.Reso).Count() > 0)
            {
                Reso.IsReadOnly = false;
                ResoProgressivo.IsReadOnly = false;
                CodiceLotteria.IsReadOnly = true;
            }
            else
            {
                Reso.IsReadOnly = true;
                ResoProgressivo.IsReadOnly = true;
                AbilitaLotteriaScontrini();
            }
        }

        private void AbilitaBancaPOS()
        {
            // The POS bank is editable when either payment type is POS.
            if (Entity.TipologiaPagamento == TipoPagamento.POS || Entity.TipologiaPagamento2 == TipoPagamento.POS)
            {
                IdBancaPOS.IsReadOnly = false;
            }
            else
            {
                IdBancaPOS.IsReadOnly = true;
            }
        }

        private void AbilitaLotteriaScontrini()
        {
            // The lottery code is allowed only when the first type is cash or POS and the second
            // is none, cash or POS; POS plus cheque locks it, and locking clears any code entered.
            if (Entity.TipologiaPagamento == TipoPagamento.Contante || Entity.TipologiaPagamento == TipoPagamento.POS)
            {
                if (Entity.TipologiaPagamento2 == TipoPagamento.Nessuno || Entity.TipologiaPagamento2 == TipoPagamento.Contante ||
                    Entity.TipologiaPagamento2 == TipoPagamento.POS)
                {
                    CodiceLotteria.IsReadOnly = false;
                }
                else
                {
                    CodiceLotteria.IsReadOnly = true;
                    Entity.CodiceLotteria = String.Empty;
                }
            }
            else
            {
                CodiceLotteria.IsReadOnly = true;
                Entity.CodiceLotteria = String.Empty;
            }
        }

        private void ImpostaCausale(bool applicaDefault)
        {
            // Reloads the header causal for the registration date; applicaDefault is true only
            // when the causal itself was edited, false when it is set by the customer or import
            // flows.
            CausaleMagazzinoResult res = AlbeTorCommon.GetCausaleMagazzinoResult(mServerCommand.AlbeTor, Entity.CausaleMagazzino, Entity.DataRegistrazione, false);

            Entity.SetCausaleMagazzinoTesta(res, applicaDefault);
        }

        #endregion

        #endregion
    }
}
