/*
 * Backs a report screen whose Codici picker reads codes from the CategorieClienti view. OnInit
 * creates the report command and sets the view, and data loading defers entirely to the base.
 */
namespace Pellarex.Tabelle
{
    using Pellarex.EstroAF;

    public class MatriceScontiClienteReportManager : UIManagerBase
    {
        protected ReportCommand mServerCommand;

        public CodeControlDescriptor Codici { get; protected set; }

        /// <summary>
        /// The direct cast throws if mEntity is not a MatriceScontiClienteReportEntity.
        /// </summary>
        public MatriceScontiClienteReportEntity Entity => (MatriceScontiClienteReportEntity)this.mEntity;

        public MatriceScontiClienteReportManager()
        {
        }

        public override void OnInit()
        {
            this.mServerCommand = this.CreateCommand<ReportCommand>();
            this.Codici.ViewName = "CategorieClienti";
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
        }
    }
}
