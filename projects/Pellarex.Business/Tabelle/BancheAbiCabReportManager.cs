/*
 * Minimal report manager: OnInit only creates a ReportCommand, and Entity casts the loaded entity
 * to BancheAbiCabReportEntity. No lookup controls are configured.
 */
using Pellarex.EstroAF;

namespace Pellarex.Tabelle
{
    public class BancheAbiCabReportManager : UIManagerBase
    {

        #region Membri

        protected ReportCommand mServerCommand;

        #endregion

        #region Proprietà

        #endregion

        #region Costruttori

        public BancheAbiCabReportManager()
        {
        }

        #endregion

        #region Properties

        public BancheAbiCabReportEntity Entity
        {
            get
            {
                // A hard cast, so a different entity type throws instead of returning null.
                return (BancheAbiCabReportEntity)mEntity;
            }
        }

        #endregion

        #region Metodi

        /// <summary>
        /// Only creates the command. No descriptor properties exist here, so no ViewName is set.
        /// </summary>
        public override void OnInit()
        {
            this.mServerCommand = base.CreateCommand<ReportCommand>();
        }

        #endregion
    }
}
