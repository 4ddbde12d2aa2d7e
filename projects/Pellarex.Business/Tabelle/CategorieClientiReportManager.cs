/*
 * Report manager for customer categories: OnInit creates a ReportCommand and binds Codici to view
 * "CategorieClienti". Entity uses a hard cast, and OnDataLoaded only defers to the base class.
 */
using Pellarex.EstroAF;

namespace Pellarex.Tabelle
{
    public class CategorieClientiReportManager : UIManagerBase
    {

        #region Membri        

        protected ReportCommand mServerCommand;

        #endregion

        #region Proprietà

        public CodeControlDescriptor Codici { get; protected set; }

        #endregion

        #region Properties       

        public CategorieClientiReportEntity Entity
        {
            get
            {
                return (CategorieClientiReportEntity)mEntity;
            }
        }

        #endregion

        #region Constructors        

        public CategorieClientiReportManager()
        {
        }
        #endregion

        #region Methods        

        /// <summary>
        /// base.OnInit is not called. Codici must already be assigned before the ViewName line.
        /// </summary>
        public override void OnInit()
        {
            mServerCommand = base.CreateCommand<ReportCommand>();
            this.Codici.ViewName = "CategorieClienti";
        }

        /// <summary>
        /// Override with no added behaviour; loading is handled entirely by the base class.
        /// </summary>
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
        }

        #endregion
    }
}
