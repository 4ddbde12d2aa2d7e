/*
 * Keeps the tabled period, the numeric Periodo and the elaboration type of this report form
 * consistent. OnInit points the period lookup at IvaPeriodi and filters it to monthly or quarterly
 * periods for the selected year. OnDataLoaded locks options from entity flags and the license.
 * OnDataChanged clears periods when the year changes and decodes Periodo from PeriodoTabellato
 * with the quarterly flag kept in ivaTrimestrale. OnBeforeAction warns before a provisional
 * preview that has no period.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Contabilita
{
    public class UtilizzoPlafondReportManager : UIManagerBase
    {
        #region Properies

        public UtilizzoPlafondReportEntity Entity
        { get { return (UtilizzoPlafondReportEntity)mEntity; } }

        //References
        protected ReportCommand mServerCommand;

        /// <summary>
        /// Written only when PeriodoTabellato changes and read again when TipoElaborazione changes,
        /// so until a period has been picked it holds its default false.
        /// </summary>
        protected bool ivaTrimestrale;

        #endregion Properies

        #region Construction

        public UtilizzoPlafondReportManager()
        {
        }


        #endregion Construction


        #region Control Descriptor Properties

        public CodeControlDescriptor PeriodoTabellato { get; protected set; }

        public ChecklistControlDescriptor Provvisorie { get; protected set; }

        public RadiolistControlDescriptor Elaborazione { get; protected set; }

        public CodeControlDescriptor CodAttivita { get; protected set; }

        #endregion Control Descriptor Properties

        #region Protected Methods

        public override void OnInit()
        {
            mServerCommand = CreateCommand<ReportCommand>();

            PeriodoTabellato.ViewName = "IvaPeriodi";
            PeriodoTabellato.BrowserFilter = Periodo_BrowserFilter;

            CodAttivita.ViewName = "AttivitaSeparate";
        }
        /// <summary>
        /// TryGetValue leaves lTrimestrale false when the year is missing from
        /// ParametriIvaTrimestrali, so that year gets the monthly filter. One filter is added on
        /// each call.
        /// </summary>
        private void Periodo_BrowserFilter(BrowserFilterArg arg)
        {
            //Se il periodo è trimestrale bisogna filtrare sul tipo liquidazione TipoDichiarazioneIva.Trimestrale
            bool lTrimestrale = false;
            Entity.ParametriIvaTrimestrali.TryGetValue(Entity.Anno, out lTrimestrale);
            if (lTrimestrale)
            {
                arg.Filters.Add(new DataParameter("TipoLiquidazione", "TipoLiquidazione", null, DataType.Decimal, Operator.Equal, TipoPeriodoLiquidazioneIva.Trimestrale));
            }
            else
            { //mensile
                arg.Filters.Add(new DataParameter("TipoLiquidazione", "TipoLiquidazione", null, DataType.Decimal, Operator.Equal, TipoPeriodoLiquidazioneIva.Mensile));
            }
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            // The option is editable only when the entity flag and the provisional-entries license
            // are both true.
            Provvisorie.IsReadOnly = !Entity.Provvisorie || !EstroAF.LicenseHelper.IsEnabled(ModuliGestionali.PrimeNoteProvvisorie);
            Elaborazione.HiddenValues.Add(0);

            // CodAttivita is only ever locked here, never unlocked, so it stays as the descriptor
            // was set up when separate activities are managed.
            if (!Entity.GestioneAttivitaSeparate)
                CodAttivita.IsReadOnly = true;

        }
        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            switch (e.Property)
            {
                case "Anno": //valido anche per anno fiscale
                    // Both periods are zeroed because a tabled period chosen for the old year may
                    // not match the new year's quarterly or monthly scheme.
                    Entity.PeriodoTabellato = 0; //facciamo un reset
                    Entity.Periodo = 0;
                    break;
                case "PeriodoTabellato":
                    // The flag is refreshed for the current year before decoding; a year missing
                    // from the map sets it to false.
                    Entity.ParametriIvaTrimestrali.TryGetValue(Entity.Anno, out ivaTrimestrale);
                    Entity.Periodo = UtilityGestionale.DecodificaPeriodoTabellato(ivaTrimestrale, Entity.PeriodoTabellato); ;
                    break;
                case "TipoElaborazione":
                    {
                        // The definitive register locks the tabled period, fixes Periodo to 14 and
                        // clears the tabled value. Any other type unlocks it and, when a tabled
                        // period is present, decodes Periodo again with the stored ivaTrimestrale.
                        if (Entity.TipoElaborazione == TipoElaborazionePlafond.RegistroDefinitivo)
                        {
                            PeriodoTabellato.IsReadOnly = true;

                            //Se l'esercizio riguarda il diritto annuale impostiamo automaticamente periodo 14
                            Entity.Periodo = 14;

                            //Pulisce anche il periodo tabellato come per la stampa del Registro Provvisorio
                            Entity.PeriodoTabellato = 0;
                        }
                        else
                        {
                            PeriodoTabellato.IsReadOnly = false;
                            if (Entity.PeriodoTabellato != 0)
                                Entity.Periodo = UtilityGestionale.DecodificaPeriodoTabellato(ivaTrimestrale, Entity.PeriodoTabellato);
                        }
                    }
                    break;
            }

            return;
        }

        protected override MessageList OnBeforeAction(string action)
        {
            base.OnBeforeAction(action);

            MessageList lMessageList = new MessageList();

            //In anteprima provvisoria verifichiamo che sia stato indicato un periodo, in modo da avvisare l'utente
            //senza dover generare un errore a posteriori
            if (action == "Preview" && Entity.TipoElaborazione == TipoElaborazionePlafond.Provvisorio)
            {
                // This check applies only to Preview in Provvisorio mode, so a definitive run,
                // which clears PeriodoTabellato, is not warned.
                if (Entity.PeriodoTabellato == 0)
                    lMessageList.Add(new MessageItem("Inserire un Periodo valido"));
            }
            return lMessageList;
        }

        #endregion Protected Methods
    }
}
