/*
 * Backs a report screen whose Codici picker draws its codes from the CategorieScontiFornitori
 * view. OnInit creates the report command and assigns that view.
 */
namespace Pellarex.Tabelle
{
    using Pellarex.EstroAF;

    public class CategorieScontiFornitoriReportManager : UIManagerBase
    {
        protected ReportCommand mServerCommand;

        public CodeControlDescriptor Codici { get; protected set; }

        /// <summary>
        /// This is a direct cast, so reading Entity throws InvalidCastException if mEntity holds
        /// another type.
        /// </summary>
        public CategorieScontiFornitoriReportEntity Entity => (CategorieScontiFornitoriReportEntity)this.mEntity;

        public CategorieScontiFornitoriReportManager()
        {
        }

        public override void OnInit()
        {
            this.mServerCommand = this.CreateCommand<ReportCommand>();
            this.Codici.ViewName = "CategorieScontiFornitori";
        }

        /// <summary>
        /// Only forwards to the base load handling.
        /// </summary>
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
        }
    }
}
