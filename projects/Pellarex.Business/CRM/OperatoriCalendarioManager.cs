/*
 * Manager for the OperatoriCalendarioEntity card: OnInit creates a CardCommand and points the
 * three code lookups at their views, and OnDataLoaded then reads entity flags to set the mobile
 * mask and lock the filter controls.
 */
using Pellarex.CRM;
using Pellarex.EstroAF;

namespace Pellarex.CRM
{
    public class OperatoriCalendarioManager : UIManagerBase
    {
        protected CardCommand mServerCommand;

        public OperatoriCalendarioManager()
        {
        }

        public OperatoriCalendarioEntity Entity
        {
            get { return this.mEntity as OperatoriCalendarioEntity; }
        }

        public CodeControlDescriptor Etichetta { get; protected set; }

        public CodeControlDescriptor UtenteLogin { get; protected set; }

        public CodeControlDescriptor GruppoCRM { get; protected set; }

        public ControlDescriptor GestioneFiltriAttivita { get; protected set; }

        public ControlDescriptor GestioneFiltriAttivitaTicket { get; protected set; }

        public TextControlDescriptor Portatile { get; protected set; }

        public override void OnInit()
        {
            this.mServerCommand = base.CreateCommand<CardCommand>();
            // Each descriptor must already be assigned here, because a null one throws before the
            // remaining views are set.
            Etichetta.ViewName = "Etichette";
            UtenteLogin.ViewName = "UtentiLogin";
            GruppoCRM.ViewName = "GruppiCRM";
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            // The mask is set only when the flag is true; otherwise Portatile keeps whatever mask
            // it already has.
            if (Entity.UtilizzaFormattazioneCampiTelefonici)
                Portatile.Mask = "#00000000000000";
            // The check is inverted: each filter control becomes read-only when its entity flag is
            // false.
            GestioneFiltriAttivita.IsReadOnly = !Entity.GestioneFiltriAttivita;
            GestioneFiltriAttivitaTicket.IsReadOnly = !Entity.GestioneFiltriAttivitaTicket;
        }
    }
}
