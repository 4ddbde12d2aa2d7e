/*
 * Sets up a report's parameter screen by narrowing three lookups. Machines and operators are
 * limited to the chosen work centre when one is set, operators are always limited to active ones,
 * and sub-orders are limited to the chosen order. The sub-order field is locked while no order is
 * set and cleared whenever the order changes. The filters read the entity each time a lookup
 * opens, so they follow later changes without rewiring.
 */
#region

using System.Data.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;

#endregion

namespace Pellarex.Produzione
{
    public class MovimentiAvanzamentoFasiReportManager : UIManagerBase
    {
        /// <summary>
        /// Yields null rather than throwing if the bound entity is of another type.
        /// </summary>
        public MovimentiAvanzamentoFasiReportEntity Entity => mEntity as MovimentiAvanzamentoFasiReportEntity;

        protected ReportCommand mServerCommand;

        public CodeControlDescriptor Macchinario { get; protected set; }
        public CodeControlDescriptor Personale { get; protected set; }
        public CodeControlDescriptor SottoCommessa { get; protected set; }

        #region Eventi del manager

        public override void OnInit()
        {
            mServerCommand = CreateCommand<ReportCommand>();

            Macchinario.ViewName = "Macchinari";
            Macchinario.BrowserFilter = Macchinario_BrowserFilter;

            Personale.ViewName = "Operai";
            Personale.BrowserFilter = Personale_BrowserFilter;

            SottoCommessa.ViewName = "Sottocommesse";
            SottoCommessa.BrowserFilter = Sottocommessa_BrowserFilter;
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            // A null or empty order locks the sub-order field.
            SottoCommessa.IsReadOnly = string.IsNullOrEmpty(Entity.Commessa);
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            switch (e.Property)
            {
                case nameof(MovimentiAvanzamentoFasiReportEntity.Commessa):
                    SottoCommessa.IsReadOnly = string.IsNullOrEmpty(Entity.Commessa);
                    // Cleared on every order change, so a sub-order picked under the previous
                    // order cannot remain.
                    Entity.Sottocommessa = string.Empty;
                    break;
            }
        }

        #endregion

        /// <summary>
        /// With a blank work centre no condition is added here.
        /// </summary>
        private void Macchinario_BrowserFilter(BrowserFilterArg arg)
        {
            if(!string.IsNullOrWhiteSpace(Entity.CentroLavoro))
            {
                arg.Filters.Add(new DataParameter
                ("CodCentro",
                 "CodCentro",
                 "PRDMacchinari",
                 DataType.String,
                 Operator.Equal,
                 Entity.CentroLavoro));
            }
        }

        private void Personale_BrowserFilter(BrowserFilterArg arg)
        {
            // Applied in every case, so operators flagged Disattivo are excluded even when no work
            // centre is chosen.
            arg.Filters.Add(new DataParameter
            ("NotDisattivo",
             "Disattivo",
             "PRDOperai",
             DataType.Boolean,
             Operator.Equal,
             false));

            // Added on top of the active filter; with a centre set, only operators that are active
            // and belong to it are offered.
            if(!string.IsNullOrWhiteSpace(Entity.CentroLavoro))
            {
                arg.Filters.Add(new DataParameter
                ("CodCentro",
                 "CodCentro",
                 "PRDOperai",
                 DataType.String,
                 Operator.Equal,
                 Entity.CentroLavoro));
            }
        }

        /// <summary>
        /// Offers only sub-orders of the current order; a blank order adds no condition here.
        /// </summary>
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
