/*
 * Report manager for customer discount categories: OnInit creates a ReportCommand and binds Codici
 * to view "CategorieSconti". Entity hard-casts the base entity, and OnDataLoaded adds nothing to
 * the base.
 */
using Pellarex.EstroAF;

namespace Pellarex.Tabelle
{
    public class CategorieScontiClientiReportManager : UIManagerBase
    {

        #region Membri        

        protected ReportCommand mServerCommand;

        #endregion

        #region Proprietà

        public CodeControlDescriptor Codici { get; protected set; }

        #endregion

        #region Properties       

        public CategorieScontiClientiReportEntity Entity
        {
            get
            {
                // A hard cast: a wrong entity type throws InvalidCastException.
                return (CategorieScontiClientiReportEntity)mEntity;
            }
        }

        #endregion

        #region Constructors        

        public CategorieScontiClientiReportManager()
        {
        }
        #endregion

        #region Methods        

        public override void OnInit()
        {
            mServerCommand = base.CreateCommand<ReportCommand>();
            // The view is "CategorieSconti", the same name as the ManagerLocator property for the
            // non-report categories manager.
            this.Codici.ViewName = "CategorieSconti";
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
        }

        #endregion
    }
}
