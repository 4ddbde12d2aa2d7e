/*
 * Drives a report parameter form that reloads RegistriBollati data for the chosen year, period,
 * register type and sectional, and locks or unlocks the final-print option and its related
 * controls from that data. OnInit sets up the lookups and their filters, OnDataLoaded applies the
 * first round of enabling rules, and OnDataChanged dispatches each edited field to a handler that
 * refreshes entity data before recomputing control states. The entity holds the shared state, and
 * mAbilitaAnteprima gates the preview actions. Before a preview, CheckDati validates the data and
 * may ask the user to confirm.
 */
using Pellarex.Common;
using Pellarex.Contabilita;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Factories;
using System;
using System.Collections.Generic;
using System.Linq;
namespace Pellarex.Contabilita
{
    public class RegistroIvaAlMargineGlobaleReportManager : UIManagerBase
    {
        /// <summary>
        /// Uses an "as" cast, so it yields null if mEntity is of another type.
        /// </summary>
        public RegistroIvaAlMargineGlobaleReportEntity Entity 
        {
            get { return mEntity as RegistroIvaAlMargineGlobaleReportEntity; }
        }
        /// <summary>
        /// Created in OnInit, and its AlbeTor is passed to every AlbeTorContabilita lookup, so no
        /// data handler can run before OnInit.
        /// </summary>
        protected ReportCommand mServerCommand;

        public RadiolistControlDescriptor Elaborazione { get; protected set; }
        public CodeControlDescriptor PeriodoTabellato { get; protected set; }
        public ComboControlDescriptor TipoReg { get; protected set; }
        public ControlDescriptor TuttiSezionali { get; protected set; }
        public CodeControlDescriptor Sezionale { get; protected set; }
        public CodeControlDescriptor RiepilogoMargini { get; protected set; }
        public ControlDescriptor IntestaRiepilogo { get; protected set; }
        public TextControlDescriptor NumerazionePagina { get; protected set; }
        public ControlDescriptor ConservazioneSostitutiva { get; protected set; }

        /// <summary>
        /// Cleared once a final-mode CheckDati succeeds, which blocks a second preview. Changes to
        /// year, period, sectional or processing mode set it again, and so does switching
        /// TuttiSezionali while in simulation.
        /// </summary>
        private bool mAbilitaAnteprima = true;


        public override void OnInit()
        {
            mServerCommand = CreateCommand<ReportCommand>();
            PeriodoTabellato.ViewName = "IvaPeriodi";
            PeriodoTabellato.BrowserFilter = PeriodoTabellato_BrowserFilter;
            Sezionale.ViewName = "SezionaliIva";
            // Hides seven register types, so the combo offers only the values left over.
            NascondiValoriTipoRegistro();
            Sezionale.BrowserFilter = Sezionale_BrowserFilter;
            // Starts read-only unless the module is licensed, and
            // DecidiAbilitazioneStampaDefinitiva recomputes it later.
            ConservazioneSostitutiva.IsReadOnly = !LicenseHelper.IsEnabled(ModuliGestionali.ConservazioneSostitutiva);
        }


