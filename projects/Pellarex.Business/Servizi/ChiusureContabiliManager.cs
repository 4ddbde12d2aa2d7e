/*
 * Backs the accounting close-and-open wizard, where the user picks a closing year, an opening
 * year, their sezionali and the closing and opening causali. The manager then fills the derived
 * fields on the entity. OnInit creates the wizard command and wires each code picker to its view
 * and browser filter; the data-change handlers pass that command's AlbeTor to AlbeTorCommon.
 * Choosing a year loads its EDI record and copies its dates into the competence and registration
 * dates. Choosing a causale copies the description of the last browser pick into the matching
 * comment. Before leaving Filtri the two years are checked against each other.
 */
using System;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;

namespace Pellarex.Servizi
{
    public class ChiusureContabiliManager : UIManagerBase
    {
        #region Property

        /// <summary>
        /// Created in OnInit; its AlbeTor is passed to every AlbeTorCommon lookup here, so those
        /// lookups need OnInit to have run first.
        /// </summary>
        protected WizardCommand mServerCommand = null;
        /// <summary>
        /// Closing-year picker, whose filter offers only years with open accounting that are not
        /// temporary.
        /// </summary>
        public CodeControlDescriptor EsercizioCh { get; protected set; }

        /// <summary>
        /// Opening-year picker, whose filter offers only temporary years.
        /// </summary>
        public CodeControlDescriptor EsercizioAp { get; protected set; }

        /// <summary>
        /// Sezionale picker for the closing year, filtered by that year's code once one is chosen.
        /// </summary>
        public CodeControlDescriptor SezionaleCh { get; protected set; }

        /// <summary>
        /// Sezionale picker for the opening year, filtered by that year's code once one is chosen.
        /// </summary>
        public CodeControlDescriptor SezionaleAp { get; protected set; }

        /// <summary>
        /// Causale picker whose LastBrowserResult supplies the comments of the three closing
        /// causale fields in OnDataChanged.
        /// </summary>
        public CodeControlDescriptor CausaliContabiliChiusura { get; protected set; }

        /// <summary>
        /// Causale picker whose LastBrowserResult supplies the comments of the opening causale and
        /// the previous-year result causale.
        /// </summary>
        public CodeControlDescriptor CausaliContabiliApertura { get; protected set; }

        public CodeControlDescriptor Proprieta { get; protected set; }

        public OperationResultControlDescriptor EsitoResult { get; protected set; }
        
        public ChiusureContabiliEntity Entity { get { return this.mEntity as ChiusureContabiliEntity; } }
        #endregion Property

        #region Costruttore
        public ChiusureContabiliManager()
            : base()
        {

        }

        public override void OnInit()
        {
            this.mServerCommand = this.CreateCommand<WizardCommand>();
            this.CausaliContabiliChiusura.ViewName = "CausaliContabili";
            this.CausaliContabiliChiusura.BrowserFilter = this.CausaliContabiliChiusura_BrowserFilter;
            this.CausaliContabiliApertura.ViewName = "CausaliContabili";
            this.CausaliContabiliApertura.BrowserFilter = this.CausaliContabiliApertura_BrowserFilter;
            this.EsercizioCh.ViewName = "Esercizi";
            this.EsercizioCh.BrowserFilter = this.EsercizioCh_BrowserFilter;
            this.EsercizioAp.ViewName = "Esercizi";
            this.EsercizioAp.BrowserFilter = this.EsercizioAp_BrowserFilter;
            this.SezionaleCh.ViewName = "SezionaliContabili";
            this.SezionaleCh.BrowserFilter = SezionaleCh_BrowserFilter;
            this.SezionaleAp.ViewName = "SezionaliContabili";
            this.SezionaleAp.BrowserFilter = SezionaleAp_BrowserFilter;
            this.Proprieta.ViewName = "ProprietaPrimeNoteCont";
            // Selecting a row in the positive result list opens its prima nota card instead of
            // closing the window.
            this.EsitoResult.PositiveControlDescriptor.UserSelect = this.EsitoPositivo_UserSelect;
        }
        #endregion Costruttore

