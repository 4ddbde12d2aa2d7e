/*
 * Drives the edit form for a periodic VAT settlement entity, extending a base manager through
 * overrides. On init it attaches callbacks to the variation-rows grid and a filter to the period
 * lookup. Data-change handlers then react to edits of the year, period, credit and rows by
 * decoding the period, recalculating amounts and switching which descriptors are read-only. The
 * importoRigaVP16 field carries a "VP16" row's credit from the grid's BeforeDelete callback to its
 * AfterDelete callback, so the two must run in that order. The save, unlock and action handlers
 * gate the registration dialog, user messages and the accounting-year checks.
 */
using System;
using Pellarex.EstroAF.Core;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Contabilita;

namespace Pellarex.Contabilita
{
    public class LiquidazioneIvaManager : LiquidazioneIvaBaseManager
    {
        /// <summary>
        /// Set in VariazioniRighe_BeforeDelete, then consumed and reset to zero in
        /// VariazioniRighe_AfterDelete; it is also cleared on every data load, so a value never
        /// carries over to another record.
        /// </summary>
        private decimal importoRigaVP16;
        /// <summary>
        /// Variation code whose credit amount is kept in step with CreditoAnnoPrecedenteUsato:
        /// editing or deleting such a row moves the used prior-year credit along with it.
        /// </summary>
        private const string VP16 = "VP16";

        public LiquidazioneIvaManager()
            : base()
        {
        }

        /// <summary>
        /// Typed view that hides the base Entity; the cast throws if mEntity holds a different
        /// type.
        /// </summary>
        public new LiquidazioneIvaPeriodicaEntity Entity
        {
            get { return (LiquidazioneIvaPeriodicaEntity)mEntity; }
        }

        /// <summary>
        /// Its read-only state is set in GestisciControlDescriptor, OnAfterAction and
        /// OnActionSbloccaDefinitivo; a change to its value triggers RicalcolaImportiIva through
        /// OnDataChanged.
        /// </summary>
        public ControlDescriptor Interessi
        {
            get;
            protected set;
        }

        /// <summary>
        /// Read-only when the previous period is already final; a change to its value triggers a
        /// recalculation like Interessi.
        /// </summary>
        public ControlDescriptor RiportoPeriodoPrecedenteVisualizzato
        {
            get;
            protected set;
        }

        /// <summary>
        /// Editable only while the settlement is not final and its total is a credit, as decided in
        /// GestisciControlDescriptor.
        /// </summary>
        public ControlDescriptor CreditiModificabili
        {
            get;
            protected set;
        }

        public ControlDescriptor CreditoMargine
        {
            get;
            protected set;
        }

        /// <summary>
        /// Grid of variation rows; its before-edit, before-delete and after-delete callbacks are
        /// assigned in OnInit.
        /// </summary>
        public GridControlDescriptor VariazioniRighe
        {
            get;
            protected set;
        }

        /// <summary>
        /// Its lookup view is set on each data load, not once in OnInit.
        /// </summary>
        public CodeControlDescriptor VariazioniRighe_CodiceVariazione
        {
            get;
            protected set;
        }

        /// <summary>
        /// Period lookup whose browser filter offers quarterly or monthly periods depending on the
        /// entity's IVA parameters for the selected year.
        /// </summary>
        public CodeControlDescriptor PeriodoTabellato
        {
            get;
            protected set;
        }

        /// <summary>
        /// Assigning with = replaces any delegate already on these callbacks rather than adding to
        /// it.
        /// </summary>
        public override void OnInit()
        {
            base.OnInit();

            this.VariazioniRighe.BeforeDataEdit = VariazioniRighe_BeforeDataEdit;
            this.VariazioniRighe.AfterDelete = VariazioniRighe_AfterDelete;
            this.VariazioniRighe.BeforeDelete = VariazioniRighe_BeforeDelete;

            this.PeriodoTabellato.ViewName = "IvaPeriodi";
            this.PeriodoTabellato.BrowserFilter = PeriodoTabellato_BrowserFilter;
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            this.VariazioniRighe_CodiceVariazione.ViewName = "VariazioniIva";
            // Clears any VP16 amount left over from a previous record.
            this.importoRigaVP16 = new decimal();
        }

