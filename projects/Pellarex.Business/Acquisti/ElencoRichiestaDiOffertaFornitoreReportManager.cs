/*
 * Configures the received-documents report for requests for quotation sent to suppliers. It
 * creates a report command when the manager is initialised. Once the data has loaded, it points
 * the offer class and offer state lookups at their views and routes the state lookup's browser
 * start through a shared helper.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Operativi;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Acquisti
{
	public class ElencoRichiestaDiOffertaFornitoreReportManager : ElencoDocumentiRicevutiReportManager
	{
        /// <summary>
        /// Report command created in OnInit and held for the manager's lifetime.
        /// </summary>
        protected ReportCommand mServerCommand;

        protected override string mViewProprieta
        {
            get
            {
                return "ProprietaRichOffertaAFornitore";
            }
        }
        public CodeControlDescriptor ClasseOfferta { get; protected set; }
		public CodeControlDescriptor StatoOfferta { get; protected set; }
		public new ElencoRichiestaDiOffertaFornitoreReportEntity Entity
		{
            
			get
			{
				return (ElencoRichiestaDiOffertaFornitoreReportEntity)mEntity;
			}
            
		}
		public ElencoRichiestaDiOffertaFornitoreReportManager()
		{
		}
		public override void OnInit()
		{
			base.OnInit();
            // Created after base.OnInit, so it is available before any data load.
            mServerCommand = CreateCommand<ReportCommand>();
		}
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            // Set here rather than in OnInit, so each load reapplies these views after
            // base.OnDataLoaded has run.
            ClasseOfferta.ViewName = "CodClasseRichOfferteForn";
            StatoOfferta.ViewName = "StatoRichiestaOffertaFornitore";
            StatoOfferta.BrowserStart = StatoOfferta_BrowserStart;
        }
        private void StatoOfferta_BrowserStart(BrowserStartArg arg)
        {
            // Delegates to the shared offer-state helper so that this lookup starts its browser
            // the same way as other offer-state lookups.
            Common.UIUtility.BrowserStartStatoOfferte(arg);
        }
    }

}
