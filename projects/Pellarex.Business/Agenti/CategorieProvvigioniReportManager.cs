
/*
 * Configures the filter screen for the commission category report. OnInit creates the report
 * command, keeps it in mServerCommand and binds the Categoria selector to the CategorieProvvigioni
 * view. Entity exposes the shared base entity cast to this report's entity type.
 */
namespace Pellarex.Agenti
{
    using Pellarex.EstroAF;
    using Pellarex.Agenti;

    /// <summary>
    /// Filter screen for the commission category report. The category selector browses the
    /// commission categories.
    /// </summary>
    public class CategorieProvvigioniReportManager : UIManagerBase
    {
        protected ReportCommand mServerCommand;

        public CodeControlDescriptor Categoria { get; protected set; }

        public new CategorieProvvigioniReportEntity Entity
        {
            get
            {
                return (CategorieProvvigioniReportEntity)mEntity;
            }
        }

        public CategorieProvvigioniReportManager()
            : base()
        {
        }

        public override void OnInit()
        {
            mServerCommand = this.CreateCommand<ReportCommand>();
            // Categoria must already be assigned before OnInit runs, or this line throws
            // NullReferenceException.
            Categoria.ViewName = "CategorieProvvigioni";
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
        }
    }
}
