/*
 * Backs a report screen whose Codici picker reads codes from the CategorieFornitori view. OnInit
 * creates the report command and sets the view, and the load override simply calls the base.
 */
namespace Pellarex.Tabelle
{
    using Pellarex.EstroAF;

    public class MatriceScontiFornitoreReportManager : UIManagerBase
    {
        protected ReportCommand mServerCommand;

        public CodeControlDescriptor Codici { get; protected set; }

        /// <summary>
        /// The direct cast throws if mEntity is not a MatriceScontiFornitoreReportEntity.
        /// </summary>
        public MatriceScontiFornitoreReportEntity Entity => (MatriceScontiFornitoreReportEntity)this.mEntity;

        public MatriceScontiFornitoreReportManager()
        {
        }

        public override void OnInit()
        {
            this.mServerCommand = this.CreateCommand<ReportCommand>();
            this.Codici.ViewName = "CategorieFornitori";
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
        }
    }
}
