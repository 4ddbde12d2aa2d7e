/*
 * Sets up the CodConto lookup of a report form with a view, a browse start, an input mask for the
 * current user and a filter on GeneraRateiRisconti.
 */
using Pellarex.EstroAF;
using Pellarex.Common;

namespace Pellarex.Contabilita
{
    public class QuadraturaRettificheManager : UIManagerBase
    {
        protected ReportCommand mServerCommand;

        public QuadraturaRettificheEntity Entity => mEntity as QuadraturaRettificheEntity;

        public CodeControlDescriptor CodConto { get; protected set; }

        public QuadraturaRettificheManager()
        {
        }

        public override void OnInit()
        {
            mServerCommand = CreateCommand<ReportCommand>();
            CodConto.ViewName = "PianoDeiContiSoloSottocontiE";
            CodConto.BrowserStart = UIUtility.BrowserStartPDC;
            // The mask comes from the current user context when OnInit runs.
            CodConto.Mask = CurrentUserContext.MaskConto(UserContext.Current);
            CodConto.BrowserFilter = CodConto_BrowserFilter;
        }

        private void CodConto_BrowserFilter(BrowserFilterArg arg)
        {
            // Only accounts whose STDPianoDeiConti.GeneraRateiRisconti equals true appear when
            // browsing.
            arg.Filters.Add(new DataParameter("GeneraRateiRisconti", "GeneraRateiRisconti", 
                "STDPianoDeiConti", DataType.Boolean, Operator.Equal, true));
        }
    }
}
