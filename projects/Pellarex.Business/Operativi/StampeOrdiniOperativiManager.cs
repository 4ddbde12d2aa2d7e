/*
 * Sets up the filter screen of an order print report. OnInit creates the report command, points
 * IdAnagrafica at the shared browser start and SottoCommessa at the SottoCommesse view; CodClasse
 * and StatoOrdine are not configured here.
 */
using Pellarex.EstroAF;
using Pellarex.Common;

namespace Pellarex.Operativi
{
    public class StampeOrdiniOperativiManager : CategorieArticoliRptManager
    {
        #region Private Member

        protected ReportCommand mServerCommand;
        #endregion
        #region Properties

        public CodeControlDescriptor CodClasse { get; protected set; }
        public CodeControlDescriptor StatoOrdine { get; protected set; }
        public CodeControlDescriptor IdAnagrafica { get; protected set; }
        public CodeControlDescriptor SottoCommessa { get; protected set; }
        #endregion

        #region Public Method


        public override void OnInit()
        {
            base.OnInit();

            //--Command Initializations 
            mServerCommand = CreateCommand<ReportCommand>();

            
            this.IdAnagrafica.BrowserStart = UIUtility.BrowserStartAnagrafiche;

            this.SottoCommessa.ViewName = "SottoCommesse";
        }
        #endregion


        /// <summary>
        /// Yields null for an entity of another type, like the other report managers.
        /// </summary>
        public StampeOrdiniOperativiEntity Entity { get { return mEntity as StampeOrdiniOperativiEntity; } }
    }
}
