/*
 * Report manager for separate activities: OnInit runs the base setup, creates a ReportCommand and
 * binds the CodAttivita lookup to view "AttivitaSeparate". Entity is typed as the
 * AbstractReportEntity base, so it accepts any report entity that derives from it.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;

namespace Pellarex.Tabelle
{
    public class AttivitaSeparateReportManager : UIManagerBase
    {

        #region Membri

        private ReportCommand mServerCommand;

        #endregion

        #region Proprietà

        /// <summary>
        /// Casts to the abstract base rather than a concrete report entity, so a mismatch throws
        /// only when mEntity is not an AbstractReportEntity at all.
        /// </summary>
        public AbstractReportEntity Entity
        {
            get
            {
                return (AbstractReportEntity)mEntity;
            }
        }

        #endregion

        #region Costruttori

        public AttivitaSeparateReportManager()
        {
        }

        #endregion

        #region Proprietà

        public CodeControlDescriptor CodAttivita { get; protected set; }

        #endregion

        #region Metodi

        /// <summary>
        /// base.OnInit runs first, then the command is created, then the lookup view is set.
        /// CodAttivita must already be assigned, or the last line throws.
        /// </summary>
        public override void OnInit()
        {
            base.OnInit();
            mServerCommand = base.CreateCommand<ReportCommand>();
            this.CodAttivita.ViewName = "AttivitaSeparate";
        }

        #endregion
    }
}
