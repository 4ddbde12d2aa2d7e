/*
 * Drives a report form for the single RegIvaAlMargine register. A year change reads its quarterly
 * setting from AlbeTorCommon.GetParametriIva, and a period change decodes the period and loads
 * RegistriBollati before allowing or forcing off final mode. Processing mode cascades to the
 * heading and numbering controls, and leaving final mode clears the heading flag and start page.
 * Before Export or Preview, CheckDati may ask for confirmation when the previous period was not
 * printed in final mode.
 */
using Pellarex.Common;
using Pellarex.Contabilita;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;
using System;

namespace Pellarex.Contabilita
{
    public class RegistroIvaAlMargineReportManager : UIManagerBase
    {
        public RegistroIvaAlMargineReportEntity Entity 
        {
            get { return mEntity as RegistroIvaAlMargineReportEntity; }
        }
        protected ReportCommand mServerCommand;

        public ControlDescriptor IntestaBollato{ get; protected set; }
        public ControlDescriptor NumerazionePagina { get; protected set; }
        public RadiolistControlDescriptor Elaborazione { get; protected set; }
        public CodeControlDescriptor PeriodoTabellato { get; protected set; }
        public ControlDescriptor ConservazioneSostitutiva { get; protected set; }


        public override void OnInit()
        {
            mServerCommand = CreateCommand<ReportCommand>();
            PeriodoTabellato.ViewName = "IvaPeriodi";
            PeriodoTabellato.BrowserFilter = PeriodoTabellato_BrowserFilter;
            // Heading and numbering stay locked until ModificaTipoElaborazione runs with final
            // mode.
            IntestaBollato.IsReadOnly = true;
            NumerazionePagina.IsReadOnly = true;
            ConservazioneSostitutiva.IsReadOnly = !LicenseHelper.IsEnabled(ModuliGestionali.ConservazioneSostitutiva);
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
        }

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

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);
            switch (e.Property)
            {
                case "Anno":
                    OnDataChangedAnno();
                    break;
                case "PeriodoTabellato":
                    OnDataChangedMese();
                    break;
                case "TipoElaborazione":
                    ModificaTipoElaborazione(Entity.TipoElaborazione == TipoElaborazioneBollati.Definitiva);
                    break;
                case "IntestaBollato":
                    // Requesting a heading unlocks numbering and runs the entity's period check,
                    // showing any messages as a warning. Turning it off relocks numbering and
                    // resets the start page to 0.
                    if (Entity.IntestaBollato)
                    {                        
                        NumerazionePagina.IsReadOnly = false;

                        MessageList ml = Entity.ControllaValiditaPeriodo();
                        if (!ml.IsEmpty)
                        {
                            this.ClientCommand.ShowUserMessage(new TextItem("Attenzione!", -1), ml);
                        }
                    }
                    else
                    {
                        NumerazionePagina.IsReadOnly = true;
                        Entity.NumeroPaginaIniziale = 0;
                    }
                    break;
            }
        }

        /// <summary>
        /// PreviewNew and Conservation depend on the same flag in opposite ways, so exactly one of
        /// them is allowed.
        /// </summary>
        protected override bool OnAllowAction(String action)
        {
            switch (action)
            {
                case "PreviewNew":
                    return !Entity.AbilitaConservazioneSostitutiva;
                case "Conservation":
                    return Entity.AbilitaConservazioneSostitutiva;
                default:
                    return base.OnAllowAction(action);
            }
        }
        
        /// <summary>
        /// Export and Preview share the same validation, and PreviewNew also locks conservation
        /// first.
        /// </summary>
        protected override MessageList OnBeforeAction(String action)
        {
            switch (action)
            {
                case "Export":
                case "Preview":
                    return CheckDati();
                case "PreviewNew":
                    ConservazioneSostitutiva.IsReadOnly = true;
                    return CheckDati();
                default:
                    return base.OnBeforeAction(action);
            }
        }

        /// <summary>
        /// Only final mode is validated. If the previous period is not final and the user answers
        /// No, it adds a warning. If the list is empty, it shows the final-mode notice.
        /// </summary>
        private MessageList CheckDati()
        {
            MessageList ml = new MessageList();
            if (Entity.TipoElaborazione == TipoElaborazioneBollati.Definitiva)
            {
                if (!Entity.RegistriBollatiEDI.RegIvaAlMargineStampatoPrecedente
                    && this.ClientCommand.ShowUserMessage(new TextItem("Il Registro Iva Al Margine del periodo precedente non è stato ancora stampato in definitivo. Effettuare comunque la stampa?", -1), UserMessageButton.YesNo) == UserMessageResult.No)
                {
                    ml.Add(new MessageItem("Operazione interrotta dall'utente", -1, MessageType.Warning));
                }
                if (ml.IsEmpty)
                {
                    this.ClientCommand.ShowUserMessage(new TextItem("Si sta lanciando la stampa in modalità definitiva. Il periodo verrà reso definitivo. Si ricorda di procedere alla stampa su carta premendo il pulsante Stampa dall'anteprima dei dati", -1));
                }
            }
            return ml;
        }

        private void OnDataChangedMese()
        {
            // Decodes with Entity.Trimestrale as set by RiempiIvaTrimestrale for the current year.
            Entity.Periodo = UtilityGestionale.DecodificaPeriodoTabellato(Entity.Trimestrale, Entity.PeriodoTabellato);

            // When the period decodes to 0, EffettuaSceltaPeriodo prompts for it and the
            // processing mode is left untouched.
            if (EffettuaSceltaPeriodo())
            {
                DecidiAbilitazioneStampaDefinitiva(Entity.AbilitaStampaDefinitiva);
            }
        }
        /// <summary>
        /// Receives Entity.AbilitaStampaDefinitiva. When final printing is allowed it keeps the
        /// current mode and syncs the controls. Otherwise it forces Simulazione, locks Definitiva,
        /// disables conservation and clears the heading settings.
        /// </summary>
        private void DecidiAbilitazioneStampaDefinitiva(Boolean periodoDefinitivo)
        {
            Elaborazione.ReadonlyValues.Clear();
            ConservazioneSostitutiva.IsReadOnly = !LicenseHelper.IsEnabled(ModuliGestionali.ConservazioneSostitutiva);

            if (!periodoDefinitivo)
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
            if (periodoDefinitivo)
            {
                ModificaTipoElaborazione(Entity.TipoElaborazione == TipoElaborazioneBollati.Definitiva);
                return;
            }
            ModificaTipoElaborazione(false);

        }
        private void ModificaTipoElaborazione(Boolean definitiva)
        {
            if (definitiva)
            {
                this.IntestaBollato.IsReadOnly = false;
            }
            else
            {
                this.IntestaBollato.IsReadOnly = true;
                Entity.IntestaBollato = false;
                this.NumerazionePagina.IsReadOnly = true;
                Entity.NumeroPaginaIniziale = 0;
            }
        }

        /// <summary>
        /// Returns true only with a nonzero period, after loading the register for the year and
        /// period and copying its AbilitaStampaDefinitiva onto the entity.
        /// </summary>
        private Boolean EffettuaSceltaPeriodo()
        {
            if (Entity.Periodo != 0)
            {
                RegistriBollati registriBollati = AlbeTorContabilita.GetRegistriBollati(mServerCommand.AlbeTor, Entity.Anno, Entity.Periodo, TipoRegistro.RegIvaAlMargine);
                Entity.SetRegistriBollati(registriBollati);
                Entity.AbilitaStampaDefinitiva = registriBollati.AbilitaStampaDefinitiva;
                return true;
            }
            this.ClientCommand.ShowUserMessage(new TextItem("Selezionare il periodo", -1, "DecodificaMese"));
            return false;
        }

        /// <summary>
        /// A nonzero year resets both period fields, so a period must be chosen again before final
        /// mode can be evaluated.
        /// </summary>
        protected void OnDataChangedAnno()
        {
            if (Entity.Anno != 0)
            {
                Entity.Periodo = 0;
                Entity.PeriodoTabellato = 0;
                RiempiIvaTrimestrale();
            }
            else
            {
                var ml = new MessageList();
                ml.Add(new MessageItem("Inserire un anno valido", -1, "Anno"));
                this.ClientCommand.ShowUserMessage(new TextItem("Attenzione", -1), ml);
            }

        }

        /// <summary>
        /// Reads the parameters from the server on each call. A missing record warns and resets
        /// Anno to 0.
        /// </summary>
        private void RiempiIvaTrimestrale()
        {
            ParametriIva parametriIva = AlbeTorCommon.GetParametriIva(mServerCommand.AlbeTor, Entity.Anno);
            if (parametriIva != null)
            {
                Entity.Trimestrale = parametriIva.IvaTrimestrale;
            }
            else
            {
                var ml = new MessageList();
                ml.Add(new MessageItem("Non esistono i parametri iva per l'anno selezionato", -1, "Anno"));
                this.ClientCommand.ShowUserMessage(new TextItem("Attenzione", -1), ml);
                Entity.Anno = 0;
            }
        }
    }
}
