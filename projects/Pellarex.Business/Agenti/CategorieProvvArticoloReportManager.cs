
/*
 * Configures the filter screen for the article commission category report. OnInit creates the
 * report command, keeps it in mServerCommand and binds the Codici selector to the
 * CategorieProvvArticolo view. Entity exposes the shared base entity cast to this report's entity
 * type.
 */
namespace Pellarex.Agenti
{
    using Pellarex.EstroAF;
    using Pellarex.Agenti;

    /// <summary>
    /// Filter screen for the article commission category report. The code selector browses the
    /// article commission categories.
    /// </summary>
    public class CategorieProvvArticoloReportManager : UIManagerBase
    {
        protected ReportCommand mServerCommand;

        public CodeControlDescriptor Codici { get; protected set; }

        public new CategorieProvvArticoloReportEntity Entity
        {
            get
            {
                // This is a direct cast, so a base entity of any other type throws
                // InvalidCastException instead of returning null.
                return (CategorieProvvArticoloReportEntity)mEntity;
            }
        }

        public CategorieProvvArticoloReportManager()
            : base()
        {
        }

        public override void OnInit()
        {
            mServerCommand = this.CreateCommand<ReportCommand>();
            Codici.ViewName = "CategorieProvvArticolo";
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
        }
    }
}
