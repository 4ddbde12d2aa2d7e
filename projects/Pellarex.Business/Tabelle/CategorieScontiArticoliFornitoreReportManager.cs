/*
 * Report manager for supplier item-discount categories: OnInit creates a ReportCommand and binds
 * Codici to view "CategorieScontiArtFornitore". Entity uses "as", so it yields null on a type
 * mismatch.
 */
using Pellarex.EstroAF;

namespace Pellarex.Tabelle
{
    public class CategorieScontiArticoliFornitoreReportManager : UIManagerBase
    {

        #region Membri        

        protected ReportCommand mServerCommand;

        #endregion

        #region Proprietà

        public CodeControlDescriptor Codici { get; protected set; }

        #endregion

        #region Properties       

        public CategorieScontiArticoliFornitoreReportEntity Entity
        {
            get
            {
                // Returns null rather than throwing if mEntity is not this report entity type.
                return mEntity as CategorieScontiArticoliFornitoreReportEntity;
            }
        }

        #endregion

        #region Costruttori
        public CategorieScontiArticoliFornitoreReportManager()
        {
        }
        #endregion

        #region Metodi
        public override void OnInit()
        {
            mServerCommand = base.CreateCommand<ReportCommand>();
            // The view string is abbreviated and differs from the class name. Codici must be
            // non-null before this line.
            this.Codici.ViewName = "CategorieScontoArtFornitore";
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
        }

        #endregion
    }
}