        private void PeriodoTabellato_BrowserFilter(BrowserFilterArg arg)
        {
            bool pIVATrimestrali = false;
            // TryGetValue leaves pIVATrimestrali false when the year has no entry, so a missing
            // year falls back to the monthly filter, just as a year mapped to false does.
            if (this.Entity.ParametriIvaTrimestrali.TryGetValue(this.Entity.Anno, out pIVATrimestrali) && pIVATrimestrali)
                arg.Filters.Add(new DataParameter("TipoLiquidazione", "TipoLiquidazione", null, Pellarex.EstroAF.DataType.Int, Operator.Equal, TipoPeriodoLiquidazioneIva.Trimestrale));
            else
                arg.Filters.Add(new DataParameter("TipoLiquidazione", "TipoLiquidazione", null, Pellarex.EstroAF.DataType.Int, Operator.Equal, TipoPeriodoLiquidazioneIva.Mensile));
        }

        protected override bool OnAllowAction(string action)
        {
            switch (action)
            {
                case "ApriPN":
                    // Opening the linked journal entry is allowed only when a linked document id
                    // is set.
                    return this.Entity.IdDocumentoCollegato != 0;
                case "DettaglioMargine":
                case "DettaglioCreditoMargine":
                    // The margin detail actions need separate-activity management off, the margin
                    // module licensed, and an EntityState other than 0.
                    return !this.Entity.GestioneAttivitaSeparate && LicenseHelper.IsEnabled(ModuliGestionali.IvaMargine) && this.Entity.EntityState != 0;
                default:
                    return base.OnAllowAction(action);
            }
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);
            switch (e.Property)
            {
                case "PeriodoTabellato":
                    // The period is decoded and recalculated first, and dates are defaulted
                    // second, because SetDateDefault reads the Periodo that EffettuaSceltaPeriodo
                    // sets.
                    EffettuaSceltaPeriodo();
                    SetDateDefault();
                    break;
                case "CreditoAnnoPrecedenteUsato":
                    // The old value is passed so that an invalid entry can be rolled back; the
                    // cast expects OldValue to be a boxed decimal.
                    CheckCreditoAnnoPrecedenteUsato((decimal)e.OldValue);
                    break;
                case "RiportoPeriodoPrecedenteVisualizzato":
                case "Interessi":
                    RicalcolaImportiIva();
                    break;
            }

        }

