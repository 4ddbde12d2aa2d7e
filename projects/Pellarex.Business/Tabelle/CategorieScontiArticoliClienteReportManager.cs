/*
 * Report manager for customer item-discount categories: OnInit creates a ReportCommand and binds
 * Codici to view "CategorieScontoArticolo". Entity uses "as", and OnDataLoaded only calls the
 * base.
 */
using Pellarex.EstroAF;

namespace Pellarex.Tabelle
{
    public class CategorieScontiArticoliClienteReportManager : UIManagerBase
    {

        #region Membri        

        protected ReportCommand mServerCommand;

        #endregion

        #region Proprietà

        public CodeControlDescriptor Codici { get; protected set; }

        #endregion

        #region Properties       

        public CategorieScontiArticoliClienteReportEntity Entity
        {
            get
            {
                // "as" returns null instead of throwing when mEntity is another type, so callers
                // must check the result before dereferencing it.
                return mEntity as CategorieScontiArticoliClienteReportEntity;
            }
        }

        #endregion

        #region Costruttori
        public CategorieScontiArticoliClienteReportManager()
        {
        }
        #endregion

        #region Metodi
        public override void OnInit()
        {
            mServerCommand = base.CreateCommand<ReportCommand>();
            // The view name "CategorieScontoArticolo" does not follow the class name. Changing it
            // changes which view the Codici lookup reads.
            this.Codici.ViewName = "CategorieScontoArticolo";
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
        }

        #endregion
    }
}
