/*
 * Drives the quote maintenance screen: the user picks a counterpart from either the leads list or
 * the customer list, then refreshes or executes through one server command. The entity's IsLeads
 * flag chooses the list, both on load and when "Contact" toggles it.
 */
using Pellarex.EstroAF;
using Pellarex.Vendite;

namespace Pellarex.Vendite
{
    public class ManutenzioneOfferteManager : UIManagerBase
    {
        protected ActionViewCommand mServerCommand;

        /// <summary>
        /// Read on load only; the toggle sets the view names directly.
        /// </summary>
        protected string ViewAnagrafica
        {
            get
            {
                if (Entity.IsLeads)
                    return "AnagraficaLeads";
                else
                    return "AnagraficaClienti";
            }
        }

        public CodeControlDescriptor IdAnagrafica { get; protected set; }

        public ManutenzioneOfferteEntity Entity
        {
            get { return (ManutenzioneOfferteEntity)this.mEntity; }
        }

        #region ManagerBase Members

        public override void OnInit()
        {
            this.mServerCommand = CreateCommand<ActionViewCommand>();
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            // Done after the base load so IsLeads already holds the loaded value.
            this.IdAnagrafica.ViewName = ViewAnagrafica;
        }

        protected override void OnAction(string action)
        {
            switch (action)
            {
                case "Refresh":
                    this.mServerCommand.ExecuteAction("Refresh", Entity);
                    break;
                case "Contact":
                    this.CambiaLeadsCliente();
                    break;
                case "Execute":
                    this.mServerCommand.ExecuteAction("Execute", Entity);
                    // The confirmation is shown once ExecuteAction returns, and the returned
                    // result is not read here.
                    this.ClientCommand.ShowUserMessage(new TextItem("Operazione effettuata correttamente."));
                    break;
                default:
                    break;
            }
        }

        #endregion ManagerBase Members

        /// <summary>
        /// Flips IsLeads and points the lookup at the matching list. The id of the counterpart
        /// already chosen is left as it is.
        /// </summary>
        protected void CambiaLeadsCliente()
        {
            if (this.Entity.IsLeads == false)
            {
                this.IdAnagrafica.ViewName = "AnagraficaLeads";
                this.Entity.IsLeads = true;
            }
            else
            {
                this.IdAnagrafica.ViewName = "AnagraficaClienti";
                this.Entity.IsLeads = false;
            }
        }
    }
}
