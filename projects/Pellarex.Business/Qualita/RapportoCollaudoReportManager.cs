/*
 * Sets up the parameter screen of a test-report print. It gives the supplier lookup a shared
 * browser-start handler from UIUtility, and it limits the operator lookup to workers not flagged
 * as deactivated.
 */
using Pellarex.EstroAF;
using System;

namespace Pellarex.Qualita
{
    public class RapportoCollaudoReportManager : UIManagerBase
    {
        #region Variabili
        protected ReportCommand mServerCommand;
        #endregion

        #region Entity
        /// <summary>
        /// Property <c>Entity</c> Rapporto Collaudo.
        /// </summary>
        public RapportoCollaudoReportEntity Entity
        {
            // An as-cast, so a base entity of another type yields null rather than throwing.
            get { return mEntity as RapportoCollaudoReportEntity; }
        }
        #endregion

        #region Costruttori
        public RapportoCollaudoReportManager()
        {
            
        }
        #endregion

        #region UI Properties
        public CodeControlDescriptor IdFornitore { get; protected set; }

        public CodeControlDescriptor Operatore { get; protected set; }
        #endregion

        #region UI Events
        public override void OnInit()
        {
            // The report command is created before the lookups are configured.
            mServerCommand = CreateCommand<ReportCommand>();

            IdFornitore.ViewName = "AnagraficaFornitori";
            IdFornitore.BrowserStart = new Action<BrowserStartArg>(Pellarex.Common.UIUtility.BrowserStartAnagrafiche);

            Operatore.ViewName = "Operai";
            Operatore.BrowserFilter = new Action<BrowserFilterArg>(Operatore_BrowserFilter);
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
        }
        #endregion

        #region Gestione eventi
        private void Operatore_BrowserFilter(BrowserFilterArg arg)
        {
            // Only workers whose Disattivo flag is false are offered.
            arg.Filters.Add(new DataParameter("NotDisattivo", "Disattivo", "PRDOperai", DataType.Boolean, Operator.Equal, false));
        }
        #endregion
    }
}
