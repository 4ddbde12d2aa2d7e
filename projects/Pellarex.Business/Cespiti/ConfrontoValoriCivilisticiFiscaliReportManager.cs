/*
 * Shared base for several report managers: OnInit binds the SottoClasse and Cespite lookups to
 * their views and filter callbacks. OnDataLoaded and OnDataChanged then keep SottoClasse read-only
 * while no class is set. The subclass browser is filtered by the current Entity.Classe, and the
 * asset filter is an empty virtual hook that derived managers extend.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using System;

namespace Pellarex.Cespiti
{
    public class ConfrontoValoriCivilisticiFiscaliReportManager : UIManagerBase
    {
        protected ReportCommand mServerCommand;

        public ConfrontoValoriCivilisticiFiscaliReportEntity Entity { get => (ConfrontoValoriCivilisticiFiscaliReportEntity)mEntity; }

        public ConfrontoValoriCivilisticiFiscaliReportManager()
        {
        }

        public CodeControlDescriptor SottoClasse { get; protected set; }
        public CodeControlDescriptor Cespite { get; protected set; }

        /// <summary>
        /// SottoClasse and Cespite must already be assigned when this runs, because it dereferences
        /// both.
        /// </summary>
        public override void OnInit()
        {
            mServerCommand = CreateCommand<ReportCommand>();
            SottoClasse.ViewName = nameof(ViewNames.SottoClasseCespiti);
            SottoClasse.BrowserFilter = SottoClasse_BrowserFilter; 
            Cespite.ViewName = nameof(ViewNames.CespitiInAmm);
            Cespite.BrowserFilter = Cespite_BrowserFilter;

        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            SottoClasse.IsReadOnly = string.IsNullOrWhiteSpace(Entity.Classe);
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
           if (e.Property == nameof(Entity.Classe))
            {
                SottoClasse.IsReadOnly = string.IsNullOrWhiteSpace(Entity.Classe);
                // Clearing the subclass on every class change stops a subclass picked under the
                // previous class from surviving, since the browser only offers subclasses of
                // Entity.Classe.
                Entity.SottoClasse = string.Empty;
            }
        }

        private void SottoClasse_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("CodClasseCespite", "CodClasseCespite", null, DataType.String, Operator.Equal, Entity.Classe));
        }

        protected virtual void Cespite_BrowserFilter(BrowserFilterArg arg)
        {
        }
    }
}
