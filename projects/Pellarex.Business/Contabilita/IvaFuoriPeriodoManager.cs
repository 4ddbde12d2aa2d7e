/*
 * Drives the input controls of a report form by pointing the CodAttivita and SezionaleIva lookups
 * at their views, hiding some TipoRegIva and Mese combo values, and keeping the chosen
 * SezionaleIva in line with Anno and TipoRegistroIva. OnInit creates the report command and
 * attaches a browse filter that reads the entity at browse time. OnDataLoaded locks CodAttivita
 * when separate activities are not managed. OnDataChanged empties SezionaleIva whenever either
 * value the filter depends on changes.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Contabilita
{
    public class IvaFuoriPeriodoManager : UIManagerBase
    {
        protected ReportCommand mServerCommand;

        public IvaFuoriPeriodoManager()
        {
        }

        public IvaFuoriPeriodoEntity Entity => mEntity as IvaFuoriPeriodoEntity;
        public ComboControlDescriptor TipoRegIva { get; protected set; }
        public ComboControlDescriptor Mese { get; protected set; }
        public CodeControlDescriptor CodAttivita { get; protected set; }
        public CodeControlDescriptor SezionaleIva { get; protected set; }

        public override void OnInit()
        {
            mServerCommand = CreateCommand<ReportCommand>();
            CodAttivita.ViewName = "AttivitaSeparate";
            SezionaleIva.ViewName = "SezionaliIva";
            // The filter is a delegate, so it reads Entity.Anno and Entity.TipoRegistroIva each
            // time the lookup opens, not when it is attached.
            SezionaleIva.BrowserFilter = SezionaleIva_BrowserFilter;
            Mese.HiddenValues.Add(0);
            NascondiValoriTipoRegistro();
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            // Code 0 is hidden here, after data is loaded, in addition to the codes hidden in
            // OnInit.
            TipoRegIva.HiddenValues.Add(0);
            if (!Entity.GestioneAttivitaSeparate)
                CodAttivita.IsReadOnly = true;
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);
            switch (e.Property)
            {
                case "Anno":
                case "TipoRegistroIva":
                    // A section chosen for the old year or register type could fall outside the
                    // new filter, so it is cleared.
                    Entity.SezionaleIva = string.Empty;
                    return;
            }
        }

        private void SezionaleIva_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("Anno", "Anno", "COGNumerazioniIva", DataType.Int, Operator.Equal, Entity.Anno));
            // The enum is cast to int to match DataType.Int; for example, Anno 2024 adds two
            // equality filters on COGNumerazioniIva, one on Anno = 2024 and one on TipoRegIva.
            arg.Filters.Add(new DataParameter("TipoRegIva", "TipoRegIva", "COGNumerazioniIva", DataType.Int, Operator.Equal, (int)Entity.TipoRegistroIva));
        }

        private void NascondiValoriTipoRegistro()
        {
            TipoRegIva.HiddenValues.Add(4);
            TipoRegIva.HiddenValues.Add(5);
            TipoRegIva.HiddenValues.Add(6);
            TipoRegIva.HiddenValues.Add(7);
            TipoRegIva.HiddenValues.Add(8);
        }
    }
}
