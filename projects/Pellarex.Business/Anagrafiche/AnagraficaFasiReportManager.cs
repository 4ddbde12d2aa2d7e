/*
 * Report manager that creates a report command and binds the Personale lookup to the Operai view,
 * filtering its browser so that rows whose Disattivo flag is set are not offered.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Analitica;

namespace Pellarex.Anagrafiche
{
    public class AnagraficaFasiReportManager : UIManagerBase
    {
        protected ReportCommand mServerCommand;

        public AnagraficaFasiReportEntity Entity => (AnagraficaFasiReportEntity)mEntity;

        public CodeControlDescriptor Personale { get; protected set; }

        public AnagraficaFasiReportManager()
        {
        }



        public override void OnInit()
        {
            mServerCommand = CreateCommand<ReportCommand>();


            // Personale must already be assigned when OnInit runs, as it is dereferenced here
            // without a null check.
            Personale.ViewName = "Operai";
            Personale.BrowserFilter = Personale_BrowserFilter;

        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
        }
        

        private void Personale_BrowserFilter(BrowserFilterArg arg)
        {
            // The browser lists only PRDOperai rows whose Disattivo field equals false; rows where
            // it is true are hidden.
            arg.Filters.Add(new DataParameter("NotDisattivo", "Disattivo", "PRDOperai", DataType.Boolean, Operator.Equal, false));

        }

    }
}
