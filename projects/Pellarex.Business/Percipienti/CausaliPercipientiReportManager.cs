/*
 * Backs the causal report form. OnInit only creates its ReportCommand, and Entity returns the base
 * entity cast to CausaliPercipientiReportEntity.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Enum;


namespace Pellarex.Percipienti
{
    public class CausaliPercipientiReportManager : UIManagerBase
    {
        #region fields
        protected ReportCommand mServerCommand;
        #endregion

        #region properties

        public CausaliPercipientiReportEntity Entity
        {
            get { return (CausaliPercipientiReportEntity)mEntity; }
        }
        #endregion

        #region methods
        public override void OnInit()
        {
            mServerCommand = CreateCommand<ReportCommand>();
        }
        #endregion
    }

}