        private void SetDateDefault()
        {
            // Dates are defaulted only when automatic registrations are enabled and a year is set;
            // while Periodo is still 0 nothing changes.
            if (this.Entity.RegAutomaticheAbilitate && this.Entity.Anno != 0)
            {
                var parametriAzienda = AlbeTorCommon.GetParametriAziendaContabili(this.mServerCommand.AlbeTor);

                if (this.Entity.Periodo != 0)
                {
                    // When closing by registration date, both dates take the application date;
                    // otherwise both take the value DateUtility.UltimoGiornoMese returns for
                    // Periodo and Anno.
                    if (parametriAzienda.ChiusuraIva == Pellarex.Enum.ChiusuraIva.Registrazione)
                    {
                        this.Entity.DataRegistrazione = UserContext.Current.DataApplicazione;
                        this.Entity.DataCompetenzaContabile = UserContext.Current.DataApplicazione;
                    }
                    else
                    {
                        this.Entity.DataRegistrazione = DateUtility.UltimoGiornoMese(this.Entity.Periodo, this.Entity.Anno);
                        this.Entity.DataCompetenzaContabile = DateUtility.UltimoGiornoMese(this.Entity.Periodo, this.Entity.Anno);
                    }
                }
            }
        }

        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            base.OnDataSlaveChanged(e);
            // Only property changes in the VariazioniIvaRighe slave are handled here.
            if (e.DataSlave == "VariazioniIvaRighe")
            {
                var varIvaRiga = e.CurrentItem as VariazioniIvaRiga;

                switch (e.Property)
                {
                    case "CodiceVariazione":
                        // Choosing a code links the row to this settlement and copies the nature
                        // and description of the looked-up variation; the nature later decides
                        // which amount column VariazioniRighe_BeforeDataEdit accepts.
                        varIvaRiga.IdLiquidazione = this.Entity.IdLiquidazione;
                        VariazioniIva variazione = AlbeTorCommon.GetVariazioni(this.mServerCommand.AlbeTor, varIvaRiga.CodiceVariazione);
                        varIvaRiga.Natura = (TipoNaturaVariazione)variazione.Natura;
                        varIvaRiga.Descrizione = variazione.Descrizione;
                        break;
                    case "VariazioneDebito":
                    case "VariazioneCredito":
                        RicalcolaImportiIva();
                        // After recalculating, a VP16 row whose old amount equalled the used
                        // prior-year credit keeps the two in step, as long as the available
                        // prior-year credit covers the new credit. Example: used 500, the row's
                        // credit changed from 500 to 300, available 1000, so the used credit
                        // becomes 300.
                        if (e.OldValue != null && varIvaRiga.CodiceVariazione == VP16 && this.Entity.CreditoAnnoPrecedenteUsato == (decimal)e.OldValue
                            && this.Entity.CreditoAnnoPrecedente >= varIvaRiga.VariazioneCredito)
                        { this.Entity.CreditoAnnoPrecedenteUsato = varIvaRiga.VariazioneCredito; }
                        break;
                }
            }

        }

        protected override MessageList OnBeforeAction(string action)
        {
            // The returned list stays empty unless the storno-account check below adds a message.
            MessageList result = new MessageList();
            switch (action)
            {
                case "Save":
                    // Only final settlements with automatic registrations go through the
                    // registration dialog.
                    if (this.Entity.RegAutomaticheAbilitate && this.Entity.ValoriDefinitivi)
                    {
                        // Under a global margin regime, a missing storno account for used goods
                        // returns a message instead of opening the dialog.
                        if (this.Entity.CodContoStornoIvaBeniUsatiVuoto && this.Entity.RegimeIvaAlMargineGlobale)
                        {
                            result.Add(new MessageItem("Registrazioni Automatiche: Non è stato valorizzato il Conto relativo ai Ricavi storno iva Beni Usati nei Parametri Azienda"));
                        }
                        else
                        {
                            var datiRegistrazione = new DatiRegistrazioneParamEntity();
                            datiRegistrazione.DataDefault = this.Entity.DataRegistrazione;
                            datiRegistrazione.IdPrimaNotaCollegata = this.Entity.IdDocumentoCollegato;
                            datiRegistrazione.TipoLiquidazioneIva = true;
                            datiRegistrazione.Trimestrale = this.Entity.Trimestrale;
                            datiRegistrazione.Anno = this.Entity.Anno;
                            datiRegistrazione.Periodo = this.Entity.Periodo;

                            // The modal is prefilled with the date, linked entry, year, period and
                            // periodicity; a null result means the dialog returned nothing.
                            DatiRegistrazioneEntity registrazioneInfo = this.ClientCommand.ShowModal<DatiRegistrazioneEntity>("DatiRegistrazione", null, null, datiRegistrazione, false);

                            // A confirmed dialog copies the section, property code, dates, cause
                            // and comment back and sets Genera; otherwise Genera is cleared and no
                            // message is added.
                            if (registrazioneInfo != null)
                            {
                                this.Entity.SezionaleRegistrazioni = registrazioneInfo.SezionaleRegistrazioni;
                                this.Entity.CodProprietaRegistrazioni = registrazioneInfo.CodProprietaRegistrazioni;
                                this.Entity.DataRegistrazione = registrazioneInfo.DataRegistrazione;
                                this.Entity.CausaleRegAutomatica = registrazioneInfo.CausaleRegAutomatica;
                                this.Entity.CommentoRegAutomatica = registrazioneInfo.CommentoRegAutomatica;
                                this.Entity.Genera = true;

                                this.Entity.DataCompetenzaContabile = registrazioneInfo.DataCompetenzaContabile;
                            }
                            else
                                this.Entity.Genera = false;
                        }
                    }
                    break;
            }

            return result;
        }

        protected override void OnAfterAction(string action)
        {
            base.OnAfterAction(action);
            switch (action)
            {
                case "Insert":
                    // After an insert, the period stays editable only while the entity has no
                    // messages.
                    this.PeriodoTabellato.IsReadOnly = !this.Entity.Messaggi.IsEmpty;
                    this.CheckMessaggiLiquidazione();
                    this.Interessi.IsReadOnly = true;
                    this.RiportoPeriodoPrecedenteVisualizzato.IsReadOnly = true;
                    this.CreditiModificabili.IsReadOnly = true;
                    this.VariazioniRighe.IsReadOnly = false;
                    break;
                case "Modify":
                    // Warns that figures may be stale when the settlement is not final and
                    // recalculation is not blocked.
                    if (!this.Entity.ValoriDefinitivi && !this.Entity.BloccoRicalcoloDati)
                        this.ClientCommand.ShowUserMessage(new TextItem("Esiste una liquidazione non definitiva, i dati visualizzati potrebbero non essere aggiornati. Eseguire il ricalcolo."));
                    this.PeriodoTabellato.IsReadOnly = true;
                    this.VariazioniRighe.IsReadOnly = this.Entity.ValoriDefinitivi;
                    // With recalculation blocked, only ValoriNonModificabili is opened and
                    // everything else is locked, overriding the row setting just above.
                    if (this.Entity.BloccoRicalcoloDati)
                    {
                        this.ValoriNonModificabili.IsReadOnly = false;
                        this.ValoriNonModificabiliAnnoPrec.IsReadOnly = true;
                        this.VariazioniRighe.IsReadOnly = true;
                        this.Interessi.IsReadOnly = true;
                        this.RiportoPeriodoPrecedenteVisualizzato.IsReadOnly = true;
                        this.CreditiModificabili.IsReadOnly = true;
                    }
                    break;
                case "Save":
                    // After saving a final credit settlement for Periodo 12 when next year's IVA
                    // parameters exist, the user is told that next year's prior-year credit was
                    // updated; the flag comes from OnDataChangedAnno.
                    if (this.Entity.Periodo == 12 && this.Entity.ValoriDefinitivi && this.Entity.LiquidazioneACredito && this.Entity.EsistonoParametriIvaAnnoSucc)
                    { this.ClientCommand.ShowUserMessage(new TextItem("Il Credito Anno precedente sui Parametri Iva dell'Anno {0} è stato aggiornato", -1, (this.Entity.Anno + 1).ToString())); }
                    break;
                default: break;
            }
        }

        protected override void OnAction(string action)
        {
            switch (action)
            {
                case "ApriPN":
                    this.ApriPrimaNotaLinked();
                    break;
                case "RicalcolaIva":
                    // When recalculation is blocked, a message naming the following year is shown
                    // instead of running the base recalculation.
                    if (this.Entity.BloccoRicalcoloDati)
                    {
                        string messUtente = string.Format("Non è possibile effettuare il ricalcolo dati in presenza di documenti ricevuti dopo il 16/01/{0} con competenza iva ultimo periodo del {1}", (this.Entity.Anno +1), this.Entity.Anno);
                        this.ClientCommand.ShowUserMessage(new TextItem(messUtente));
                    }
                    else
                    { base.OnAction(action); }
                    break;
                // Delete is routed to the unlock routine instead of the base action, the same as
                // SbloccaDefinitivo.
                case "Delete":
                    this.OnActionSbloccaDefinitivo();
                    break;
                case "SbloccaDefinitivo":
                    this.OnActionSbloccaDefinitivo();
                    break;
                case "DettaglioMargine":
                    this.ApriDettaglioMargine();
                    break;
                case "DettaglioCreditoMargine":
                    this.ApriDettaglioCreditoMargine();
                    break;
                default:
                    base.OnAction(action);
                    break;
            }
        }

        protected override LiquidazioneIva GetLiquidazioneIva(TipoCalcoloLiquidazione tipoCalcolo)
        {
            // The current variation rows are passed in, so the calculation includes the user's
            // variations.
            return AlbeTorContabilita.GetLiquidazioneIva(this.mServerCommand.AlbeTor, this.Entity.Anno,
                                                            this.Entity.TipoLiquidazioneIva, this.Entity.Periodo,
                                                            tipoCalcolo, Entity.VariazioniIvaRighe,
                                                            this.Entity.GestioneAttivitaSeparate);
        }

        protected override void GestisciControlDescriptor()
        {
            base.GestisciControlDescriptor();

            // A final settlement locks interest, the previous-period carry-over and credits.
            if (this.Entity.ValoriDefinitivi)
            {
                this.Interessi.IsReadOnly = true;
                this.RiportoPeriodoPrecedenteVisualizzato.IsReadOnly = true;
                this.CreditiModificabili.IsReadOnly = true;
            }
            else
            {
                // Interest is editable only for quarterly settlements that are not a credit; the
                // carry-over locks once the previous period is final.
                this.Interessi.IsReadOnly = !this.Entity.Trimestrale || this.Entity.LiquidazioneACredito;
                this.RiportoPeriodoPrecedenteVisualizzato.IsReadOnly = this.Entity.PeriodoPrecedenteDefinitivo;
                this.CreditiModificabili.IsReadOnly = !this.Entity.TotaleACredito;
            }
        }

        protected override void OnDataChangedAnno()
        {
            base.OnDataChangedAnno();
            // The period lookup stays locked until a year is set.
            this.PeriodoTabellato.IsReadOnly = this.Entity.Anno == 0;

            if (this.Entity.Anno != 0)
            {
                // Looks up the IVA parameters for Anno + 1; the resulting flag feeds the post-save
                // message in OnAfterAction.
                ParametriIva parametriIvaAnnoSucc = AlbeTorCommon.GetParametriIva(this.mServerCommand.AlbeTor, (short)(this.Entity.Anno + 1));
                this.Entity.EsistonoParametriIvaAnnoSucc = parametriIvaAnnoSucc.IsValid;
            }
        }

        private void ApriPrimaNotaLinked()
        {
            this.ClientCommand.ShowCard("PrimeNoteContabili", this.Entity.IdDocumentoCollegato);
        }

        protected override void OnActionSbloccaDefinitivo()
        {
            // With automatic registrations, unlocking is refused when the year of
            // DataCompetenzaContabile is closed or its accounting is closed.
            if (this.Entity.RegAutomaticheAbilitate)
            {
                Esercizio esercizio = AlbeTorCommon.GetEsercizio(this.mServerCommand.AlbeTor, (short)this.Entity.DataCompetenzaContabile.Year);
                if (esercizio.EsercizioChiuso)
                {
                    this.ClientCommand.ShowUserMessage(new MessageItem("Data di competenza in un esercizio già chiuso", -1, MessageType.Error));
                    return;
                }
                else if (esercizio.ContabilitaChiusa)
                {
                    this.ClientCommand.ShowUserMessage(new MessageItem("Data di competenza in un esercizio con contabilità già chiusa", -1, MessageType.Error));
                    return;
                }
            }

            // With recalculation blocked, the base unlock is skipped: ValoriDefinitivi is cleared
            // here, only ValoriNonModificabili opens, and the rows stay locked.
            if (this.Entity.BloccoRicalcoloDati)
            {
                if (this.Entity.RegAutomaticheAbilitate)
                {
                    this.ClientCommand.ShowUserMessage(new TextItem("La liquidazione iva è stata sbloccata, ma non verrà effettuato il ricalcolo dati. Eventuali registrazioni contabili collegate saranno cancellate."), UserMessageButton.OK);
                }
                else
                {
                    this.ClientCommand.ShowUserMessage(new TextItem("La liquidazione iva è stata sbloccata, ma non verrà effettuato il ricalcolo dati"), UserMessageButton.OK);
                }

                this.Entity.ValoriDefinitivi = false;
                this.ValoriNonModificabili.IsReadOnly = false;
                this.ValoriNonModificabiliAnnoPrec.IsReadOnly = true;
                this.VariazioniRighe.IsReadOnly = true;
            }
            else
            {
                base.OnActionSbloccaDefinitivo();
                // The rows then follow ValoriDefinitivi as the base unlock left it.
                this.VariazioniRighe.IsReadOnly = this.Entity.ValoriDefinitivi;
            }
        }

        protected override ImpostazioniLiquidazione ApriMascheraVersamenti()
        {
            // Builds the settings for the payments mask from the current year, period,
            // periodicity, rounded IVA and interest.
            return new ImpostazioniLiquidazione(this.Entity.Anno, this.Entity.Periodo, this.Entity.PeriodoTabellato, this.Entity.Trimestrale, this.Entity.IVALiquidazioneArrotondata, this.Entity.Interessi);
        }

        private void VariazioniRighe_BeforeDataEdit(BeforeDataEditArg arg)
        {
            VariazioniIvaRiga varIvaRiga = arg.CurrentItem as VariazioniIvaRiga;

            switch (arg.Property)
            {
                case "VariazioneDebito":
                    // Both checks run, and when both apply the nature message, assigned last, is
                    // the one kept; a debit is refused if a credit amount exists or the nature is
                    // Credit.
                    if (varIvaRiga.VariazioneCredito != 0)
                    {
                        arg.CancelMessage = new TextItem("Impossibile inserire un importo a Debito, in quanto già presente l'importo a Credito");
                    }
                    if (varIvaRiga.Natura == TipoNaturaVariazione.Credito)
                        arg.CancelMessage = new TextItem("Sezione importo incongruente con la natura della Variazione");
                    break;
                case "VariazioneCredito":
                    // Mirror of the debit case: a credit is refused if a debit amount exists or
                    // the nature is Debit.
                    if (varIvaRiga.VariazioneDebito != 0)
                    {
                        arg.CancelMessage = new TextItem("Impossibile inserire un importo a Credito, in quanto già presente l'importo a Debito");
                    }
                    if (varIvaRiga.Natura == TipoNaturaVariazione.Debito)
                        arg.CancelMessage = new TextItem("Sezione importo incongruente con la natura della Variazione");
                    break;
            }

        }

        private void VariazioniRighe_BeforeDelete(BeforeDeleteArg arg)
        {
            VariazioniIvaRiga varIvaRiga = arg.CurrentItem as VariazioniIvaRiga;
            // Records the credit only when this VP16 row matches the used prior-year credit and is
            // covered by the available credit; otherwise zero is stored so AfterDelete subtracts
            // nothing.
            if (varIvaRiga.CodiceVariazione == VP16 && this.Entity.CreditoAnnoPrecedenteUsato == varIvaRiga.VariazioneCredito 
                && this.Entity.CreditoAnnoPrecedente >= varIvaRiga.VariazioneCredito)
            {
                this.importoRigaVP16 = varIvaRiga.VariazioneCredito;
            }
            else
            { this.importoRigaVP16 = new decimal(); }
        }

        private void VariazioniRighe_AfterDelete(AfterDeleteArg arg)
        {
            // Recalculates, then removes the recorded amount from the used credit. Example: used
            // 500, a VP16 row of 500 deleted, so the used credit becomes 0; the field is then
            // reset.
            RicalcolaImportiIva();
            this.Entity.CreditoAnnoPrecedenteUsato = this.Entity.CreditoAnnoPrecedenteUsato - this.importoRigaVP16;
            this.importoRigaVP16 = new decimal();
        }

        private void EffettuaSceltaPeriodo()
        {
            // How the period is decoded depends on Trimestrale.
            this.Entity.Periodo = UtilityGestionale.DecodificaPeriodoTabellato(this.Entity.Trimestrale, this.Entity.PeriodoTabellato);

            // With both year and period set, a control calculation runs and the lookup locks. With
            // only a year, the user is asked to pick a period. With no year, both fields are reset
            // to 0.
            if (this.Entity.Periodo != 0 && this.Entity.Anno != 0)
            {
                this.RicalcolaLiquidazione(TipoCalcoloLiquidazione.ScritturaControllo);
                this.PeriodoTabellato.IsReadOnly = this.Entity.Periodo != 0;
            }
            else if (this.Entity.Anno != 0)
            {
                this.ClientCommand.ShowUserMessage(new TextItem("Selezionare il periodo", -1, "PeriodoTabellato"), UserMessageButton.OK);
            }
            else
            {
                this.Entity.PeriodoTabellato = 0;
                this.Entity.Periodo = 0;
                return;
            }
        }

        private void RicalcolaImportiIva()
        {
            // The entity recomputes its totals first, then the descriptors are refreshed, because
            // their read-only states depend on those totals.
            this.Entity.RicalcolaImportiIva();
            this.GestisciControlDescriptor();
        }

        private void CheckCreditoAnnoPrecedenteUsato(decimal oldValue)
        {
            MessageList messages = new MessageList();
            // Rejects a negative value, a value above the available prior-year credit, or a value
            // that, added to TotaleCreditoAnnoPrecUsato, exceeds it. Example: available 1000,
            // already used 700, new 400, so 1100 > 1000 is rejected and oldValue is restored.
            if (this.Entity.CreditoAnnoPrecedenteUsato < 0)
            {
                messages.Add(new MessageItem("Il credito utilizzato nel periodo non può essere negativo"));
            }
            else if (this.Entity.CreditoAnnoPrecedenteUsato > this.Entity.CreditoAnnoPrecedente || ((this.Entity.CreditoAnnoPrecedenteUsato + this.Entity.TotaleCreditoAnnoPrecUsato) > this.Entity.CreditoAnnoPrecedente))
            {
                messages.Add(new MessageItem("Il credito utilizzato nel periodo non può superare il credito dell'anno precedente"));
            }

            if (messages.HasErrors)
            {
                this.ClientCommand.ShowUserMessage(new TextItem("Errore"), messages);
                this.Entity.CreditoAnnoPrecedenteUsato = oldValue;
            }
        }

        private void ApriDettaglioMargine()
        {
            // Both detail masks receive only the period and year, and their result is ignored.
            var datiPassaggio = new DettaglioLiquidazioneParamEntity();
            datiPassaggio.Periodo = this.Entity.Periodo;
            datiPassaggio.Anno = this.Entity.Anno;
            this.ClientCommand.ShowModal<ResultEntity>("DettaglioIvaMargine", null, null, datiPassaggio, false);
        }

        private void ApriDettaglioCreditoMargine()
        {
            var datiPassaggio = new DettaglioLiquidazioneParamEntity();
            datiPassaggio.Periodo = this.Entity.Periodo;
            datiPassaggio.Anno = this.Entity.Anno;
            this.ClientCommand.ShowModal<ResultEntity>("DettaglioCreditoMargine", null, null, datiPassaggio, false);
        }
    }
}
