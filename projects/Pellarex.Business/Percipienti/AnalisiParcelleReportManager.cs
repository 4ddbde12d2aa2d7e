/*
 * Drives a report form about percipients. OnInit creates the report command and sets up the
 * Percipiente lookup to browse the AnagraficaFornitori view through an extra filter. OnDataChanged
 * copies the chosen record's description into RagioneSociale.
 */
using Pellarex.Common;
using Pellarex.EstroAF;

namespace Pellarex.Percipienti
{
    public class AnalisiParcelleReportManager : UIManagerBase
    {
        #region fields
        protected ReportCommand mServerCommand;
        #endregion

        #region properties
        public AnalisiParcelleReportEntity Entity
        {
            get { return (AnalisiParcelleReportEntity)mEntity; }
        }
        public CodeControlDescriptor Percipiente { get; protected set; }

        #endregion

        #region methods

        public override void OnInit()
        {
            mServerCommand = CreateCommand<ReportCommand>();

            Percipiente.ViewName = "AnagraficaFornitori";
            Percipiente.BrowserStart = UIUtility.BrowserStartAnagrafiche;
            Percipiente.BrowserFilter = Percipiente_BrowserFilter;
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);
            // A zero IdAnagrafica is skipped, so clearing the selection leaves RagioneSociale as
            // it was. The text is taken from the lookup's last browser result.
            if (e.Property == "IdAnagrafica" && Entity.IdAnagrafica != 0)
            {
                Entity.RagioneSociale = Percipiente.LastBrowserResult.Description;
            }
        }

        private void Percipiente_BrowserFilter(BrowserFilterArg arg)
        {
            // Restricts the browser to rows whose Percipiente flag equals true.
            arg.Filters.Add(new DataParameter("Percipiente", "Percipiente", null, DataType.Boolean, Operator.Equal, true));
        }
        #endregion
    }

}
