using System;
using Pellarex.EstroAF;
using Pellarex.Common;

namespace Pellarex.Percipienti
{
    #region VersamentiRitenuteReportManager
    /// <summary>
    /// Manager per la form VersamentiRitenuteReportForm
    /// </summary>
    public class VersamentiRitenuteReportManager : UIManagerBase
    {
        #region Declarations
        protected ReportCommand mServerCommand = null;
		#endregion

        #region Properties

        /// <summary>
        /// Gets the Entity object
        /// </summary>
        public VersamentiRitenuteReportEntity Entity
        {
            get
            {
                return (VersamentiRitenuteReportEntity)mEntity;
            }
        }
        /// <summary>
        /// Percipiente
        /// </summary>
        public CodeControlDescriptor Percipiente { get; protected set; }
        /// <summary>
        /// Riepilogo
        /// </summary>
        public ControlDescriptor Riepilogo { get; protected set; }

        #endregion

        /// <summary>
        /// Handler evento inizializzazione
        /// </summary>
        public override void OnInit()
        {
            //istanzio ed alloco le variabili
            mServerCommand = CreateCommand<ReportCommand>();
            Percipiente.ViewName = "AnagraficaFornitori";
            Percipiente.BrowserStart = UIUtility.BrowserStartAnagrafiche;
            // The payee browse is always limited to records whose Percipiente flag is true.
            Percipiente.BrowserFilter = Percipiente_BrowserFilter;
        }

        /// <summary>
        /// Gestione evento DataChanged
        /// </summary>
        /// <param name="e"></param>
        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            //Abilito lo scegliere riepilogo per senza percipiente
            if (e.Property == "Percipiente")
            {
                // IdAnagrafica 0 means no payee is chosen. Only in that case can the summary be
                // selected.
                if (Entity.IdAnagrafica != 0)
                {
                    // The name comes from the last browse on this field, so it reflects the lookup
                    // that set IdAnagrafica.
                    Entity.RagioneSociale = Percipiente.LastBrowserResult.Description;
                    // The summary is switched off and locked for a single payee. Clearing the
                    // payee unlocks it but does not turn it back on.
                    Entity.StampaRiepilogo = false;
                    Riepilogo.IsReadOnly = true;
                }
                else
                {
                    Riepilogo.IsReadOnly = false;
                }
            }

        }

        /// <summary>
        /// Filtro browser percipienti
        /// </summary>
        /// <param name="arg"></param>
        private void Percipiente_BrowserFilter(BrowserFilterArg arg)
        {
            //Filtro
            arg.Filters.Add(new DataParameter("Percipiente", "Percipiente", null, DataType.Boolean, Operator.Equal, true));
        }

    }
    #endregion
}
