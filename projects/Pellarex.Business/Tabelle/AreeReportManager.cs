/*
 * Drives a report screen: OnInit creates the report command and points the Codici lookup at view
 * "Aree". Entity exposes the base class's loaded entity cast to AreeReportEntity.
 */
using Pellarex.EstroAF;

namespace Pellarex.Tabelle
{
    public class AreeReportManager : UIManagerBase
    {

        #region Membri

        protected ReportCommand mServerCommand;

        #endregion

        #region Proprietà

        public CodeControlDescriptor Codici { get; protected set; }

        #endregion

        #region Costruttori

        public AreeReportManager()
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// A hard cast: it throws InvalidCastException if mEntity holds another type, and yields
        /// null while nothing is loaded.
        /// </summary>
        public AreeReportEntity Entity
        {
            get
            {
                return (AreeReportEntity)mEntity;
            }
        }

        #endregion

        #region Metodi

        /// <summary>
        /// Codici is never assigned in this class, so it must be non-null before OnInit runs, or
        /// the ViewName line throws. Unlike AttivitaSeparateReportManager, this override does not
        /// call base.OnInit.
        /// </summary>
        public override void OnInit()
        {
            this.mServerCommand = base.CreateCommand<ReportCommand>();
            this.Codici.ViewName = "Aree";
        }

        /// <summary>
        /// Only forwards to the base, so there is no extra load-time logic here.
        /// </summary>
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
        }

        #endregion
    }
}
