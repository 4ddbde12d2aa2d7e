/*
 * Runs the edit card for a report scheduler entry. After loading, the DBSource lookup is bound to
 * the DBSources view and locked, so the source is shown but cannot be changed here.
 */
using Pellarex.EstroAF;

namespace Configurator
{
    public class ReportSchedulerManager : CommonUIManager
    {
        private CardCommand mServerCommand;
        public CodeControlDescriptor DBSource { get; protected set; }

        /// <summary>
        /// Cast view of mEntity; it throws if the card holds another entity type.
        /// </summary>
        public ReportSchedulerCardEntity Entity
        {
            get { return (ReportSchedulerCardEntity)mEntity; }
        }

        #region type-specific code

        public ReportSchedulerManager()
            : base()
        {
        }

        #endregion

        // Alla creazione del manager
        public override void OnInit()
        {
            base.OnInit();

            mServerCommand = CreateCommand<CardCommand>();
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            DBSource.ViewName = "DBSources";
            DBSource.IsReadOnly = true;
        }
    }
}
