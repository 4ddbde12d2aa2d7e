/*
 * Report manager for company banks: OnInit creates a ReportCommand and sets the CodiceBanca lookup
 * to view "BancheDitta". Entity casts the base entity to BancheDittaReportEntity.
 */
using Pellarex.EstroAF;

namespace Pellarex.Tabelle
{
    public class BancheDittaReportManager : UIManagerBase
    {

        #region Membri

        protected ReportCommand mServerCommand;

        #endregion

        #region Proprietà

        public CodeControlDescriptor CodiceBanca { get; protected set; }

        #endregion

        #region Costruttori

        public BancheDittaReportManager()
        {
        }

        #endregion

        #region Properties

        public BancheDittaReportEntity Entity
        {
            get
            {
                return (BancheDittaReportEntity)mEntity;
            }
        }

        #endregion

        #region Metodi

        /// <summary>
        /// CodiceBanca must be non-null here. The view "BancheDitta" is the same one
        /// LineeCreditoManager uses for its Banca lookup.
        /// </summary>
        public override void OnInit()
        {
            this.mServerCommand = base.CreateCommand<ReportCommand>();
            this.CodiceBanca.ViewName = "BancheDitta";
        }

        #endregion
    }
}
