using Pellarex.EstroAF;

namespace Pellarex.TimeSheet
{
    public class NotaSpeseReportManager : UIManagerBase
    {
        private ReportCommand mServerCommand;
        public CodeControlDescriptor Commessa { get; protected set; }
        public CodeControlDescriptor Personale { get; protected set; }
        public CodeControlDescriptor SottoCommessa { get; protected set; }

        public NotaSpeseReportEntity Entity
        {
            get { return (NotaSpeseReportEntity)mEntity; }
        }

        public NotaSpeseReportManager()
        {
        }

        public override void OnInit()
        {
            base.OnInit();
            mServerCommand = CreateCommand<ReportCommand>();
            Personale.ViewName = nameof(Anagrafiche.Operai);
            Personale.BrowserFilter = Personale_BrowserFilter;
            // Commessa gets no browser filter, so every commessa is offered.
            Commessa.ViewName = nameof(Analitica.Commesse);
            SottoCommessa.ViewName = nameof(Analitica.SottoCommesse);
            SottoCommessa.BrowserFilter = SottoCommessa_BrowserFilter;
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
        }

        private void SottoCommessa_BrowserFilter(BrowserFilterArg arg)
        {
            // With a commessa chosen, only its sottocommesse are listed. When Commessa is null,
            // empty or whitespace, all are listed.
            if (!string.IsNullOrWhiteSpace(Entity.Commessa))
            {
                arg.Filters.Add(
                    new DataParameter(
                        nameof(MatriceCommesse.CodCommessa),
                        nameof(MatriceCommesse.CodCommessa),
                        "ANAMatriceCommesse",
                        DataType.String,
                        Operator.Equal,
                        Entity.Commessa));
            }
        }

        private void Personale_BrowserFilter(BrowserFilterArg arg)
        {
            // Only workers not flagged Disattivo are offered.
            arg.Filters.Add(new DataParameter(
                "NotDisattivo",
                nameof(Operaio.Disattivo),
                "PRDOperai",
                DataType.Boolean,
                Operator.Equal,
                false
                ));
        }
    }
}
