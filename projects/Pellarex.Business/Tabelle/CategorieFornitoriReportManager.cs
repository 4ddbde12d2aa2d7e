/*
 * Report manager for supplier categories: OnInit creates a ReportCommand and binds Codici to view
 * "CategorieFornitori". Entity hard-casts to CategorieFornitoriReportEntity, and OnDataLoaded only
 * calls the base.
 */
using Pellarex.EstroAF;

namespace Pellarex.Tabelle
{
    public class CategorieFornitoriReportManager : UIManagerBase
    {

        #region Membri        

        protected ReportCommand mServerCommand;

        #endregion

        #region Proprietà

        public CodeControlDescriptor Codici { get; protected set; }

        #endregion

        #region Properties       

        public CategorieFornitoriReportEntity Entity
        {
            get
            {
                return (CategorieFornitoriReportEntity)mEntity;
            }
        }

        #endregion

        #region Constructors        

        public CategorieFornitoriReportManager()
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
            this.Codici.ViewName = "CategorieFornitori";
        }

        /// <summary>
        /// Adds nothing beyond the base load handling.
        /// </summary>
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
        }

        #endregion
    }
}
