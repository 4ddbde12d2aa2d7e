
/*
 * Configures the filter screen for the agent category report. OnInit creates the report command,
 * keeps it in mServerCommand and binds the Codici selector to the CategorieAgenti view. Entity
 * reads the shared base entity as this report's own type.
 */
namespace Pellarex.Agenti
{
    using Pellarex.EstroAF;
    using Pellarex.Agenti;

    /// <summary>
    /// Filter screen for the agent category report. The code selector browses the agent categories.
    /// </summary>
    public class CategorieAgentiReportManager : UIManagerBase
    {
        protected ReportCommand mServerCommand;

        public CodeControlDescriptor Codici { get; protected set; }

        public new CategorieAgentiReportEntity Entity
        {
            get
            {
                return (CategorieAgentiReportEntity)mEntity;
            }
        }

        public CategorieAgentiReportManager()
            : base()
        {
        }

        public override void OnInit()
        {
            mServerCommand = this.CreateCommand<ReportCommand>();
            // Codici must already be assigned when OnInit runs, or this line throws
            // NullReferenceException.
            Codici.ViewName = "CategorieAgenti";
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
        }
    }
}
