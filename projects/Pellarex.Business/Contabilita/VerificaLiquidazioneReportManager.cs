/*
 * Backs a report form that checks an IVA liquidation, tying the chosen year to its IVA parameters
 * and period. Changing the year loads that year's parameters, caches which years settle quarterly
 * and derives the current period. A year without valid parameters is rejected and restored. The
 * period browser and the PeriodoTabellato handler read the same quarterly cache to choose between
 * monthly and quarterly periods. The IVA register combo hides values at init and on load, and some
 * register types force a fixed detail level.
 */
using Pellarex.Common;
using Pellarex.EstroAF;

namespace Pellarex.Contabilita
{
    public class VerificaLiquidazioneReportManager : UIManagerBase
    {
        public VerificaLiquidazioneReportManager()
        {

        }

        public new VerificaLiquidazioneReportEntity Entity { get { return mEntity as VerificaLiquidazioneReportEntity; } }

        public CodeControlDescriptor CodAttivita { get; protected set; }

        public CodeControlDescriptor PeriodoTabellato { get; protected set; }

        public ComboControlDescriptor TipoRegIva { get; protected set; }

        public ComboControlDescriptor TipoDettaglio { get; protected set; }

        /// <summary>
        /// Created in OnInit; its AlbeTor serves all parameter lookups in OnDataChanged.
        /// </summary>
        protected ReportCommand mServerCommand;

        public override void OnInit()
        {
            mServerCommand = CreateCommand<ReportCommand>();
            CodAttivita.ViewName = "AttivitaSeparate";
            PeriodoTabellato.ViewName = "IvaPeriodi";
            PeriodoTabellato.BrowserFilter = Periodo_BrowserFilter;
            NascondiValoriTipoRegistro();
        }

        private void Periodo_BrowserFilter(BrowserFilterArg arg)
        {
            // Quarterly periods only when the year is cached as quarterly. A missing year or a
            // false flag falls back to monthly; for example, a year not yet cached lists monthly
            // periods.
            if (Entity.ParametriIvaTrimestrali.TryGetValue(Entity.Anno, out bool iva) && iva)
            {
                arg.Filters.Add(new DataParameter("TipoLiquidazione", "TipoLiquidazione", null, DataType.Int, Operator.Equal,
                                              Enum.TipoPeriodoLiquidazioneIva.Trimestrale));
            }
            else
            {
                arg.Filters.Add(new DataParameter("TipoLiquidazione", "TipoLiquidazione", null, DataType.Int, Operator.Equal,
                                              Enum.TipoPeriodoLiquidazioneIva.Mensile));
            }
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            // Adds to the values hidden in OnInit: Nessuno always, and Riepilogativo again when
            // the Tesoreria module is not licensed.
            TipoRegIva.HiddenValues.Add(Enum.TipoRegistro.Nessuno);

            if (!LicenseHelper.IsEnabled(Enum.ModuliGestionali.Tesoreria))
            {
                TipoRegIva.HiddenValues.Add(Enum.TipoRegistro.Riepilogativo);
            }

            if (!Entity.GestioneAttivitaSeparate)
            {
                // Locks the activity code when separate activities are not managed; nothing here
                // unlocks it again.
                CodAttivita.IsReadOnly = true;
            }
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            switch (e.Property)
            {
                case nameof(Entity.Anno):

                    // Both periods are cleared first, so a zero year leaves them at 0.
                    Entity.PeriodoTabellato = 0;
                    Entity.Periodo = 0;

                    if (Entity.Anno != 0)
                    {
                        ParametriIva impostazioniIva = Common.AlbeTorCommon.GetParametriIva(mServerCommand.AlbeTor, Entity.Anno);

                        Entity.SetParametriIvaEDI(impostazioniIva);

                        // The quarterly cache is filled before the period is derived, so later
                        // period lookups for this year find its flag.
                        RiempiIvaTrimestrale();
                        Entity.SetPeriodoCorrente();

                        Entity.PeriodoTabellato = UtilityGestionale.DecodificaPeriodo(Entity.Trimestrale, Entity.Periodo);

                        bool trovato = false;

                        // Without separate activities, trovato stays false but is not checked;
                        // with them, it needs parameters that exist and are valid.
                        if (Entity.GestioneAttivitaSeparate)
                        {
                            ParametriIvaAttivita parametriAttivita = Common.AlbeTorCommon.GetParametriIvaAttivita(mServerCommand.AlbeTor,
                                                                                                                        Entity.Anno,
                                                                                                                        Entity.CodAttivita);

                            if (parametriAttivita != null)
                            {
                                trovato = parametriAttivita.IsValid;
                            }
                        }

                        if (!Entity.ParametriIvaEDI.IsValid || (Entity.GestioneAttivitaSeparate && !trovato))
                        {
                            // Restores the previous year, which requires OldValue to be a boxed
                            // short, and then warns the user.
                            Entity.Anno = (short)e.OldValue;
                            ClientCommand.ShowUserMessage(new TextItem("Non sono stati definiti i Parametri iva per l'anno selezionato.", -1));
                            break;
                        }
                    }

                    break;

                case nameof(Entity.PeriodoTabellato):

                    var valore = false;

                    // Decodes only when both period and year are nonzero; a year missing from the
                    // cache leaves valore false and decodes as monthly.
                    if (Entity.PeriodoTabellato != 0 && Entity.Anno != 0)
                    {
                        Entity.ParametriIvaTrimestrali.TryGetValue(Entity.Anno, out valore);
                        Entity.Periodo = UtilityGestionale.DecodificaPeriodoTabellato(valore, Entity.PeriodoTabellato);
                    }

                    break;

                case nameof(Entity.TipoRegistroIva):
                    // Vendite, Sospensione and SospensioneAnalitico force the taxes-headers-notes
                    // option and lock the detail combo; any other type unlocks it and keeps the
                    // current option.
                    if (Entity.TipoRegistroIva == Enum.TipoRegistro.Vendite
                                || Entity.TipoRegistroIva == Enum.TipoRegistro.Sospensione
                                || Entity.TipoRegistroIva == Enum.TipoRegistro.SospensioneAnalitico)
                    {
                        Entity.OpzioniDiStampa = Enum.DettaglioLiquidazione.SoloImposteIntestazioniNote;
                        TipoDettaglio.IsReadOnly = true;
                    }
                    else
                    {
                        TipoDettaglio.IsReadOnly = false;
                    }
                    break;
            }
        }

        private void NascondiValoriTipoRegistro()
        {
            // Hides Corrispettivi, Riepilogativo and MerceFornitaInAutobus from the start,
            // whatever the license.
            TipoRegIva.HiddenValues.Add(Enum.TipoRegistro.Corrispettivi);
            TipoRegIva.HiddenValues.Add(Enum.TipoRegistro.Riepilogativo);
            TipoRegIva.HiddenValues.Add(Enum.TipoRegistro.MerceFornitaInAutobus);
        }

        private void RiempiIvaTrimestrale()
        {
            foreach (var indice in Common.AlbeTorCommon.GetParametriIvaSemplificatoArray(mServerCommand.AlbeTor))
            {
                // Skips years already cached, so an existing flag is kept and no year is added
                // twice on later year changes.
                if (!Entity.ParametriIvaTrimestrali.ContainsKey(indice.Anno))
                {
                    Entity.ParametriIvaTrimestrali.Add(indice.Anno, indice.IvaTrimestrale);
                }
            }
        }
    }
}