        #region IUIManager Implementation
        /// <summary>
        /// Every causale case follows one rule. A blank or whitespace code clears its comment.
        /// Otherwise the comment takes the Description of the picker's LastBrowserResult, or
        /// becomes empty when that result is null.
        /// </summary>
        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            switch (e.Property)
            {
                case "CausaleChiusuraContiEconomici":
                    if (string.IsNullOrWhiteSpace(this.Entity.CausaleChiusuraContiEconomici))
                    {
                        this.Entity.CommentoChiusuraContiEconomici = string.Empty;
                    }
                    else
                    {
                        if (this.CausaliContabiliChiusura.LastBrowserResult != null)
                            this.Entity.CommentoChiusuraContiEconomici = this.CausaliContabiliChiusura.LastBrowserResult.Description;
                        else this.Entity.CommentoChiusuraContiEconomici = string.Empty;
                    }
                    break;
                // Reads the closing picker's last result, the same source as the two
                // closing-account causali.
                case "CausaleRisultatoEsercizio":
                    if (string.IsNullOrWhiteSpace(this.Entity.CausaleRisultatoEsercizio))
                    {
                        this.Entity.CommentoRisultatoEsercizio = string.Empty;
                    }
                    else
                    {
                        if (this.CausaliContabiliChiusura.LastBrowserResult != null)
                            this.Entity.CommentoRisultatoEsercizio = this.CausaliContabiliChiusura.LastBrowserResult.Description;
                        else this.Entity.CommentoRisultatoEsercizio = string.Empty;
                    }
                    break;
                case "CausaleChiusuraContiPatrimoniali":
                    if (string.IsNullOrWhiteSpace(this.Entity.CausaleChiusuraContiPatrimoniali))
                    {
                        this.Entity.CommentoChiusuraContiPatrimoniali = string.Empty;
                    }
                    else
                    {
                        if (this.CausaliContabiliChiusura.LastBrowserResult != null)
                            this.Entity.CommentoChiusuraContiPatrimoniali = this.CausaliContabiliChiusura.LastBrowserResult.Description;
                        else this.Entity.CommentoChiusuraContiPatrimoniali = string.Empty;
                    }
                    break;
                // The two opening-side causali read the opening picker's last result instead.
                case "CausaleAperturaContiPatrimoniali":
                    if (string.IsNullOrWhiteSpace(this.Entity.CausaleAperturaContiPatrimoniali))
                    {
                        this.Entity.CommentoAperturaContiPatrimoniali = string.Empty;
                    }
                    else
                    {
                        if (this.CausaliContabiliApertura.LastBrowserResult != null)
                            this.Entity.CommentoAperturaContiPatrimoniali = this.CausaliContabiliApertura.LastBrowserResult.Description;
                        else this.Entity.CommentoAperturaContiPatrimoniali = string.Empty;
                    }
                    break;
                case "CausaleRisultatoEsercizioPrec":
                    if (string.IsNullOrWhiteSpace(this.Entity.CausaleRisultatoEsercizioPrec))
                    {
                        this.Entity.CommentoRisultatoEsercizioPrec = string.Empty;
                    }
                    else
                    {
                        if (this.CausaliContabiliApertura.LastBrowserResult != null)
                            this.Entity.CommentoRisultatoEsercizioPrec = this.CausaliContabiliApertura.LastBrowserResult.Description;
                        else this.Entity.CommentoRisultatoEsercizioPrec = string.Empty;
                    }
                    break;
                case "EsercizioChiusura":
                    this.OnDataChanged_EsercizioChiusura();
                    break;
                case "EsercizioApertura":
                    this.OnDataChanged_EsercizioApertura();
                    break;
            }
        }

