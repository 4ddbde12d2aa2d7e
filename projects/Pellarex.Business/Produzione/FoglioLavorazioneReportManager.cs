/*
 * Sets up a report's parameter screen with one dependent pair of fields. The sub-order lookup is
 * narrowed to the chosen order, and the sub-order field is locked while no order is set and
 * cleared whenever the order changes.
 */
#region

using System.Data.Common;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF;
using Pellarex.Common;

#endregion

namespace Pellarex.Produzione
{
    public class FoglioLavorazioneReportManager : UIManagerBase
    {
        /// <summary>
        /// Yields null rather than throwing if the bound entity is of another type.
        /// </summary>
        public FoglioLavorazioneReportEntity Entity => mEntity as FoglioLavorazioneReportEntity;

        protected ReportCommand mServerCommand;

        #region Eventi del manager

        public override void OnInit()
        {
            mServerCommand = CreateCommand<ReportCommand>();

            // Wired once; the filter reads Entity.Commessa each time the lookup opens.
            Sottocommessa.ViewName = "Sottocommesse";
            Sottocommessa.BrowserFilter = Sottocommessa_BrowserFilter;
        }

        public CodeControlDescriptor Sottocommessa { get; protected set; }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            // A null or empty order locks the sub-order field.
            Sottocommessa.IsReadOnly = string.IsNullOrEmpty(Entity.Commessa);
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            switch (e.Property)
            {
                case nameof(FoglioLavorazioneReportEntity.Commessa):
                    Sottocommessa.IsReadOnly = string.IsNullOrEmpty(Entity.Commessa);
                    // Cleared on every order change, so a sub-order from the previous order cannot
                    // remain.
                    Entity.Sottocommessa = string.Empty;
                    break;
            }
        }

        #endregion Eventi del manager

        private void Sottocommessa_BrowserFilter(BrowserFilterArg arg)
        {
            if(!string.IsNullOrWhiteSpace(Entity.Commessa))
            {
                arg.Filters.Add(new DataParameter
                ("CodCommessa",
                 "CodCommessa",
                 "ANAMatriceCommesse",
                 DataType.String,
                 Operator.Equal,
                 Entity.Commessa));
            }
        }
    }
}
