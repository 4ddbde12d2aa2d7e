using Pellarex.EstroAF;

namespace Pellarex.Produzione
{
    /// <summary>
    /// Report on phase progress reason codes; it only sets up the code lookup.
    /// </summary>
    public class CausaliAvanzamentoFasiReportManager : UIManagerBase
    {
        #region Membri Privati
        protected ReportCommand mServerCommand;
        #endregion

        #region Protected Properties

        /// <summary>
        /// Entità della form
        /// </summary>
        public CausaliAvanzamentoFasiReportEntity Entity
        {
            // Soft cast: a mismatched entity yields null instead of throwing.
            get { return mEntity as CausaliAvanzamentoFasiReportEntity; }
        }
        #endregion

        #region Controlli

        /// <summary>
        /// Componente grafico per la selezione della causale di avanzamento fase
        /// </summary>
        public CodeControlDescriptor Codice
        {
            get;
            protected set;
        }
        #endregion

        #region Inizialization

        /// <summary>
        /// Inizalizzazione della form
        /// </summary>
        public override void OnInit()
        {
            base.OnInit();

            mServerCommand = CreateCommand<ReportCommand>();

            // The Codice lookup reads the CausaliAvanzamentoFasi view with no filter.
            this.Codice.ViewName = "CausaliAvanzamentoFasi";
        }
        #endregion
    }
}
