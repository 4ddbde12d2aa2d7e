/*
 * Backs a report screen whose single Conto picker is configured in OnInit. After creating the
 * report command, it applies the user's account mask, the browser start setting and the
 * PianoDeiConti view.
 */
namespace Pellarex.Tabelle
{
    using Pellarex.EstroAF;
    using Pellarex.Common;

    public class PianoDeiContiReportManager : UIManagerBase
    {
        protected ReportCommand mServerCommand;

        /// <summary>
        /// The direct cast throws when mEntity is of another type.
        /// </summary>
        public PianoDeiContiReportEntity Entity => (PianoDeiContiReportEntity)this.mEntity;

        public PianoDeiContiReportManager()
        {
        }

        public CodeControlDescriptor Conto { get; protected set; }

        public override void OnInit()
        {
            this.mServerCommand = this.CreateCommand<ReportCommand>();
            // The mask is read at each OnInit from UserContext.Current, so the picker follows the
            // user who is active when the screen initialises.
            this.Conto.Mask = CurrentUserContext.MaskConto(UserContext.Current); // restituisce la maschera impostata nel profilo dell'utente
            this.Conto.BrowserStart = UIUtility.BrowserStartPDC; // rimozione caratteri extra per la ricerca dei conti
            this.Conto.ViewName = "PianoDeiConti";
        }
    }
}
