/*
 * Drives the edit form of a company bank record. OnInit sets up the lookup controls, with their
 * masks, views and browser filters. OnDataLoaded and OnDataChanged then decide which controls are
 * read-only, and clear or default entity fields that no longer apply. OnDataChanged switches on
 * the changed property name and calls small helpers for currency, fixed fees, advance presentation
 * and settlement, credit line, main bank and IBAN. mServerCommand is created in OnInit, and its
 * AlbeTor is passed to every server lookup, so OnInit has to run before data is loaded or any
 * action or change is handled.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.EstroAF.Factories;
using Pellarex.EstroAF.Core;
using Pellarex.Common;

namespace Pellarex.Tabelle
{
    public class BancheDittaManager : UIManagerBase
    {
        #region CONSTRUCTOR
        public BancheDittaManager()
        {
        }
        #endregion

        /// <summary>
        /// Created in OnInit; its AlbeTor is handed to every lookup: exchange rate, chart of
        /// accounts, credit line, country and company parameters.
        /// </summary>
        protected CardCommand mServerCommand;

        public BancheDittaEntity Entity
        {
            // Direct cast of the base entity, so a loaded entity of another type throws
            // InvalidCastException instead of yielding null.
            get { return (BancheDittaEntity)mEntity; }
        }

        /// <summary>
        /// Control descriptors used by this manager; the code below only changes their lookup
        /// settings and their IsReadOnly flags.
        /// </summary>
        public CodeControlDescriptor Conto { get; protected set; } 
        public CodeControlDescriptor ContoEffetti { get; protected set; }
        public ControlDescriptor CtrlEffetti { get; protected set; }
        public ChecklistControlDescriptor ParametriOperativi { get; protected set; }
        public ComboControlDescriptor TipoDistinta { get; protected set; }
        public ComboControlDescriptor TipoRapporto { get; protected set; }
        public ControlDescriptor SpeseFisse { get; protected set; }
        public NumericControlDescriptor PercAnticipo { get; protected set; }
        public NumericControlDescriptor PercCommissione { get; protected set; }
        public CodeControlDescriptor ContoCommissioniAnticipi { get; protected set; }
        public ControlDescriptor RicalcolaScadenzaFatture { get; protected set; }
        public ControlDescriptor CampiAnticipi { get; protected set; }
        public ControlDescriptor MaxCastelletto { get; protected set; }
        public CodeControlDescriptor CondPagamentoAnticipi { get; protected set; }
        public CodeControlDescriptor CodContoTransitorioAnticipi { get; protected set; }
        public CodeControlDescriptor TipologiaPagamento { get; protected set; }

        public CodeControlDescriptor BancaPrincipale { get; protected set; }
        public CodeControlDescriptor LineaCredito { get; protected set; }
        public CodeControlDescriptor TipologiaPagamentoPortafoglio { get; protected set; }

        /// <summary>
        /// Configures lookups that do not depend on loaded values; Conto and ContoEffetti are
        /// configured in OnDataLoaded instead.
        /// </summary>
        public override void OnInit()
        {
            // Must exist before any handler below reads mServerCommand.AlbeTor.
            mServerCommand = CreateCommand<CardCommand>();
     
            //scegliere invece un conto solo sottoconti
            this.ContoCommissioniAnticipi.Mask = CurrentUserContext.MaskConto(UserContext.Current);
            // The commissions account browser opens on the chart of accounts and lists only
            // sub-accounts, formatted with the current user's account mask.
            this.ContoCommissioniAnticipi.BrowserStart = UIUtility.BrowserStartPDC;
            this.ContoCommissioniAnticipi.ViewName = "PianoDeiContiSoloSottoconti";
           
            this.CodContoTransitorioAnticipi.Mask = CurrentUserContext.MaskConto(UserContext.Current);
            this.CodContoTransitorioAnticipi.BrowserStart = UIUtility.BrowserStartPDC;
            this.CodContoTransitorioAnticipi.ViewName = "PianoDeiContiSoloSottoconti";
            // Besides the sub-account view, the transit account browser adds the client-type
            // filter defined below.
            this.CodContoTransitorioAnticipi.BrowserFilter = this.CodContoTransitorioAnticipi_BrowserFilter;
           
            this.CondPagamentoAnticipi.ViewName = "CondizioniPagamento";
            // Payment conditions offered for advances are narrowed by
            // CondPagamentoAnticipi_Browserfilter to single-instalment conditions.
            this.CondPagamentoAnticipi.BrowserFilter = this.CondPagamentoAnticipi_Browserfilter;
            
            this.TipologiaPagamento.ViewName = "TipologiePagamento";
            
            this.BancaPrincipale.ViewName = "BancheDitta";
            this.BancaPrincipale.BrowserFilter = this.BancaPrincipale_BrowserFilter;
        
            // Promiscuo is hidden from the relationship-type combo, so a bank record cannot take
            // it; credit lines can still carry it, which the MaxCastelletto check and the
            // credit-line filter rely on.
            this.TipoRapporto.HiddenValues.Add((int)Pellarex.Enum.TipoRapporto.Promiscuo);
            this.LineaCredito.ViewName = "LineeCredito";
            this.LineaCredito.BrowserFilter = this.LineaCredito_BrowserFilter;

            this.TipologiaPagamentoPortafoglio.ViewName = "TipologiePagamento";
        }

        /// <summary>
        /// Runs after the entity is loaded and rebuilds every read-only state from the stored
        /// values, because none of it is persisted.
        /// </summary>
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            //per il conto scegliere un va benissimo un conto tra tutti i sottoconti
            this.Conto.Mask = CurrentUserContext.MaskConto(UserContext.Current);
            this.Conto.BrowserStart = UIUtility.BrowserStartPDC;
            this.Conto.ViewName = "PianoDeiContiSoloSottoconti";

            this.ContoEffetti.Mask = CurrentUserContext.MaskConto(UserContext.Current);
            this.ContoEffetti.BrowserStart = UIUtility.BrowserStartPDC;
            this.ContoEffetti.ViewName = "PianoDeiContiSoloSottoconti";

            //determino se deve essere possibile editare i campi il cui gestore è optional
            this.ContoEffetti.IsReadOnly = !LicenseHelper.IsEnabled(ModuliGestionali.Effetti);
            this.TipoDistinta.IsReadOnly = !LicenseHelper.IsEnabled(ModuliGestionali.Effetti);
            // A record that is itself Principale has no main bank, so the field is locked.
            this.BancaPrincipale.IsReadOnly = this.Entity.TipoRapporto == Pellarex.Enum.TipoRapporto.Principale;
            // The castelletto limit is editable only when the linked credit line is Promiscuo.
            this.MaxCastelletto.IsReadOnly = !(Entity.LineaCreditoEDI.TipoRapporto == Pellarex.Enum.TipoRapporto.Promiscuo);

            // Must come before GestisciDivisaDistinta, which writes the Symbol of this
            // ValutaSpeseBonifico entry.
            base.FormatInfoList["ValutaSpeseBonifico"] = this.FormatInfoList["Valuta"].Clone() as FormatInfo;

            GestisciDivisaDistinta();
            GestisciSpeseFisse();
            //ed 7.4 Anticipi
            CheckTipoPresentazione();
            CheckTipoEstinzione();
            CheckAbilitazioneContoTransitorio();
            CheckAbilitazioneCondPagAnticipi();

            // The relationship type can be changed only when the entity allows it.
            this.TipoRapporto.IsReadOnly = !Entity.ModificaTipologiaRapporto;
            // The portfolio payment type is editable only when the portfolio account generates due
            // dates.
            this.TipologiaPagamentoPortafoglio.IsReadOnly = !Entity.ContoPortafoglioAScadenze;
        }

        /// <summary>
        /// The two bank-search actions are offered only for a new record (Added) or state None;
        /// every other action is allowed.
        /// </summary>
        protected override bool OnAllowAction(string action)
        {
            switch (action)
            {
                case "BankTotale":
                    return Entity.EntityState == CardEntityState.Added || Entity.EntityState == CardEntityState.None;
                case "BankCitta":
                    return Entity.EntityState == CardEntityState.Added || Entity.EntityState == CardEntityState.None;
            }
            return true;
        }

        /// <summary>
        /// Validation before an action; for anything but Save it returns an empty list, so nothing
        /// is blocked.
        /// </summary>
        protected override MessageList OnBeforeAction(string action)
        {
            MessageList list = new MessageList();

            if (action == "Save")
            {
                // Recalculating invoice due dates needs a payment condition to recalculate with,
                // so Save is stopped with an error when the flag is on and the code is null or
                // empty.
                if (Entity.RicalcolaScadenzaFatture && String.IsNullOrEmpty(Entity.CodPagamentoAnticipi))
                { list.Add(new MessageItem("E' attivo il Ricalcolo delle Scadenze ma non è stata indicata la Condizione di Pagamento con cui ricalcolarle", -1, MessageType.Error)); }
            }

            return list;

        }

        protected override void OnAction(string action)
        {
            ParametriAzienda parametriAzienda;

            switch (action)
            {
                // An empty search string opens the bank search without a city filter.
                case "BankTotale":
                    this.EffettuaRicercaBanca(string.Empty);
                    break;
                case "BankCitta":
                    // BankCitta prefills the search with the city from the company parameters.
                    parametriAzienda = AlbeTorCommon.GetParametriAzienda(this.mServerCommand.AlbeTor);
                    this.EffettuaRicercaBanca(parametriAzienda.Citta);
                    break;
            }
        }

        protected override void OnAfterAction(string action)
        {
            base.OnAfterAction(action);

            // After a duplicate, the relationship type is unlocked, whatever
            // ModificaTipologiaRapporto says.
            if (action == "Duplicate")
                this.TipoRapporto.IsReadOnly = false;
        }

        /// <summary>
        /// The base handler runs first; then the changed property name selects the dependent
        /// updates, and properties not listed get only the base handling.
        /// </summary>
        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);
            
            switch (e.Property)
            {
                case "Divisa":
                    // The exchange rate is reloaded for the new currency at the insertion date
                    // before GestisciDivisaDistinta reads its currency symbol.
                    Entity.CambioEDI = AlbeTorCommon.GetCambio(this.mServerCommand.AlbeTor, Entity.Divisa, Entity.DataInserimento);
                    GestisciDivisaDistinta();
                    break;
                case "SpesePresentazioneFisse":
                    GestisciSpeseFisse();
                    break;
                //ed 7.4 Anticipi
                case "TipoPresentazione":
                    // Read-only flags are set first, then the new presentation type's defaults are
                    // written.
                    this.CheckTipoPresentazione();
                    this.ImpostaDefaultDaTipoPresentazione();
                    break;
                case "TipoEstinzione":
                    this.CheckTipoEstinzione();
                    break;
                case "UsaContoTransitorio":
                    this.CheckAbilitazioneContoTransitorio();
                    break;
                case "RicalcolaScadenzaFatture":
                    this.CheckAbilitazioneCondPagAnticipi();
                    break;
                case "TipoRapporto":
                    // AbilitaBancaPrincipale may clear IdBancaPrincipale before the presentation
                    // type is derived from the new relationship type.
                    this.AbilitaBancaPrincipale();
                    this.ImpostaTipoPresentazione();
                    break;
                case "IdLineaCredito":
                    this.ImpostaLineaCredito();
                    break;
                case "ContoPortafoglioEffetti":
                    // A blank portfolio account resets the payment type to 0 and locks it; a
                    // filled one may unlock it.
                    if (!String.IsNullOrWhiteSpace(this.Entity.ContoPortafoglioEffetti))
                        AbilitaTipoPagamentoPortafoglio();
                    else
                    {
                        this.Entity.IdTipologiaPagamentoPortafoglio = 0;
                        TipologiaPagamentoPortafoglio.IsReadOnly = true;
                    }
                    break;
                //Modifiche del 11/08/2021
                case "Abi":
                // Any IBAN component change rebuilds the IBAN from all of them.
                case "Cab":
                case "CIN":
                case "Paese":
                case "CheckDigit":
                    AggiornaIBAN();
                    break;
                case "NumeroContoCorrente":
                    // The number is padded first so the rebuilt IBAN uses the 12-digit form.
                    CompletaContoCorrente();
                    AggiornaIBAN();
                    break;
            }
        }

        /// <summary>
        /// Only unlocks: if the account is invalid or does not generate due dates, the lock is left
        /// as it was.
        /// </summary>
        private void AbilitaTipoPagamentoPortafoglio()
        {
            PianoDeiConti pianoDeiConti = AlbeTorCommon.GetPianoDeiConti(this.mServerCommand.AlbeTor, this.Entity.ContoPortafoglioEffetti);

            if (pianoDeiConti.IsValid && pianoDeiConti.GeneraScadenze)
            {
                this.TipologiaPagamentoPortafoglio.IsReadOnly = false;
            }
        }

        private void CompletaContoCorrente()
        {
            // Left-pads with zeros to 12 characters, e.g. "1234" becomes "000000001234"; longer
            // values are kept as they are, not cut.
            this.Entity.NumeroContoCorrente = this.Entity.NumeroContoCorrente.PadLeft(12, '0');
        }

        private void AggiornaIBAN()
        {
            // The IBAN is built only for Italy; "it" also matches after ToUpper. Any other or
            // blank country empties the IBAN.
            if (!String.IsNullOrWhiteSpace(Entity.Paese) && Entity.Paese.ToUpper() == "IT")
            {
                Entity.Iban = Common.UtilityGestionale.CreaCodiceIban(Entity.CheckDigit, Entity.CIN, Entity.Abi, Entity.Cab, Entity.NumeroContoCorrente, Entity.Paese);
            }
            else
            {
                Entity.Iban = "";
            }

        }



        #region Private method

        /// <summary>
        /// Maps the relationship type to a presentation type: Anticipo gives AnticipoFattura,
        /// AnticipoFatturaScontoPrivilegiato gives ScontoEFinanziamento, anything else gives
        /// Nessuno.
        /// </summary>
        private void ImpostaTipoPresentazione()
        {
            switch (this.Entity.TipoRapporto)
            {
                case Pellarex.Enum.TipoRapporto.Anticipo:
                    this.Entity.TipoPresentazione = TipoPresentazioneAnticipi.AnticipoFattura;
                    break;
                case Pellarex.Enum.TipoRapporto.AnticipoFatturaScontoPrivilegiato:
                    this.Entity.TipoPresentazione = TipoPresentazioneAnticipi.ScontoEFinanziamento;
                    break;
                default:
                    this.Entity.TipoPresentazione = TipoPresentazioneAnticipi.Nessuno;
                    break;
            }

            // Runs the same check-then-defaults pair that OnDataChanged runs for a
            // TipoPresentazione change.
            this.CheckTipoPresentazione();
            this.ImpostaDefaultDaTipoPresentazione();
        }

        /// <summary>
        /// Loads the chosen credit line into the entity, or an empty LineaCredito when the id is 0.
        /// It then fills the relationship type and the main bank from the line where they are still
        /// unset.
        /// </summary>
        private void ImpostaLineaCredito()
        {
            if (this.Entity.IdLineaCredito != 0)
            {
                LineaCredito lineaCredito = AlbeTorTabelle.GetLineaCredito(mServerCommand.AlbeTor, this.Entity.IdLineaCredito);

                this.Entity.SetLineaCredito(lineaCredito);

                this.MaxCastelletto.IsReadOnly = !(Entity.LineaCreditoEDI.TipoRapporto == Pellarex.Enum.TipoRapporto.Promiscuo);
            }
            else
            {
                this.Entity.SetLineaCredito(new LineaCredito());

                // Without a credit line, the castelletto limit is locked and reset to 0.
                this.MaxCastelletto.IsReadOnly = true;
                this.Entity.MaxCastelletto = 0;
            }

            // The type is inherited only when the record has none and the line is not Promiscuo.
            // For example, a record with Nessuno and a line with Anticipo becomes Anticipo; a
            // Promiscuo line leaves it at Nessuno.
            if (this.Entity.TipoRapporto == Pellarex.Enum.TipoRapporto.Nessuno && this.Entity.LineaCreditoEDI.TipoRapporto != Pellarex.Enum.TipoRapporto.Promiscuo)
            {
                this.Entity.TipoRapporto = this.Entity.LineaCreditoEDI.TipoRapporto;
            }

            // A missing main bank is taken from the credit line's bank, unless the record is
            // itself Principale.
            if (Entity.IdBancaPrincipale == 0 && Entity.TipoRapporto != Pellarex.Enum.TipoRapporto.Principale)
            { Entity.IdBancaPrincipale = Entity.LineaCreditoEDI.IdBanca; }
        }

        /// <summary>
        /// A Principale record gets its main bank locked and its id reset to 0; any other type
        /// unlocks the field.
        /// </summary>
        private void AbilitaBancaPrincipale()
        {
            if(this.Entity.TipoRapporto == Pellarex.Enum.TipoRapporto.Principale)
            {
                BancaPrincipale.IsReadOnly = true;
                this.Entity.IdBancaPrincipale = 0;
            }
            else
            {
                BancaPrincipale.IsReadOnly = false;
            }
        }

        /// <summary>
        /// The transit account is editable only while UsaContoTransitorio is set; turning it off
        /// also empties the account.
        /// </summary>
        private void CheckAbilitazioneContoTransitorio()
        {
            if (this.Entity.UsaContoTransitorio)
            {
                this.CodContoTransitorioAnticipi.IsReadOnly = false;
            }
            else
            {
                this.CodContoTransitorioAnticipi.IsReadOnly = true;
                this.Entity.ContoTransitorio = string.Empty;
            }
        }

        /// <summary>
        /// Ties the payment condition to the recalculation flag; turning the flag off empties the
        /// code, so the Save check cannot fail on a stale state.
        /// </summary>
        private void CheckAbilitazioneCondPagAnticipi()
        {
            if (this.Entity.RicalcolaScadenzaFatture)
            {
                this.CondPagamentoAnticipi.IsReadOnly = false;
            }
            else
            {
                this.CondPagamentoAnticipi.IsReadOnly = true;
                this.Entity.CodPagamentoAnticipi = string.Empty;
            }
        }

        /// <summary>
        /// Nessuno locks and clears both the recalculation flag and the payment condition.
        /// Sostituzione and Saldo only unlock the flag, leaving the condition to
        /// CheckAbilitazioneCondPagAnticipi; other values change nothing.
        /// </summary>
        private void CheckTipoEstinzione()
        {
            switch (this.Entity.TipoEstinzione)
            {
                case TipoEstinzioneAnticipi.Nessuno:
                    this.RicalcolaScadenzaFatture.IsReadOnly = true;
                    this.Entity.RicalcolaScadenzaFatture = false;
                    this.CondPagamentoAnticipi.IsReadOnly = true;
                    this.Entity.CodPagamentoAnticipi = string.Empty;

                    break;
                case TipoEstinzioneAnticipi.Sostituzione:
                case TipoEstinzioneAnticipi.Saldo:
                    this.RicalcolaScadenzaFatture.IsReadOnly = false;

                    break;
            }
        }

        /// <summary>
        /// Nessuno locks all advance controls. AnticipoFattura opens the advance percentage but not
        /// the commission fields; ScontoEFinanziamento does the opposite. Both advance types make
        /// the transit account follow UsaContoTransitorio.
        /// </summary>
        private void CheckTipoPresentazione()
        {   
            switch (this.Entity.TipoPresentazione)
            {
                case TipoPresentazioneAnticipi.Nessuno:
                    this.PercAnticipo.IsReadOnly = true;
                    this.PercCommissione.IsReadOnly = true;
                    this.ContoCommissioniAnticipi.IsReadOnly = true;
                    this.CampiAnticipi.IsReadOnly = true;
                    this.TipologiaPagamento.IsReadOnly = true;
                    this.CodContoTransitorioAnticipi.IsReadOnly = true;
                    
                    break;
                case TipoPresentazioneAnticipi.AnticipoFattura:
                    this.PercAnticipo.IsReadOnly = false;
                    this.PercCommissione.IsReadOnly = true;
                    this.ContoCommissioniAnticipi.IsReadOnly = true;
                    this.CampiAnticipi.IsReadOnly = false;
                    this.TipologiaPagamento.IsReadOnly = false;
                    this.CodContoTransitorioAnticipi.IsReadOnly = !this.Entity.UsaContoTransitorio;

                    break;
                case TipoPresentazioneAnticipi.ScontoEFinanziamento:
                    this.PercAnticipo.IsReadOnly = true;
                    this.PercCommissione.IsReadOnly = false;
                    this.ContoCommissioniAnticipi.IsReadOnly = false;
                    this.CampiAnticipi.IsReadOnly = false;
                    this.TipologiaPagamento.IsReadOnly = false;
                    this.CodContoTransitorioAnticipi.IsReadOnly = !this.Entity.UsaContoTransitorio;

                    break;
            }
        }

        /// <summary>
        /// Nessuno resets every advance field to zero, empty or false. AnticipoFattura clears the
        /// commission percentage and account, whose controls it locks. ScontoEFinanziamento sets
        /// the advance percentage to 100 while its control stays locked.
        /// </summary>
        private void ImpostaDefaultDaTipoPresentazione()
        {
            switch (this.Entity.TipoPresentazione)
            {
                case TipoPresentazioneAnticipi.Nessuno:
                    this.Entity.TipoEstinzione = TipoEstinzioneAnticipi.Nessuno;
                    this.Entity.PercentualeAnticipo = 0;
                    this.Entity.PercentualeCommissione = 0;
                    this.Entity.ContoCommissioni = string.Empty;
                    this.Entity.RicalcolaScadenzaFatture = false;
                    this.Entity.CodPagamentoAnticipi = string.Empty;
                    this.Entity.ImportoMinimo = 0;
                    this.Entity.SpeseDistintaAnticipi = 0;
                    this.Entity.GiorniScadenza = 0;
                    this.Entity.IdTipologiaPagamentoAnticipi = 0;
                    this.Entity.UsaContoTransitorio = false;
                    this.Entity.ContoTransitorio = string.Empty;
                    
                    break;
                case TipoPresentazioneAnticipi.AnticipoFattura:
                    this.Entity.PercentualeCommissione = 0;
                    this.Entity.ContoCommissioni = string.Empty;
                    break;
                case TipoPresentazioneAnticipi.ScontoEFinanziamento:
                    this.Entity.PercentualeAnticipo = 100;
                    break;
            }
        }

        #region Browser Filters

        private void CondPagamentoAnticipi_Browserfilter(BrowserFilterArg arg)
        {
            // Offers only payment conditions with exactly one instalment whose due dates are not
            // closed automatically.
            arg.Filters.Add(new DataParameter("NrRate", "NrRate", "STDCondizioniPagamentoTeste", DataType.Int, Operator.Equal, 1));
            arg.Filters.Add(new DataParameter("ChiusuraAutomaticaScadenze", "ChiusuraAutomaticaScadenze", null, DataType.Boolean, Operator.Equal, false));
        }

        /// <summary>
        /// The named parameters are combined through ForceWherePattern. It lists banks whose
        /// currency equals the record's or is empty or null, and adds an end-of-validity check when
        /// validity dates are enabled.
        /// </summary>
        private void BancaPrincipale_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("DivisaBanca", "CodDivisa", "STDBancheDitta", DataType.String, Operator.Equal, Entity.Divisa));
            arg.Filters.Add(new DataParameter("DivisaVuota", "CodDivisa", "STDBancheDitta", DataType.String, Operator.Equal, String.Empty));
            arg.Filters.Add(new DataParameter("CodDivisaNulla", "CodDivisa", "STDBancheDitta", DataType.Date, Operator.Equal, null));
            arg.Filters.ForceWherePattern = "TipoRapporto = 1 AND (DivisaBanca OR  DivisaVuota OR CodDivisaNulla)";
            if (Entity.AbilitaGestioneDateValidita)
            {
                // The pattern is replaced, not appended to, and also admits banks whose validity
                // ends on or after the application date or has no end date.
                arg.Filters.ForceWherePattern = "TipoRapporto = 1 AND (DivisaBanca OR  DivisaVuota OR CodDivisaNulla) AND (FineValidita OR FineValiditaNulla)";
                arg.Filters.Add(new DataParameter("FineValidita", "FineValidita", "STDBancheDitta", DataType.Date, Operator.GreatEqual, UserContext.Current.DataApplicazione));
                arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "STDBancheDitta", DataType.Date, Operator.Equal, null));
            }
        }

        /// <summary>
        /// With a relationship type set, the browser shows lines of that type or Promiscuo,
        /// narrowed to the main bank when one is set. With Nessuno, it narrows only by main bank,
        /// if any; otherwise nothing is filtered.
        /// </summary>
        private void LineaCredito_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity.TipoRapporto != Pellarex.Enum.TipoRapporto.Nessuno)
            {
                arg.Filters.Add(new DataParameter("TipoRapportoPromiscuo", "TipoRapporto", "STDLineeCredito", DataType.Int, Operator.Equal, Pellarex.Enum.TipoRapporto.Promiscuo));
                arg.Filters.Add(new DataParameter("TipoRapporto", "TipoRapporto", "STDLineeCredito", DataType.Int, Operator.Equal, Entity.TipoRapporto));
                arg.Filters.ForceWherePattern = "(TipoRapporto OR TipoRapportoPromiscuo)";


                if (Entity.IdBancaPrincipale != 0)
                {
                    arg.Filters.Add(new DataParameter("IdBancaPrincipale", "IdBanca", "STDLineeCredito", DataType.Int, Operator.Equal, Entity.IdBancaPrincipale));
                    arg.Filters.ForceWherePattern = "IdBancaPrincipale AND (TipoRapporto OR TipoRapportoPromiscuo)";
                }
            }
            else if(Entity.IdBancaPrincipale != 0)
            {
                arg.Filters.Add(new DataParameter("IdBancaPrincipale", "IdBanca", "STDLineeCredito", DataType.Int, Operator.Equal, Entity.IdBancaPrincipale));
            }
        }

        private void CodContoTransitorioAnticipi_BrowserFilter(BrowserFilterArg arg)
        {
            // The transit account browser lists only client-type entries.
            arg.Filters.Add(new DataParameter("TipoCliFor", "TipoCliFor", null, DataType.Int, Operator.Equal, TipoAnagraficaOperativa.Cliente));
        }


        #endregion Browser Filters

        /// <summary>
        /// Opens the modal bank search with the given city (empty means no filter); a null result
        /// means the user closed it, and nothing changes.
        /// </summary>
        private void EffettuaRicercaBanca(string ricerca)
        {
            RicercaAbicabParamEntity paramsRicercaAbicab = new RicercaAbicabParamEntity();
            paramsRicercaAbicab.Citta = ricerca;

            RigaRicercaAbicabEntity result = ClientCommand.ShowModal<RigaRicercaAbicabEntity>("RicercaBancheKey", null, null, paramsRicercaAbicab as GenericParamEntity, false);

            if (result != null)
            {
                // When all eight address and bank-code fields are blank, the result is copied
                // without asking; otherwise the user must confirm with Yes before the fields are
                // overwritten.
                if (String.IsNullOrWhiteSpace(Entity.Descrizione) && String.IsNullOrWhiteSpace(Entity.Indirizzo) && String.IsNullOrWhiteSpace(Entity.Citta) && String.IsNullOrWhiteSpace(Entity.Abi) && String.IsNullOrWhiteSpace(Entity.Cab) && String.IsNullOrWhiteSpace(Entity.Agenzia) && String.IsNullOrWhiteSpace(Entity.Cap) && String.IsNullOrWhiteSpace(Entity.Provincia))
                {
                    AssegnaValoreControlli(result);
                }
                else
                {
                    TextItem message = new TextItem("Continuando verranno sovrascritti i valori preimpostati di Descrizione, Indirizzo, Città, Abi e Cab. Si desidera continuare?", -1);
                    UserMessageResult messaggioCivetta = ClientCommand.ShowUserMessage(message, UserMessageButton.YesNo);
                    if (messaggioCivetta == UserMessageResult.Yes)
                    {
                        AssegnaValoreControlli(result);
                    }
                }
            }
        }

        /// <summary>
        /// Copies the search result into the entity's address and ABI/CAB fields.
        /// </summary>
        private void AssegnaValoreControlli(RigaRicercaAbicabEntity result)
        {
            Entity.Descrizione = result.Descrizione;
            Entity.Agenzia = result.Agenzia;
            Entity.Indirizzo = result.Indirizzo;
            Entity.Cap = result.Cap;
            Entity.Citta = result.Citta;
            Entity.Provincia = result.Provincia;
            Entity.Abi = result.Abi;
            Entity.Cab = result.Cab;

            // The nation is taken from the company's registered-office country, and only when that
            // lookup is valid; otherwise the current nation stays.
            Nazioni nazioni = AlbeTorCommon.GetNazione(this.mServerCommand.AlbeTor, TipoNazione.SedeLegale);
            if (nazioni.IsValid)
            {
                Entity.Nazione = nazioni.Nazione;
            }
        }

        /// <summary>
        /// Fixed fees are editable only when SpesePresentazioneFisse is set; otherwise the amount
        /// is reset to 0.
        /// </summary>
        private void GestisciSpeseFisse()
        {
            SpeseFisse.IsReadOnly = !Entity.SpesePresentazioneFisse;
            if(!Entity.SpesePresentazioneFisse)
            {
                Entity.SpeseFisse = 0;
            }
        }

 /// <summary>
 /// Sets the fee currency symbol from the exchange rate's document currency. It then locks every
 /// effects-related control when the record's currency differs from the base currency, and clears
 /// the effects fields. For example, with a base of EUR, switching a record to USD locks and
 /// empties them; switching back unlocks them but does not restore the cleared values.
 /// </summary>
 private void GestisciDivisaDistinta()
        {
            base.FormatInfoList["ValutaSpeseBonifico"].Symbol = Entity.CambioEDI.ValutaDocumento.Simbolo;
            CtrlEffetti.IsReadOnly = Entity.Divisa != CurrentUserContext.DivisaBase(UserContext.Current);
            this.ContoEffetti.IsReadOnly = Entity.Divisa != CurrentUserContext.DivisaBase(UserContext.Current);
            TipoDistinta.IsReadOnly = Entity.Divisa != CurrentUserContext.DivisaBase(UserContext.Current);
            ParametriOperativi.IsReadOnly = Entity.Divisa != CurrentUserContext.DivisaBase(UserContext.Current);
            SpeseFisse.IsReadOnly = Entity.Divisa != CurrentUserContext.DivisaBase(UserContext.Current);
            
            if (Entity.Divisa != CurrentUserContext.DivisaBase(UserContext.Current))
            {
                this.Entity.ContoPortafoglioEffetti = string.Empty;
                this.Entity.ContoEffettiAttivi = string.Empty;
                this.Entity.SIA = string.Empty;                                   
                this.Entity.SpeseInsoluto = 0;                                   
                this.Entity.SpesePresentazione = 0;                             
                this.Entity.Fido = 0;                                                     
                this.Entity.CastellettoEffetti = 0;
                Entity.SpeseFisse = 0;
                Entity.SpesePresentazioneFisse = false;
                Entity.DistintaAccorpataDefault = false;
                Entity.Accettazione = false;
                Entity.NumeroGiorniRitornoInsoluto = 0;                      
                Entity.TipoEffetti = TipoAccreditoEffetti.Nessuno;
            }
        }
 #endregion Private method
    }
}
