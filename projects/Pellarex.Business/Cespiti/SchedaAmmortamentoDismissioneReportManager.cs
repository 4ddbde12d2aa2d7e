/*
 * Holds a base report manager and two managers derived from it. The base OnInit binds the
 * SottoClasse lookup to ClasseCespite, and its data hooks lock SottoClasse while no class is set.
 * They also tie TotaliGenerali to Categoria: general totals are on and editable only while no
 * category is chosen. AmmortamentoCespitiReportManager adds a Categoria view.
 * DismissioneCespitiReportManager adds Categoria and Cespite lookups filtered on TipoCespite.
 */
using Pellarex.EstroAF;
using Pellarex.Common;

namespace Pellarex.Cespiti
{
    public class AmmortamentoCespitiReportManager : SchedaAmmortamentoDismissioneReportManager
    {
        /// <summary>
        /// Each class here declares its own mServerCommand, which hides the base field. base.OnInit
        /// fills the base one, and this class fills its own.
        /// </summary>
        protected ReportCommand mServerCommand;

        public AmmortamentoCespitiReportEntity Entity { get => (AmmortamentoCespitiReportEntity)mEntity; }

        public AmmortamentoCespitiReportManager()
        {
        }

        public CodeControlDescriptor Categoria { get; protected set; }
        public override void OnInit()
        {
            base.OnInit();
            // In this manager Categoria gets a view but no BrowserFilter, unlike in the
            // Dismissione manager.
            Categoria.ViewName = nameof(ViewNames.CategorieCespiti);
            mServerCommand = CreateCommand<ReportCommand>();
        }
    }

    public class DismissioneCespitiReportManager : SchedaAmmortamentoDismissioneReportManager
    {
        protected ReportCommand mServerCommand;

        public DismissioneCespitiReportEntity Entity { get => (DismissioneCespitiReportEntity)mEntity; }

        public DismissioneCespitiReportManager()
        {
        }

        public CodeControlDescriptor Categoria { get; protected set; }

        public CodeControlDescriptor Cespite { get; protected set; }


        public override void OnInit()
        {
            mServerCommand = CreateCommand<ReportCommand>();
            base.OnInit();

            this.Categoria.ViewName = nameof(ViewNames.CategorieCespiti);
            Categoria.BrowserFilter = Categoria_BrowserFilter;
            // Assets come from the CespitiInAmmMateriali view rather than the CespitiInAmm view
            // used by the other managers.
            Cespite.ViewName = nameof(ViewNames.CespitiInAmmMateriali);
            Cespite.BrowserFilter = Cespite_BrowserFilter;
        }

        private void Categoria_BrowserFilter(BrowserFilterArg arg)
        {
            // Operator.GreatEqual keeps each TipoCespite whose numeric enum value is at least that
            // of TipologiaCespite.RisparmioPluriennale. The Cespite browser below uses the same
            // condition.
            arg.Filters.Add(new DataParameter("TipoCespite", "TipoCespite", null, DataType.Int, Operator.GreatEqual, Pellarex.Enum.TipologiaCespite.RisparmioPluriennale));
        }

        private void Cespite_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("TipoCespite", "TipoCespite", null, DataType.Int, Operator.GreatEqual, Pellarex.Enum.TipologiaCespite.RisparmioPluriennale));
        }
    }

    public class SchedaAmmortamentoDismissioneReportManager : UIManagerBase
    {
        protected ReportCommand mServerCommand;

        public SchedaAmmortamentoDismissioneReportEntity Entity { get => (SchedaAmmortamentoDismissioneReportEntity)mEntity; }

        public SchedaAmmortamentoDismissioneReportManager()
        {
        }

        public ControlDescriptor TotaliGenerali { get; protected set; }
        public CodeControlDescriptor SottoClasse { get; protected set; }
        public override void OnInit()
        {
            mServerCommand = CreateCommand<ReportCommand>();
            SottoClasse.ViewName = nameof(ViewNames.SottoClasseCespiti);
            SottoClasse.BrowserFilter = SottoClasse_BrowserFilter;
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            SottoClasse.IsReadOnly = string.IsNullOrWhiteSpace(Entity.ClasseCespite);
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            switch (e.Property)
            {
                // Changing the class clears SottoClasseCespite, because the subclass browser only
                // offers subclasses of the current ClasseCespite.
                case nameof(Entity.ClasseCespite):
                    SottoClasse.IsReadOnly = string.IsNullOrWhiteSpace(Entity.ClasseCespite);
                    Entity.SottoClasseCespite = string.Empty;
                    break;
                case nameof(Entity.Categoria):
                    // When Categoria is blank, StampaTotaliGenerali is forced true and left
                    // editable. When any category is set, it is forced false and locked, so the
                    // flag cannot be turned back on while a category is chosen.
                    if (string.IsNullOrWhiteSpace(Entity.Categoria))
                    {
                        Entity.StampaTotaliGenerali = true;
                        TotaliGenerali.IsReadOnly = false;
                    }
                    else
                    {
                        Entity.StampaTotaliGenerali = false;
                        TotaliGenerali.IsReadOnly = true;
                    }
                    break;
                default:
                    break;
            }
        }

        private void SottoClasse_BrowserFilter(BrowserFilterArg arg)
        {
            // Same class filter as the other managers, but reading ClasseCespite, the property
            // name this entity uses.
            arg.Filters.Add(new DataParameter("CodClasseCespite", "CodClasseCespite", null, DataType.String, Operator.Equal, Entity.ClasseCespite));
        }
    }
}
