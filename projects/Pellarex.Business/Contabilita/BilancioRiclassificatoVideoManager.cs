/*
 * Drives the video screen for a reclassified balance sheet. It switches which result container and
 * which comparison columns are visible, and keeps the period dates and their read-only flags in
 * step with the chosen reclassification, the detail flag and the infrannual flag. Server lookups,
 * Refresh and the Excel export all go through mServerCommand, which OnInit creates, so OnInit must
 * run before any data or action handler. Refresh stores the returned table in Entity.Bilancio. The
 * row picked in ListBilancioDettaglio seeds the account-card reports and views opened from the
 * context menu.
 */
using System.Diagnostics;
using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Contabilita
{
    // Richiama i comandi per il Bilancio riclassificato
    public class BilancioRiclassificatoVideoManager : UIManagerBase
    {
        #region Fields

        /// <summary>
        /// Command used for every server call on this screen: reclassification and exercise
        /// lookups, Refresh and EsportaExcel. It stays null until OnInit assigns it.
        /// </summary>
        protected DataViewCommand mServerCommand = null;

        #endregion Fields

        #region Properties

        /// <summary>
        /// Typed view of the base entity that returns null when mEntity is another type, so every
        /// handler here relies on the screen being bound to a BilancioRiclassificatoVideoEntity.
        /// </summary>
        public new BilancioRiclassificatoVideoEntity Entity
        {
            get { return mEntity as BilancioRiclassificatoVideoEntity; }
        }

        public ListViewControlDescriptor ListBilancio { get; protected set; }
        public ListViewControlDescriptor ListBilancioDettaglio { get; protected set; }
        /// <summary>
        /// The two prior-exercise date controls become editable only when the selected
        /// reclassification is comparative, and DataInizioEsercizioPrecedente has further
        /// conditions in ImpostaInfrannuale.
        /// </summary>
        public ControlDescriptor DateEsercizioPrecedente { get; protected set; }
        public ChecklistControlDescriptor TipoPrimeNote { get; protected set; }
        public ControlDescriptor DataInizioPeriodo { get; protected set; }
        public ControlDescriptor DataInizioEsercizioPrecedente { get; protected set; }
        #endregion Properties

        #region Methods

        public override void OnInit()
        {
            mServerCommand = this.CreateCommand<DataViewCommand>();
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            // Le date esercizio precedente che "di solito" sono sempre in sola lettura ma che possono essere disabilitate in fase di "onDataChanged" devono essere in sola lettura per default
            DateEsercizioPrecedente.IsReadOnly = true;
            DataInizioEsercizioPrecedente.IsReadOnly = true;
            // Se il report è impostato sul dettaglio conto gli risultati e il suo dettaglio devono essere rovesciati per essere visualizzate correttamente
            if (Entity.DettaglioConti == true)
            {
                // In detail mode the summary container Risultati is hidden, and the else branch
                // hides RisultatiDettaglio instead.
                this.DynamicContainers.HiddenContainers.Remove("RisultatiDettaglio");
                this.DynamicContainers.HiddenContainers.Add("Risultati");
            }
            else
            {
                this.DynamicContainers.HiddenContainers.Remove("Risultati");
                this.DynamicContainers.HiddenContainers.Add("RisultatiDettaglio");
            }

            // Nascondo il container di Dettaglio perchè ogni volta che visualizzo in anteprima il container genera un postBack
            // Andando a visualizzare il dettaglio corretto impostiamo a priori qual'è che visualizziamo
            this.DynamicContainers.HiddenContainers.Add("RisultatiDettaglio");

            // Whatever the branch above did, RisultatiDettaglio is added to the hidden list again,
            // and with DettaglioConti true Risultati is hidden as well. The two comparison columns
            // start hidden and are shown again only by OnAfterAction after a Refresh of a
            // comparative reclassification.
            ListBilancio.HiddenColumns.Add("EsercizioPrecedente");
            ListBilancio.HiddenColumns.Add("SaldoAnnoPrecedente");

            // Risetting default dei valori nascosti
            TipoPrimeNote.HiddenValues.Clear();
            // Clearing first means a PrimeNoteProvvisorie choice hidden on an earlier load does
            // not stay hidden once the module is licensed. Without the license it is hidden again.
            if (!LicenseHelper.IsEnabled(ModuliGestionali.PrimeNoteProvvisorie))
            {
                TipoPrimeNote.HiddenValues.Add("PrimeNoteProvvisorie");
            }

            // E' indipendente dagli altri parametri per poter mantenere le impostazioni di date
            ImpostaInfrannuale();
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            // Each case reacts to one entity property, and any property not listed here gets only
            // the base handling.
            switch (e.Property)
            {
                case "IdBilancioRiclassificato":
                    // Prima di rieseguire il refresh formattiamo le date a seconda del caso
                    Common.RiclassificazioneBilancio riclass = AlbeTorCommon.GetRiclassificazioneBilancio(mServerCommand.AlbeTor, Entity.IdBilancioRiclassificato);
                    // With an invalid lookup, SetBilancio and both read-only changes are skipped
                    // and the previous flags stay, but ImpostaDate below still runs.
                    if (riclass.IsValid)
                    {
                        // The flags below read Comparato from Entity.RiclassificazioneBilancioEDI,
                        // not from riclass, and they do so after SetBilancio has run.
                        Entity.SetBilancio(riclass);
                        
                        // Le date esercizio precedente possono essere modificate se il bilancio è comparato
                        DateEsercizioPrecedente.IsReadOnly = !Entity.RiclassificazioneBilancioEDI.Comparato;
                        DataInizioEsercizioPrecedente.IsReadOnly = !Entity.RiclassificazioneBilancioEDI.Comparato;
                    }

                    // Siccome la modifica del bilancio riclassificato influenza le date è necessario impostare anche quelle
                    Entity.ImpostaDate();

                    break;
                case "DettaglioConti":
                    // The break inside this branch leaves the case early, so ImpostaDate below
                    // runs only when detail mode is switched off.
                    if (Entity.DettaglioConti == true)
                    {
                        this.DynamicContainers.HiddenContainers.Remove("RisultatiDettaglio");
                        this.DynamicContainers.HiddenContainers.Add("Risultati");
                        break;
                    }
                    else
                    {
                        this.DynamicContainers.HiddenContainers.Remove("Risultati");
                        this.DynamicContainers.HiddenContainers.Add("RisultatiDettaglio");

                        // The reclassification is looked up again only when detail mode is off, to
                        // restore the prior-exercise flags. Here the start date also stays
                        // read-only in infrannual mode, which gives the same value as
                        // ImpostaInfrannuale because DettaglioConti is false.
                        riclass = AlbeTorCommon.GetRiclassificazioneBilancio(mServerCommand.AlbeTor, Entity.IdBilancioRiclassificato);
                        if (riclass.IsValid)
                        {
                            // Le date esercizio precedente possono essere modificate se il bilancio è comparato
                            DateEsercizioPrecedente.IsReadOnly = !Entity.RiclassificazioneBilancioEDI.Comparato;
                            DataInizioEsercizioPrecedente.IsReadOnly = Entity.Infrannuale || !Entity.RiclassificazioneBilancioEDI.Comparato;
                        }
                    }

                    // Siccome la modifica del bilancio riclassificato influenza le date è necessario impostare anche quelle
                    Entity.ImpostaDate();
                    break;
                case "DataCompetenzaECAl":
                    // In infrannual mode the start date follows the end date: it becomes the
                    // DataInizio of the exercise that GetEsercizio returns for the new end date.
                    if (Entity.Infrannuale)
                    {
                        Entity.DataCompetenzaECDal = AlbeTorCommon.GetEsercizio(mServerCommand.AlbeTor, Entity.DataCompetenzaECAl).DataInizio;
                    }
                    
                    Entity.ImpostaDate();
                    break;
                case "DataCompetenzaECDal":
                    // The exercise returned for the new start date is passed to SetEsercizio
                    // before ImpostaDate recalculates the dependent dates.
                    Esercizio curEsercizio = AlbeTorCommon.GetEsercizio(mServerCommand.AlbeTor, Entity.DataCompetenzaECDal);
                    Entity.SetEsercizio(curEsercizio);

                    Entity.ImpostaDate();
                    break;
                // Toggling the flag only re-runs ImpostaInfrannuale, which calls ImpostaDate
                // itself when the flag is on.
                case "Infrannuale":
                    ImpostaInfrannuale();
                    break;
            }
        }

        protected override bool OnAllowAction(string action)
        {
            switch (action)
            {
                case "EsportaExcel":
                    // Export is allowed only while IdBilancioRiclassificato is non-zero, and every
                    // other action is left to the base class.
                    return Entity.IdBilancioRiclassificato != 0;
            }

            return base.OnAllowAction(action);
        }

        protected override MessageList OnBeforeAction(string action)
        {
            // The list stays empty except for EsportaExcel with a blank or whitespace path, where
            // one error bound to the PercorsoFile field is added.
            MessageList messages = new MessageList();

            switch (action)
            {
                case "EsportaExcel":
                    // Devo comunque chiedere il percorso per l'esportazione
                    if (string.IsNullOrWhiteSpace(Entity.PercorsoFile))
                    {
                        messages.Add(new MessageItem("Impostare il nome file", -1, "PercorsoFile", MessageType.Error));
                    }
                    break;
            }

            return messages;
        }

        protected override void OnAfterAction(string action)
        {
            base.OnAfterAction(action);

            switch (action)
            {
                // After a Refresh the two comparison columns are shown for a comparative
                // reclassification and hidden otherwise, which undoes or confirms the default
                // hiding done in OnDataLoaded.
                case "Refresh":
                    // Se non devo visualizzare la colonna bilancio dobbiamo nasconderla
                    if (Entity.RiclassificazioneBilancioEDI.Comparato == true)
                    {
                        ListBilancio.HiddenColumns.Remove("EsercizioPrecedente");
                        ListBilancio.HiddenColumns.Remove("SaldoAnnoPrecedente");
                    }
                    else
                    {
                        ListBilancio.HiddenColumns.Add("EsercizioPrecedente");
                        ListBilancio.HiddenColumns.Add("SaldoAnnoPrecedente");
                    }
                    break;
            }
        }

        protected override void OnAction(string action)
        {
            ResultEntity result;
            RigaContiBilancioRiclassificatoVideoEntity rc;

            switch (action)
            {
                case "EsportaExcel":
                    // The result is written only when it carries no messages and is a
                    // BinaryResultEntity. A null result, a result with messages or a non-binary
                    // result ends the case without any feedback.
                    result = mServerCommand.ExecuteAction(action, Entity);

                    if (result != null && !result.HasMessages)
                    {
                        // Accettiamo il file e apriamo il documento Excel
                        BinaryResultEntity resultTable = result as BinaryResultEntity;

                        if (resultTable != null && !string.IsNullOrWhiteSpace(Entity.PercorsoFile))
                        {
                            // The bytes are written to PercorsoFile first, and that same path is
                            // then passed to Process.Start.
                            resultTable.BytesToFile(Entity.PercorsoFile);
                            Process.Start(Entity.PercorsoFile);
                        }
                    }
                    break;
                case "EsportaBilancio":
                    // Opens the RiclassificazioneBilancioPeriodo modal seeded with this screen's
                    // start and end dates. The entity it returns is not used here.
                    RiclassificazioneBilancioPeriodoParamEntity param = new RiclassificazioneBilancioPeriodoParamEntity();
                    param.DataInizio = Entity.DataCompetenzaECDal;
                    param.DataFine = Entity.DataCompetenzaECAl;
                    ClientCommand.ShowModal<RiclassificazioneBilancioPeriodoEntity>("RiclassificazioneBilancioPeriodo", null, null, param, false);
                    break;
                case "Refresh":
                    EseguiComando(action);
                    break;
                case "CMStampaSchedaContabile":
                    // The context-menu cases work on the current row of the detail list. With no
                    // row, or a row of another type, the case does nothing.
                    rc = ListBilancioDettaglio.CurrentItem as RigaContiBilancioRiclassificatoVideoEntity;
                    if (rc == null) break;
                    // The report filter covers only the row's account, since ContoDal equals
                    // ContoAl, over the same period and prime-note types as this screen.
                    SchedaContabileEntity sc = mServerCommand.GetEntity<SchedaContabileEntity>("RptSchedaContabile");
                    sc.ContoDal = rc.Conto;
                    sc.ContoAl = rc.Conto;
                    sc.DataCompetenzaDal = Entity.DataCompetenzaECDal;
                    sc.DataCompetenzaAl = Entity.DataCompetenzaECAl;
                    sc.PrimeNoteProvvisorie = Entity.PrimeNoteProvvisorie;
                    sc.PrimeNoteDefinitive = Entity.PrimeNoteDefinitive;
                    sc.DettaglioCliFor = false;

                    // per avere tutte le controparti devo resettare filtro
                    sc.IdAnagrafica = 0;
                    sc.TipoAnagrafica = TipoAnagraficaOperativa.Nessuna;

                    ClientCommand.ShowReport("RptSchedaContabile", sc);
                    break;
                case "CMStampaSchedaContabileCliFor":
                    rc = ListBilancioDettaglio.CurrentItem as RigaContiBilancioRiclassificatoVideoEntity;
                    if (rc == null) break;
                    sc = mServerCommand.GetEntity<SchedaContabileEntity>("RptSchedaContabile");
                    sc.ContoDal = rc.Conto;
                    sc.ContoAl = rc.Conto;
                    sc.DataCompetenzaDal = Entity.DataCompetenzaECDal;
                    sc.DataCompetenzaAl = Entity.DataCompetenzaECAl;
                    sc.PrimeNoteProvvisorie = Entity.PrimeNoteProvvisorie;
                    sc.PrimeNoteDefinitive = Entity.PrimeNoteDefinitive;
                    // This case differs from CMStampaSchedaContabile only in turning
                    // DettaglioCliFor on.
                    sc.DettaglioCliFor = true;

                    // per avere tutte le controparti devo resettare filtro
                    sc.IdAnagrafica = 0;
                    sc.TipoAnagrafica = TipoAnagraficaOperativa.Nessuna;

                    ClientCommand.ShowReport("RptSchedaContabile", sc);
                    break;
                case "CMSchedaContabileVideo":
                    rc = ListBilancioDettaglio.CurrentItem as RigaContiBilancioRiclassificatoVideoEntity;
                    if (rc == null) break;
                    // Opens the same one-account filter as an on-screen data view instead of a
                    // printed report.
                    SchedaContabileVideoEntity sv = mServerCommand.GetEntity<SchedaContabileVideoEntity>("ScContabileVideo");
                    sv.ContoDal = rc.Conto;
                    sv.ContoAl = rc.Conto;
                    sv.DataCompetenzaDal = Entity.DataCompetenzaECDal;
                    sv.DataCompetenzaAl = Entity.DataCompetenzaECAl;
                    sv.PrimeNoteProvvisorie = Entity.PrimeNoteProvvisorie;
                    sv.PrimeNoteDefinitive = Entity.PrimeNoteDefinitive;

                    // per avere tutte le controparti devo resettare filtro
                    sv.IdAnagrafica = 0;
                    sv.TipoAnagrafica = TipoAnagraficaOperativa.Nessuna;

                    ClientCommand.ShowDataView("ScContabileVideo", sv);
                    break;
                case "CMSchedaContabileVideoCliFor":
                    rc = ListBilancioDettaglio.CurrentItem as RigaContiBilancioRiclassificatoVideoEntity;
                    if (rc == null) break;
                    sv = mServerCommand.GetEntity<SchedaContabileVideoEntity>("ScContabileVideo");
                    sv.ContoDal = rc.Conto;
                    sv.ContoAl = rc.Conto;
                    sv.DataCompetenzaDal = Entity.DataCompetenzaECDal;
                    sv.DataCompetenzaAl = Entity.DataCompetenzaECAl;
                    sv.PrimeNoteProvvisorie = Entity.PrimeNoteProvvisorie;
                    sv.PrimeNoteDefinitive = Entity.PrimeNoteDefinitive;

                    // per avere tutte le controparti devo resettare filtro
                    sv.IdAnagrafica = 0;
                    sv.TipoAnagrafica = TipoAnagraficaOperativa.Nessuna;

                    ClientCommand.ShowDataView("ScContabileVideo", sv);
                    break;
            }
        }
        /// <summary>
        /// Copies the selected reclassification into IdBilancioRefresh just before the server
        /// Refresh, so the entity sent carries the id in both properties.
        /// </summary>
        private void EseguiComando(string actionName)
        {
            Entity.IdBilancioRefresh = Entity.IdBilancioRiclassificato;

            ResultEntity result = mServerCommand.ExecuteAction(actionName, Entity);

            EseguiComandoRisultati(result);
        }
        /// <summary>
        /// Entity.Bilancio is replaced by the BilancioRiclassificato table only when the message
        /// list has no errors. On errors the previously shown data stays.
        /// </summary>
        private void EseguiComandoRisultati(ResultEntity result)
        {
            if (!result.MessageList.HasErrors)
            {
                Entity.Bilancio = result.Data.Get<TempTable1N>("BilancioRiclassificato");
            }
        }

        /// <summary>
        /// The period start becomes read-only in infrannual mode. The prior-exercise start is
        /// editable only when the period is not infrannual, the reclassification is comparative and
        /// detail mode is off. With the flag on, the start resets to the DataInizio of the exercise
        /// returned for the end date, the end date goes through DateUtility.UltimoGiornoMese, and
        /// ImpostaDate recalculates the rest. Turning the flag off leaves the dates as they are.
        /// </summary>
        private void ImpostaInfrannuale()
        {
            DataInizioPeriodo.IsReadOnly = Entity.Infrannuale;
            DataInizioEsercizioPrecedente.IsReadOnly = Entity.Infrannuale || !Entity.RiclassificazioneBilancioEDI.Comparato || Entity.DettaglioConti;
            if (Entity.Infrannuale)
            {
                Entity.DataCompetenzaECDal = AlbeTorCommon.GetEsercizio(mServerCommand.AlbeTor, Entity.DataCompetenzaECAl).DataInizio;
                Entity.DataCompetenzaECAl = DateUtility.UltimoGiornoMese(Entity.DataCompetenzaECAl);
                Entity.ImpostaDate();
            }
        }
        #endregion

    }
}
