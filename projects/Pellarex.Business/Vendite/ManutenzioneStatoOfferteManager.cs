/*
 * Manager for the page that changes the status of sales offers. OnInit creates the server command
 * and sets the lookup views. Button actions either toggle the counterpart list between leads and
 * customers, or send the whole entity to the server to refresh or save the offer selection.
 */
using Pellarex.EstroAF;


namespace Pellarex.Vendite
{
    public class ManutenzioneStatoOfferteManager : UIManagerBase
    {
        /// <summary>
        /// Created in OnInit; it is null until OnInit has run.
        /// </summary>
        protected ActionViewCommand mServerCommand;

        #region Descrittori
        public CodeControlDescriptor IdAnagrafica { get; protected set; }
        public CodeControlDescriptor CodClasseOfferta { get; protected set; }
        public CodeControlDescriptor IdStatoOfferta { get; protected set; }
        public CodeControlDescriptor NuovoStatoOfferta { get; protected set; }
        public GridControlDescriptor SelezioneOfferte { get; protected set; }
        #endregion

        /// <summary>
        /// Entity del manager
        /// </summary>
        public new ManutenzioneStatoOfferteEntity Entity
        {
            get { return (ManutenzioneStatoOfferteEntity)mEntity; }
        }

        /// <summary>
        /// Costruttore
        /// </summary>
        public ManutenzioneStatoOfferteManager()
        {
        }

        /// <summary>
        /// Inizializzatore del manager
        /// </summary>
        public override void OnInit()
        {
            base.OnInit();
            mServerCommand = CreateCommand<ActionViewCommand>();
            CodClasseOfferta.ViewName = "CodClasseOfferteVendita";
            IdStatoOfferta.ViewName = "StatoOfferta";
            // The current-status filter and the new status read the same status view.
            NuovoStatoOfferta.ViewName = "StatoOfferta";
            IdAnagrafica.ViewName = "AnagraficaLeads";
            // The grid is filled only from the server, so the user cannot add rows.
            SelezioneOfferte.AllowAddNew = false; //Viene impedito all'utente di poter mettere delle righe
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
        }

        /// <summary>
        /// Metodo invocato quando ci sono dei clic su button nel client
        /// </summary>
        /// <param name="action"></param>
        protected override void OnAction(string action)
        {
            base.OnAction(action);
            // Switching between leads and customers clears the chosen counterpart, because an id
            // from one list has no meaning in the other. The lookup view is then recomputed.
            if (action == "LeadsCliente")
            {
                if (Entity.Leads)
                {
                    Entity.Leads = false;
                }
                else
                {
                    Entity.Leads = true;
                }

                Entity.IdAnagrafica = 0;
                IdAnagrafica.ViewName = GetViewNameAnagrafica;
            }
            else if (action == "Refresh")
            {
                // Refresh and Save both send the entire entity to the server action of the same
                // name.
                mServerCommand.ExecuteAction("Refresh", Entity);
            }
            else if (action == "Save")
            {
                mServerCommand.ExecuteAction("Save", Entity);
            }

        }
        #region Function ViewName Anagrafica in base al radiogroup Leads
        /// <summary>
        /// Returns the leads view when Leads is true; otherwise it returns the customers view.
        /// </summary>
        protected string GetViewNameAnagrafica
        {
            get
            {
                if (Entity.Leads)
                    return "AnagraficaLeads";
                return "AnagraficaClienti";
            }
        }

        #endregion
    }

}
