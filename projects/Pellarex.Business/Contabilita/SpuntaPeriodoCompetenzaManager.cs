/*
 * Sets up the CodConto lookup: OnInit creates the report command and points CodConto at the
 * PianoDeiContiSoloSottocontiE view, the chart-of-accounts browser start and the current user's
 * account mask. There is no load or change handling, so this setup holds for the whole session.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Contabilita
{
    public class SpuntaPeriodoCompetenzaManager : UIManagerBase
    {

        #region Properties

        public SpuntaPeriodoCompetenzaEntity Entity
        { get { return mEntity as SpuntaPeriodoCompetenzaEntity; } }

        //References
        protected ReportCommand mServerCommand;

        #endregion Properties

        #region Construction

        public SpuntaPeriodoCompetenzaManager()
        {
        }


        #endregion Construction

        public CodeControlDescriptor CodConto { get; protected set; }

        #region Protected Methods
        public override void OnInit()
        {
            mServerCommand = CreateCommand<ReportCommand>();

            CodConto.ViewName = "PianoDeiContiSoloSottocontiE";
            CodConto.BrowserStart = UIUtility.BrowserStartPDC;
            CodConto.Mask = CurrentUserContext.MaskConto(UserContext.Current);
        }

        #endregion Protected Methods
    }
}
