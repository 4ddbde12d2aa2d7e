using Pellarex.EstroAF;
using Pellarex.Common;

namespace Pellarex.Percipienti
{
    #region ScaglioniInpsReportManager
    /// <summary>
    /// Manager per la form ScaglioniInpsReportForm
    /// </summary>
    public class ScaglioniInpsReportManager : UIManagerBase
    {
        #region Declarations
        /// <summary>
        /// Only the report command is created at init; this form sets no lookup views or filters,
        /// and the command is null until OnInit runs.
        /// </summary>
        protected ReportCommand mServerCommand = null;
		#endregion

		#region Properties

		/// <summary>
		/// Gets the Entity object
		/// </summary>
		public ScaglioniInpsReportEntity Entity
        {
            get
            {
                return (ScaglioniInpsReportEntity)mEntity;
            }
        }
		#endregion
		
		/// <summary>
        /// Handler evento inizializzazione
        /// </summary>
        public override void OnInit()
        {
            //istanzio ed alloco le variabili
            mServerCommand = CreateCommand<ReportCommand>();
		}
    }
    #endregion
}
