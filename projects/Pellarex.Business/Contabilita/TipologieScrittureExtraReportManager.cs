/*
 * OnInit creates the report command and points the Codici lookup at the ScrittureExtraContabili
 * view. OnDataLoaded only calls the base class. Entity uses a direct cast, so reading it throws
 * InvalidCastException when the loaded entity is of another type.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Contabilita
{
    public class TipologieScrittureExtraReportManager : UIManagerBase
    {
        #region Properties

        public TipologieScrittureExtraReportEntity Entity
        { get { return (TipologieScrittureExtraReportEntity)mEntity; } }

        //References
        protected ReportCommand mServerCommand;
        #endregion Properties

        #region Descriptors Properties

        public CodeControlDescriptor Codici { get; protected set; }

        #endregion

        #region Construction

        public TipologieScrittureExtraReportManager()
        {
        }

        #endregion Construction
        #region Protected Methods

        public override void OnInit()
        {
            mServerCommand = CreateCommand<ReportCommand>();

            Codici.ViewName = "ScrittureExtraContabili";
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
        }
        #endregion Protected Methods
    }
}
