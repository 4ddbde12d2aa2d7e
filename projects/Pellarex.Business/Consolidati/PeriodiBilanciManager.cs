/*
 * Handles the card of a balance period and its PeriodoPrecedente lookup over the same
 * PeriodiBilanci view. The lookup filter excludes the period's own code, so a period cannot be
 * picked as its own predecessor. Changing Tipo or DataFine makes the entity propose a new period
 * code through ProponiCodicePeriodo.
 */
using Pellarex.EstroAF;

namespace Pellarex.Consolidati
{
    /// <summary>
    /// Classe di tipo UIManager, accessibile inoltre tramite JavaScript.
    /// </summary>
    public class PeriodiBilanciManager : UIManagerBase
    {
        protected CardCommand mServerCommand;

        public CodeControlDescriptor PeriodoPrecedente { get; protected set; }

        public PeriodiBilanciManager()
        {
        }

        public PeriodiBilanciEntity Entity { get { return mEntity as PeriodiBilanciEntity; } }

        public override void OnInit()
        {
            base.OnInit();
            mServerCommand = CreateCommand<CardCommand>();
            PeriodoPrecedente.ViewName = "PeriodiBilanci";
            PeriodoPrecedente.BrowserFilter = PeriodoPrecedente_BrowserFilter;
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
        }

        private void PeriodoPrecedente_BrowserFilter(BrowserFilterArg arg)
        {
            // Entity.CodicePeriodo is read when the filter delegate runs, so the exclusion uses
            // the code as it stands at that moment, including one just proposed.
            arg.Filters.Add(new DataParameter("CodPeriodo1", "CodPeriodo", "CNSPeriodi",
                DataType.String, Operator.NotEqual, Entity.CodicePeriodo));
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            switch (e.Property)
            {
                // Tipo and DataFine are the only two changes that trigger a new code proposal;
                // every other property is ignored.
                case "Tipo":
                    Entity.ProponiCodicePeriodo();
                    break;
                case "DataFine":
                    Entity.ProponiCodicePeriodo();
                    break;
                default:
                    break;
            }
        }
    }
}
