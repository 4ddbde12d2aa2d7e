/*
 * Sets up the expense note report screen. OnInit creates a report command and points the
 * Personale, Commessa and SottoCommessa lookups at their views. It also attaches filters to the
 * worker and sottocommessa lookups; each filter reads the entity's current values when it is
 * called.
 */
using Pellarex.EstroAF;

namespace Pellarex.TimeSheet
{
    public class NotaSpeseReportManager : UIManagerBase
    {
        private ReportCommand mServerCommand;
        public CodeControlDescriptor Commessa { get; protected set; }
        public CodeControlDescriptor Personale { get; protected set; }
        public CodeControlDescriptor SottoCommessa { get; protected set; }

        /// <summary>
        /// The cast throws if mEntity holds another entity type.
        /// </summary>
        public NotaSpeseReportEntity Entity
        {
            get { return (NotaSpeseReportEntity)mEntity; }
        }

        public NotaSpeseReportManager()
        {
        }

        /// <summary>
        /// Personale, Commessa and SottoCommessa are dereferenced here, so they must already be
        /// assigned when OnInit runs.
        /// </summary>
        public override void OnInit()
        {
            base.OnInit();
            mServerCommand = CreateCommand<ReportCommand>();
            Personale.ViewName = "Operai";
            Personale.BrowserFilter = Personale_BrowserFilter;
            // Commessa gets no browser filter, so every commessa is offered.
            Commessa.ViewName = "Commesse";
            SottoCommessa.ViewName = "SottoCommesse";
            SottoCommessa.BrowserFilter = SottoCommessa_BrowserFilter;
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
        }

        /// <summary>
        /// Entity.Commessa is read on each call, so a changed commessa narrows the next list
        /// without reinitialising.
        /// </summary>
        private void SottoCommessa_BrowserFilter(BrowserFilterArg arg)
        {
            // With a commessa chosen, only its sottocommesse are listed. When Commessa is null,
            // empty or whitespace, all are listed.
            if (!string.IsNullOrWhiteSpace(Entity.Commessa))
            {
                arg.Filters.Add(
                    new DataParameter(
                        "CodCommessa",
                        "CodCommessa",
                        "ANAMatriceCommesse",
                        DataType.String,
                        Operator.Equal,
                        Entity.Commessa));
            }
        }

        /// <summary>
        /// The parameter compares PRDOperai.Disattivo to false, so workers with a true flag are
        /// excluded.
        /// </summary>
        private void Personale_BrowserFilter(BrowserFilterArg arg)
        {
            // Only workers not flagged Disattivo are offered.
            arg.Filters.Add(new DataParameter(
                "NotDisattivo",
                "Disattivo",
                "PRDOperai",
                DataType.Boolean,
                Operator.Equal,
                false
                ));
        }
    }
}