        /// <summary>
        /// Opening dates come from the DataInizio of the selected opening year.
        /// </summary>
        void OnDataChanged_EsercizioApertura()
        {
            // The loaded record stays on the entity, so SetEsercizioEDI does not reload it before
            // the date check.
            this.Entity.EsercizioAperturaEDI = AlbeTorCommon.GetEsercizio(this.mServerCommand.AlbeTor, this.Entity.EsercizioApertura);
            
            DateTime data = this.Entity.EsercizioAperturaEDI.DataInizio;
            // Both opening dates take the same start date, replacing whatever values they held.
            this.Entity.DataCompetenzaApertura = data;
            this.Entity.DataRegistrazioneApertura = data;
        }

        /// <summary>
        /// Both closing dates take the year's DataFine, and SaldiInDivisa is refreshed for the
        /// newly chosen year.
        /// </summary>
        void OnDataChanged_EsercizioChiusura()
        {
            this.Entity.EsercizioChiusuraEDI = AlbeTorCommon.GetEsercizio(this.mServerCommand.AlbeTor, this.Entity.EsercizioChiusura);
            this.Entity.DataCompetenzaChiusura = this.Entity.EsercizioChiusuraEDI.DataFine;
            this.Entity.DataRegistrazioneChiusura = this.Entity.EsercizioChiusuraEDI.DataFine;
            // The whole ChiusureContabili result is fetched for the year code cast to int, but
            // only its SaldiDivisa is kept.
            this.Entity.SaldiInDivisa = AlbeTorCommon.GetChiusureContabiliResult(this.mServerCommand.AlbeTor, (int)this.Entity.EsercizioChiusura).SaldiDivisa;
        }

        /// <summary>
        /// Starts from the base class messages, or a new empty list when the base returns null, so
        /// the caller always gets a list. Only the Filtri state adds its own checks.
        /// </summary>
        protected override MessageList OnBeforeAction(string action)
        {
            MessageList list = base.OnBeforeAction(action) ?? new MessageList();
            switch (this.Entity.CurrentState)
            {
                case "Filtri":
                    this.OnBeforeAction_CheckDateEsercizi(action, list);
                    break;
            }
            return list;
        }

        void OnBeforeAction_CheckDateEsercizi(string action, MessageList messageList)
        {
            // Only forward moves are checked, so going back from Filtri never runs the year
            // comparison.
            if (action == "NextPhase" || action == "LastPhase")
            {
                // A zero code means that year is not chosen yet; with either year missing no error
                // is added.
                if (this.Entity.EsercizioApertura != 0 && this.Entity.EsercizioChiusura != 0)
                {
                    // Fills in any EDI record that the data-change handlers have not already set.
                    this.SetEDIEsercizi();
                    // Adds an error when the closing year ends after the opening year starts. For
                    // example, a closing year ending the day before the opening year starts
                    // passes, while an opening start earlier than the closing end fails.
                    if (this.Entity.EsercizioChiusuraEDI.DataFine > this.Entity.EsercizioAperturaEDI.DataInizio)
                    {
                        messageList.Add(new MessageItem("Impostare correttamente i due esercizi. L'esercizio di apertura non può essere precedente o uguale a quello di chiusura", -1, MessageType.Error));
                    }
                }
            }
        }

        /// <summary>
        /// Loads each year record only while it is still null, so records already set by
        /// OnDataChanged are reused without another lookup.
        /// </summary>
        void SetEDIEsercizi()
        {
            if (this.Entity.EsercizioAperturaEDI == null)
            {
                this.Entity.EsercizioAperturaEDI = AlbeTorCommon.GetEsercizio(this.mServerCommand.AlbeTor, this.Entity.EsercizioApertura);
            }
            if (this.Entity.EsercizioChiusuraEDI == null)
            {
                this.Entity.EsercizioChiusuraEDI = AlbeTorCommon.GetEsercizio(this.mServerCommand.AlbeTor, this.Entity.EsercizioChiusura);
            }
        }

