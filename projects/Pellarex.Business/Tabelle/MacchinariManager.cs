/*
 * Configures the machinery card's four analytic-account lookups, covering cost and revenue for
 * both commessa and cost centre. Each lookup gets its browse view, the user's analytic-account
 * mask, a browse-start callback and a shared filter. The filter reads Entity when it runs, so it
 * follows the entity's current AbilitaDataFineValidita setting.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Common;
using Pellarex.Analitica;

namespace Pellarex.Tabelle
{
    /// <summary>
    /// Manager per la gestione dei MacchinariManager
    /// </summary>
    public class MacchinariManager : UIManagerBase
    {
        protected CardCommand mServerCommand;

        #region Dichiarazione di proprietà
        /// <summary>
        /// Descrittore per il tempo di lavorazione e pulizia
        /// </summary>
        public TimeControlDescriptor TempoLavorazione { get; protected set; }

        /// <summary>
        /// Descrittore conto analitico
        /// </summary>
        public CodeControlDescriptor ContoAnaliticoCommessa { get; protected set; }

        /// <summary>
        /// Descrittore conto analitico
        /// </summary>
        public CodeControlDescriptor ContoAnaliticoCdc { get; protected set; }

        /// <summary>
        /// Descrittore conto analitico
        /// </summary>
        public CodeControlDescriptor ContoAnaliticoCommessaRicavo { get; protected set; }

        /// <summary>
        /// Descrittore conto analitico
        /// </summary>
        public CodeControlDescriptor ContoAnaliticoCdcRicavo { get; protected set; }
        #endregion

        public override void OnInit()
        {
            mServerCommand = CreateCommand<CardCommand>();

            #region Definizione dei Descrittori dei controlli

            // Each descriptor is dereferenced here, so all four must be assigned before OnInit
            // runs; the two Commessa lookups use the commessa view and the two Cdc lookups the
            // cost-centre view.
            ContoAnaliticoCommessa.ViewName = "PianoContiAnaliticoSottCom";
            ContoAnaliticoCommessa.Mask = CurrentUserContext.MaskContoAnalitica(UserContext.Current);
            ContoAnaliticoCommessa.BrowserStart = new Action<BrowserStartArg>(UIUtility.BrowserStartPDCA);
            ContoAnaliticoCommessa.BrowserFilter = new Action<BrowserFilterArg>(ContoAnalitico_BrowserFilter);

            ContoAnaliticoCdc.ViewName = "PianoContiAnaliticoSottCdc";
            ContoAnaliticoCdc.Mask = CurrentUserContext.MaskContoAnalitica(UserContext.Current);
            ContoAnaliticoCdc.BrowserStart = new Action<BrowserStartArg>(UIUtility.BrowserStartPDCA);
            ContoAnaliticoCdc.BrowserFilter = new Action<BrowserFilterArg>(ContoAnalitico_BrowserFilter);

            ContoAnaliticoCommessaRicavo.ViewName = "PianoContiAnaliticoSottCom";
            ContoAnaliticoCommessaRicavo.Mask = CurrentUserContext.MaskContoAnalitica(UserContext.Current);
            ContoAnaliticoCommessaRicavo.BrowserStart = new Action<BrowserStartArg>(UIUtility.BrowserStartPDCA);
            ContoAnaliticoCommessaRicavo.BrowserFilter = new Action<BrowserFilterArg>(ContoAnalitico_BrowserFilter);

            ContoAnaliticoCdcRicavo.ViewName = "PianoContiAnaliticoSottCdc";
            ContoAnaliticoCdcRicavo.Mask = CurrentUserContext.MaskContoAnalitica(UserContext.Current);
            ContoAnaliticoCdcRicavo.BrowserStart = new Action<BrowserStartArg>(UIUtility.BrowserStartPDCA);
            ContoAnaliticoCdcRicavo.BrowserFilter = new Action<BrowserFilterArg>(ContoAnalitico_BrowserFilter);

            #endregion
        }

        /// <summary>
        /// Entità gestita
        /// </summary>
        public MacchinariEntity Entity
        {
            // A direct cast: it throws InvalidCastException if mEntity is not a MacchinariEntity,
            // and yields null if mEntity is null.
            get { return (MacchinariEntity)mEntity; }
        }

        /// <summary>
        /// Adds no condition unless the entity enables end-of-validity filtering; then it keeps
        /// accounts whose FineValidita is on or after the user's application date or is empty, the
        /// two parameters being joined by OR in the forced pattern.
        /// </summary>
        private void ContoAnalitico_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity.AbilitaDataFineValidita)
            {
                arg.Filters.ForceWherePattern = "(DataFineValidita OR DataFineValiditaNulla)";
                // Example: an account that expired the day before the application date fails this
                // parameter and, having a date, also fails the null parameter, so it is hidden.
                arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", "ANAPianoConti"
                    , DataType.Date, Operator.GreatEqual, UserContext.Current.DataApplicazione));
                arg.Filters.Add(new DataParameter("DataFineValiditaNulla", "FineValidita", "ANAPianoConti"
                    , DataType.Date, Operator.Equal, null));
            }
        }
    }
}
