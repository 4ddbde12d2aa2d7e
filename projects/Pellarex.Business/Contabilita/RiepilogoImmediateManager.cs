/*
 * Drives the input form of a report: OnInit creates the report command, points the CodAttivita and
 * SezionaleIva lookups at their views, and hides several TipoRegistro values in the TipoRegIva
 * combo. On load, value 0 is hidden as well, and CodAttivita is locked when activities are not
 * managed separately. Changes to the dates or to the register type empty SezionaleIva, whose
 * lookup is filtered by the year of DataA and by TipoRegistroIva.
 */
using Pellarex.EstroAF;

namespace Pellarex.Contabilita
{
    public class RiepilogoImmediateManager : UIManagerBase
    {
        protected ReportCommand mServerCommand;

        public RiepilogoImmediateManager() : base() { }

        public ComboControlDescriptor TipoRegIva { get; protected set; }
        public CodeControlDescriptor CodAttivita { get; protected set; }
        public CodeControlDescriptor SezionaleIva { get; protected set; }

        public RiepilogoImmediateEntity Entity => mEntity as RiepilogoImmediateEntity;

        public override void OnInit()
        {
            mServerCommand = base.CreateCommand<ReportCommand>();
            CodAttivita.ViewName = "AttivitaSeparate";
            SezionaleIva.ViewName = "SezionaliIva";
            SezionaleIva.BrowserFilter = SezionaleIva_BrowserFilter;
            // The values are hidden once at init, so the combo never offers them on this form.
            NascondiValoriTipoRegistro();
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            // This runs on every load, in addition to the values hidden in OnInit.
            TipoRegIva.HiddenValues.Add(0);
            if (!Entity.GestioneAttivitaSeparate)
            {
                // CodAttivita is only ever locked here; no path in this class unlocks it.
                CodAttivita.IsReadOnly = true;
            }
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);
            switch (e.Property)
            {
                case "DataDa":
                case "DataA":
                case "TipoRegistroIva":
                    // The chosen SezionaleIva is emptied because it was picked under the old year
                    // or register type, which the lookup filter depends on.
                    Entity.SezionaleIva = string.Empty;
                    break;
                default:
                    break;
            }
        }

        private void NascondiValoriTipoRegistro()
        {
            TipoRegIva.HiddenValues.Add((int)Enum.TipoRegistro.Fatture);
            TipoRegIva.HiddenValues.Add((int)Enum.TipoRegistro.CorrispettiviPeriodici);
            TipoRegIva.HiddenValues.Add((int)Enum.TipoRegistro.SchedeCaricoBuoniCarburante);
            TipoRegIva.HiddenValues.Add((int)Enum.TipoRegistro.SchedeCaricoBuoniAcconto);
            TipoRegIva.HiddenValues.Add((int)Enum.TipoRegistro.PLafond);
        }

        private void SezionaleIva_BrowserFilter(BrowserFilterArg arg)
        {
            // The year comes from DataA only; DataDa plays no part in the filter.
            arg.Filters.Add(new DataParameter("Anno", "Anno", "COGNumerazioniIva", DataType.Int, Operator.Equal, Entity.DataA.Year));
            arg.Filters.Add(new DataParameter("TipoRegIva", "TipoRegIva", "COGNumerazioniIva", DataType.Int, Operator.Equal, (int)Entity.TipoRegistroIva));
        }
    }//end of Task RiepilogoImmediateManager
}