        /// <summary>
        /// The Impostazioni state does nothing here. In Esito only ShowNegativeResult is set, from
        /// whether EsitoNegativo has a non-empty Master.
        /// </summary>
        protected override void OnAfterAction(string action)
        {
            switch (this.Entity.CurrentState)
            {
                case "Impostazioni":
                    break;
                case "Esito":
                    this.EsitoResult.ShowNegativeResult = this.Entity.EsitoNegativo != null && !this.Entity.EsitoNegativo.Master.IsEmpty;
                    break;
            }
        }

        /// <summary>
        /// Blocks going back once Esito is reached; every other action, LastPhase included, is
        /// allowed.
        /// </summary>
        protected override bool OnAllowAction(string action)
        {
            switch (action)
            {
                case "PreviousPhase":
                    return this.Entity.CurrentState != "Esito";
                case "LastPhase":
                    return true;
            }
            return true;
        }

        #endregion IUIManager Implementation

        #region Browser Filter
        /// <summary>
        /// Limits sezionali to the opening year's code once one is chosen; with the code still zero
        /// no filter is added.
        /// </summary>
        void SezionaleAp_BrowserFilter(BrowserFilterArg par)
        {
            if (this.Entity.EsercizioApertura != 0)
            {
                par.Filters.Add(new DataParameter("CodEsercizio", "CodEsercizio", null, DataType.Int, Operator.Equal, this.Entity.EsercizioApertura));
            }
        }

        /// <summary>
        /// Offers only years whose accounting is not closed and that are not temporary, the
        /// candidates for closing.
        /// </summary>
        void EsercizioCh_BrowserFilter(BrowserFilterArg par)
        {
            par.Filters.Add(new DataParameter("ContabilitaChiusa", "ContabilitaChiusa", null, DataType.Boolean, Operator.Equal, false));
            par.Filters.Add(new DataParameter("EsercizioTemporaneo", "EsercizioTemporaneo", null, DataType.Boolean, Operator.Equal, false));
        }

        void EsercizioAp_BrowserFilter(BrowserFilterArg par)
        {
            par.Filters.Add(new DataParameter("EsercizioTemporaneo", "EsercizioTemporaneo", null, DataType.Boolean, Operator.Equal, true));
        }

        void SezionaleCh_BrowserFilter(BrowserFilterArg par)
        {
            if (this.Entity.EsercizioChiusura != 0)
            {
                par.Filters.Add(new DataParameter("CodEsercizio", "CodEsercizio", null, DataType.Int, Operator.Equal, this.Entity.EsercizioChiusura));
            }
        }

        /// <summary>
        /// The closing and opening causale filters differ only in the IdTipoMovimento value
        /// required on COGViewCausaliContabili: 2 here and 3 for opening.
        /// </summary>
        void CausaliContabiliChiusura_BrowserFilter(BrowserFilterArg par)
        {
            par.Filters.Add(new DataParameter("IdTipoMovimento", "IdTipoMovimento", "COGViewCausaliContabili", DataType.Int, Operator.Equal, 2));
        }

        void CausaliContabiliApertura_BrowserFilter(BrowserFilterArg par)
        {
            par.Filters.Add(new DataParameter("IdTipoMovimento", "IdTipoMovimento", "COGViewCausaliContabili", DataType.Int, Operator.Equal, 3));
        }
        #endregion Browser Filter

        #region Altro
        /// <summary>
        /// Keeps the result window open. When the selected row is an EsitoChiusuraEsercizio, opens
        /// the definitive prima nota card of the Chiusura register for its IdPrimaNota; any other
        /// row is ignored.
        /// </summary>
        void EsitoPositivo_UserSelect(UserSelectArg arg)
        {
            arg.CloseWindow = false;
            EsitoChiusuraEsercizio curr = arg.CurrentItem as EsitoChiusuraEsercizio;
            if (curr == null)
            {
                return;
            }
            this.ClientCommand.ShowCard(ItemName.GetItemName(TipologiaDocumento.PrimaNotaDefinitiva, TipoRegistro.Chiusura), curr.IdPrimaNota);
        }
        #endregion
    }
}