        /// <summary>
        /// Limits the sectional lookup to numberings flagged RegIvaMargineGlobale for the entity's
        /// year. The register type is Corrispettivi when TipoRegistro is
        /// CorrispettiviFattureDifferite and Fatture otherwise.
        /// </summary>
        private void Sezionale_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity.TipoRegistro == TipoRegistro.CorrispettiviFattureDifferite)
            {
                arg.Filters.Add(new DataParameter("TipoRegistro", "TipoRegIva", null, DataType.Int, Operator.Equal, TipoRegistro.Corrispettivi));
            }
            else
            {
                arg.Filters.Add(new DataParameter("TipoRegistro", "TipoRegIva", null, DataType.Int, Operator.Equal, TipoRegistro.Fatture));
            }
            arg.Filters.Add(new DataParameter("SoloSezMargine", "RegIvaMargineGlobale", "COGNumerazioniIva", DataType.Boolean, Operator.Equal, true));
            arg.Filters.Add(new DataParameter("Anno", "Anno", null, DataType.Int, Operator.Equal, Entity.Anno));
        }

        /// <summary>
        /// Shows quarterly or monthly periods according to Entity.Trimestrale, which
        /// RiempiIvaTrimestrale sets from the year.
        /// </summary>
        private void PeriodoTabellato_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity.Trimestrale)
            {
                arg.Filters.Add(new DataParameter("TipoLiquidazione", "TipoLiquidazione", null, DataType.Int, Operator.Equal, TipoPeriodoLiquidazioneIva.Trimestrale));
            }
            else
            {
                arg.Filters.Add(new DataParameter("TipoLiquidazione", "TipoLiquidazione", null, DataType.Int, Operator.Equal, TipoPeriodoLiquidazioneIva.Mensile));
            }
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            // Heading and page numbering start locked, and ModificaTipoElaborazione unlocks the
            // heading only in final mode.
            IntestaRiepilogo.IsReadOnly = true;
            NumerazionePagina.IsReadOnly = true;
            AbilitazioniDaTipoRegistro();
            AbilitazioniDaTuttiSezionali();
            // Uses whatever RegistriBollatiEDI the entity already holds, because no reload happens
            // here.
            DecidiAbilitazioneStampaDefinitiva(Entity.RegistriBollatiEDI.AbilitaStampaDefinitiva);
        }

        /// <summary>
        /// PreviewNew additionally requires conservation to be off, so PreviewNew and Conservation
        /// are never allowed together. Export is refused once final mode is selected.
        /// </summary>
        protected override Boolean OnAllowAction(String action)
        {
            switch (action)
            {
                case "Preview":
                    return mAbilitaAnteprima;
                case "PreviewNew":
                    return mAbilitaAnteprima && !Entity.AbilitaConservazioneSostitutiva;
                case "Conservation":
                    return Entity.AbilitaConservazioneSostitutiva;
                case "Export":
                    return Entity.TipoElaborazione != TipoElaborazioneBollati.Definitiva;
                default:
                    return base.OnAllowAction(action);
            }
        }
        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);
            switch (e.Property)
            {
                case "Anno":
                    OnDataChanged_Anno();
                    mAbilitaAnteprima = true;
                    break;
                case "PeriodoTabellato":
                    OnDataChanged_Mese();
                    mAbilitaAnteprima = true;
                    break;
                case "TipoRegistro":
                    OnDataChanged_TipoRegistro();
                    break;
                case "SezionaleIva":
                    ImpostaRegistriBollati();
                    DecidiAbilitazioneStampaDefinitiva(Entity.RegistriBollatiEDI.AbilitaStampaDefinitiva);
                    // The new numbering continues from the previous period's pages. For example,
                    // 12 pages printed before gives a start page of 13.
                    Entity.NumeroPaginaIniziale = Entity.RegistriBollatiEDI.PagineRegIVAPeriodoPrec + 1;
                    mAbilitaAnteprima = true;
                    break;
                case "TuttiSezionali":
                    AbilitazioniDaTuttiSezionali();
                    ImpostaRegistriBollati();
                    DecidiAbilitazioneStampaDefinitiva(Entity.RegistriBollatiEDI.AbilitaStampaDefinitiva);
                    // Preview is re-enabled only in simulation, so a blocked final run stays
                    // blocked here.
                    if (Entity.TipoElaborazione == TipoElaborazioneBollati.Simulazione)
                    {
                        mAbilitaAnteprima = true;
                    }
                    // When SezionaleIva is empty, such as after AbilitazioniDaTuttiSezionali
                    // clears it, a lookup with a null sectional fetches the aggregate definitive
                    // flags that CheckDati reads in its all-sectionals branch.
                    if (string.IsNullOrWhiteSpace(Entity.SezionaleIva))
                    {
                        RegistriBollati rb = AlbeTorContabilita.GetRegistriBollati(mServerCommand.AlbeTor, Entity.Anno, Entity.Periodo, Entity.TipoRegistro, null, true);
                        if (rb != null && rb.IsValid)
                        {
                            Entity.PeriodoCorrenteDefinitivoTuttiSezionali = rb.PeriodoCorrenteDefinitivo;
                            Entity.PeriodoPrecedenteDefinitivoTuttiSezionali = rb.PeriodoPrecedenteDefinitivo;
                        }
                    }
                    break;
                case "IntestaBollato":
                    ImpostaNumeroPaginaIniziale();
                    // Page numbering is editable only while a heading is requested.
                    NumerazionePagina.IsReadOnly = !Entity.IntestaBollato;
                    break;
                case "TipoElaborazione":
                    ModificaTipoElaborazione();
                    mAbilitaAnteprima = true;
                    break;
                case "NumberOfPages":
                    if (Entity.TipoElaborazione == TipoElaborazioneBollati.Definitiva)
                    {
                        // This is the last page of the run. For example, start page 5 and 10 pages
                        // gives 5 - 1 + 10 = 14, which is passed with the current sectional.
                        int numIniz = Entity.NumeroPaginaIniziale - 1 + Entity.NumberOfPages;
                        AlbeTorContabilita.GetRegistriBollati(mServerCommand.AlbeTor, Entity.Anno, Entity.Periodo, Entity.TipoRegistro, Entity.SezionaleIva, numIniz);
                    }
                    break;
            }
        }

        private void NascondiValoriTipoRegistro()
        {
            TipoReg.HiddenValues.Add(TipoRegistro.Corrispettivi);
            TipoReg.HiddenValues.Add(TipoRegistro.Fatture);
            TipoReg.HiddenValues.Add(TipoRegistro.RegConIvaMist);
            TipoReg.HiddenValues.Add(TipoRegistro.RegPerSlavi);
            TipoReg.HiddenValues.Add(TipoRegistro.CorrispettiviRegGiorn);
            TipoReg.HiddenValues.Add(TipoRegistro.RegIvaAlMargine);
            TipoReg.HiddenValues.Add(TipoRegistro.CorrispettiviRegGiornSplit);
        }

        /// <summary>
        /// With all sectionals it passes an empty sectional and true, and with a single sectional
        /// it passes that code and false. When neither applies, the entity's register data is left
        /// unchanged.
        /// </summary>
        public void ImpostaRegistriBollati()
        {
            if (Entity.TuttiSezionali)
                Entity.SetRegistriBollati(AlbeTorContabilita.GetRegistriBollatiArray(mServerCommand.AlbeTor, Entity.Anno, Entity.Periodo, Entity.TipoRegistro, String.Empty, true));
            else if (!String.IsNullOrWhiteSpace(Entity.SezionaleIva))
                Entity.SetRegistriBollati(AlbeTorContabilita.GetRegistriBollatiArray(mServerCommand.AlbeTor, Entity.Anno, Entity.Periodo, Entity.TipoRegistro, Entity.SezionaleIva, false));
        }

        private void OnDataChanged_TuttiSezionali()
        {
            AbilitazioniDaTuttiSezionali();
            SetRegistriBollati();
        }

        /// <summary>
        /// Clearing the code when read-only keeps later lookups and filters from using a stale
        /// sectional.
        /// </summary>
        private void AbilitazioniDaTuttiSezionali()
        {
            Sezionale.IsReadOnly = Entity.TuttiSezionali;
            if (Sezionale.IsReadOnly)
            {
                Entity.SezionaleIva = String.Empty;
            }
        }

        /// <summary>
        /// Periodo 0 means no period has been decoded yet, so the reload and final-print check are
        /// skipped until one has.
        /// </summary>
        private void OnDataChanged_TipoRegistro()
        {
            AbilitazioniDaTipoRegistro();
            if (Entity.Periodo != 0)
            {
                SetRegistriBollati();
                DecidiAbilitazioneStampaDefinitiva(Entity.RegistriBollatiEDI.AbilitaStampaDefinitiva);
            }
        }
        /// <summary>
        /// CorrispettiviFattureDifferite does not allow the margin summary, so the flag is also
        /// forced off, not merely locked.
        /// </summary>
        private void AbilitazioniDaTipoRegistro()
        {
            if (Entity.TipoRegistro == TipoRegistro.CorrispettiviFattureDifferite)
            {
                RiepilogoMargini.IsReadOnly = true;
                Entity.StampaRiepilogoMargini = false;
            }
            else
                RiepilogoMargini.IsReadOnly = false;
        }

        /// <summary>
        /// If the year is missing from ParametriIvaTrimestrali, TryGetValue leaves
        /// periodoTrimestrale false and the period is decoded as monthly. A zero decoded period
        /// skips the reload.
        /// </summary>
        private void OnDataChanged_Mese()
        {
            Boolean periodoTrimestrale = false;
            if (Entity.PeriodoTabellato != 0 && Entity.Anno != 0)
            {
                Entity.ParametriIvaTrimestrali.TryGetValue(Entity.Anno, out periodoTrimestrale);
                Entity.Periodo = UtilityGestionale.DecodificaPeriodoTabellato(periodoTrimestrale, Entity.PeriodoTabellato);
                if (Entity.Periodo != 0)
                {
                    SetRegistriBollati();
                    DecidiAbilitazioneStampaDefinitiva(Entity.RegistriBollatiEDI.AbilitaStampaDefinitiva);
                    ImpostaNumeroPaginaIniziale();
                }
            }
        }

        /// <summary>
        /// Unlike ImpostaRegistriBollati, it passes SezionaleIva and TuttiSezionali exactly as they
        /// stand.
        /// </summary>
        private void SetRegistriBollati()
        {
            List<RegistriBollati> registriBollatiArray = AlbeTorContabilita.GetRegistriBollatiArray(mServerCommand.AlbeTor, Entity.Anno, Entity.Periodo, Entity.TipoRegistro, Entity.SezionaleIva, Entity.TuttiSezionali);
            Entity.SetRegistriBollati(registriBollatiArray);
        }


        /// <summary>
        /// Clearing ReadonlyValues first stops an earlier Definitiva lock from persisting. When
        /// final printing is not allowed, the method forces Simulazione and switches conservation
        /// off. It always ends by syncing the heading controls with the resulting mode.
        /// </summary>
        private void DecidiAbilitazioneStampaDefinitiva(Boolean abilitaStampaDefinitiva)
        {
            Elaborazione.ReadonlyValues.Clear();
            ConservazioneSostitutiva.IsReadOnly = !LicenseHelper.IsEnabled(ModuliGestionali.ConservazioneSostitutiva);

            if (!abilitaStampaDefinitiva)
            {
                Entity.TipoElaborazione = TipoElaborazioneBollati.Simulazione;
                Elaborazione.ReadonlyValues.Add(TipoElaborazioneBollati.Definitiva);
                Entity.AbilitaConservazioneSostitutiva = false;
                ConservazioneSostitutiva.IsReadOnly = true;
            }
            else
            {
                Elaborazione.ReadonlyValues.Remove(TipoElaborazioneBollati.Definitiva);
            }
            ModificaTipoElaborazione();
        }

        protected override MessageList OnBeforeAction(String action)
        {
            switch (action)
            {
                case "Preview":
                    return CheckDati();
                case "PreviewNew":
                    // Conservation is locked before validation, so it can't be toggled while the
                    // new preview runs.
                    ConservazioneSostitutiva.IsReadOnly = true;
                    return CheckDati();
                default:
                    return base.OnBeforeAction(action);
            }
        }

        /// <summary>
        /// Returns the messages that stop the action, and an empty list lets it proceed. With no
        /// loaded registers it returns at once. In final mode, a single sectional checks its own
        /// previous-period flag, while all sectionals first warn if the current period is already
        /// partly final.
        /// </summary>
        private MessageList CheckDati()
        {
            MessageList ml = new MessageList();
            if (Entity.RegistriBollatiEDIArray.Count == 0)
            {
                ml.Add(new MessageItem("Operazione non possibile mancano i sezionali iva", -1, MessageType.Warning));
                return ml;
            }

            if (Entity.TipoElaborazione == TipoElaborazioneBollati.Definitiva)
            {
                if (!string.IsNullOrWhiteSpace(Entity.SezionaleIva))
                {
                    // Because of the short-circuit, the yes/no prompt appears only when the
                    // previous period is not final.
                    if (!Entity.RegistriBollatiEDI.PeriodoPrecedenteDefinitivo
                        && this.ClientCommand.ShowUserMessage(new TextItem("I bollati per il periodo precedente non sono stati stampati in definitivo. Si desidera continuare?", -1), UserMessageButton.YesNo) == UserMessageResult.No)
                    {
                        ml.Add(new MessageItem("Operazione interrotta dall'utente", -1, MessageType.Warning));
                    }
                }
                else
                {
                    if (Entity.PeriodoCorrenteDefinitivoTuttiSezionali)
                    {
                        ml.Add(new MessageItem("Alcuni bollati per il periodo corrente sono stati stampati in definitivo", -1, MessageType.Warning));
                    }
                    if (!Entity.PeriodoPrecedenteDefinitivoTuttiSezionali
                        && this.ClientCommand.ShowUserMessage(new TextItem("Alcuni bollati per il periodo precedente non sono stati stampati in definitivo. Si desidera continuare?", -1), UserMessageButton.YesNo) == UserMessageResult.No)
                    {
                        ml.Add(new MessageItem("Operazione interrotta dall'utente", -1, MessageType.Warning));
                    }
                }
                // On success it shows the final-mode notice, then locks Definitiva and disables
                // preview, so the same final run can't be launched twice from this form.
                if (!ml.HasErrors)
                {
                    this.ClientCommand.ShowUserMessage(new TextItem("Si sta lanciando la stampa in modalità definitiva. Il periodo verrà reso definitivo. Si ricorda di procedere alla stampa su carta premendo il pulsante Stampa dall'anteprima dei dati", -1));
                    Elaborazione.ReadonlyValues.Add(TipoElaborazioneBollati.Definitiva);
                    mAbilitaAnteprima = false;
                }

            }

            return ml;
        }



        /// <summary>
        /// Resets period and tabulated period, so ImpostaNumeroPaginaIniziale then sets the start
        /// page to 0.
        /// </summary>
        protected void OnDataChanged_Anno()
        {
            if (Entity.Anno != 0)
            {
                Entity.Periodo = 0;
                Entity.PeriodoTabellato = 0;
                RiempiIvaTrimestrale();
                SetRegistriBollati();
                ImpostaNumeroPaginaIniziale();
            }
            else
            {
                var ml = new MessageList();
                ml.Add(new MessageItem("Inserire un anno valido", -1, "Anno"));
                this.ClientCommand.ShowUserMessage(new TextItem("Attenzione", -1), ml);
            }

        }

        /// <summary>
        /// A year without IVA parameters is reported and reset to 0.
        /// </summary>
        private void RiempiIvaTrimestrale()
        {
            Boolean periodoTrimestrale;
            if (Entity.ParametriIvaTrimestrali.TryGetValue(Entity.Anno, out periodoTrimestrale))
            {
                Entity.Trimestrale = periodoTrimestrale;
            }
            else
            {
                var ml = new MessageList();
                ml.Add(new MessageItem("Non esistono i parametri iva per l'anno selezionato", -1, "Anno"));
                this.ClientCommand.ShowUserMessage(new TextItem("Attenzione", -1), ml);
                Entity.Anno = 0;
            }
        }

        /// <summary>
        /// With all sectionals it takes the highest previous page count plus one. For example,
        /// counts 8 and 15 give 16. LINQ Max throws if RegistriBollatiEDIArray is empty.
        /// </summary>
        private void SettaMaxNumeroPagina()
        {
            if (Entity.TuttiSezionali)
                Entity.NumeroPaginaIniziale = Entity.RegistriBollatiEDIArray.Select(a => a.PagineRegIVAPeriodoPrec).Max() + 1;
            else
                Entity.NumeroPaginaIniziale = Entity.RegistriBollatiEDI.PagineRegIVAPeriodoPrec + 1;
        }

        /// <summary>
        /// The start page is 0 whenever no period is set or no heading is requested.
        /// </summary>
        private void ImpostaNumeroPaginaIniziale()
        {
            if (Entity.Periodo != 0)
            {
                if (!Entity.IntestaBollato)
                {
                    Entity.NumeroPaginaIniziale = 0;
                    return;
                }
                SettaMaxNumeroPagina();
            }
            else
                Entity.NumeroPaginaIniziale = 0;
        }
        /// <summary>
        /// Final mode unlocks only the heading, and numbering waits for IntestaBollato. Any other
        /// mode locks both and clears IntestaBollato.
        /// </summary>
        private void ModificaTipoElaborazione()
        {
            if (Entity.TipoElaborazione == TipoElaborazioneBollati.Definitiva)
            {
                this.IntestaRiepilogo.IsReadOnly = false;
            }
            else
            {
                this.IntestaRiepilogo.IsReadOnly = true;
                this.NumerazionePagina.IsReadOnly = true;
                Entity.IntestaBollato = false;
            }
        }
    }
}
