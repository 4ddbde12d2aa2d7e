namespace Pellarex.Qualita
{
    using Pellarex.EstroAF;
    using Pellarex.EstroAF.Core;

    /// <summary>
    /// MANAGER PER IL DETTAGLIO ConfermaModulo
    /// </summary>
    public class ConfermaModuloManager : UIManagerBase
    {
        #region ---- Attributi ----
        /// <summary>
        /// Dichiara il comando server Modal
        /// </summary>
        protected ModalCommand mServerCommand;
        #endregion

        #region ---- Proprietà ----
        /// <summary>
        /// Restituisce il controllo [NuovaRevisione]
        /// </summary>
        public ControlDescriptor NuovaRevisione { get; protected set; }

        /// <summary>
        /// Restituisce l'Entita' [ConfermaModuloEntity]
        /// </summary>
        public ConfermaModuloEntity Entity
        {
            // A direct cast: it throws when mEntity is of another type. Null stays null.
            get { return (ConfermaModuloEntity)(object)mEntity; }
        }
        #endregion

        #region ---- Costruttori ----
        /// <summary>
        /// Costruttore
        /// </summary>
        public ConfermaModuloManager()
        {
        }
        #endregion

        #region ---- Override ----
        /// <summary>
        /// Inizializza il manager
        /// </summary>
        public override void OnInit()
        {
            mServerCommand = CreateCommand<ModalCommand>();
        }

        /// <summary>
        /// Evento esegutio dopo il caricamento dei dati.
        /// </summary>
        protected override void OnDataLoaded()
        {
            // Call the base first, so the usage flag is loaded before it is read.
            base.OnDataLoaded();
            // A form that is already in use must get a new revision. The box is ticked and locked,
            // so the user cannot confirm over the used form.
            if (Entity.ModuloUtilizzato == true)
            {
                NuovaRevisione.IsReadOnly = true;
                Entity.NuovaRevisione = true;
            }

        }

        /// <summary>
        /// Azioni richieste dal server
        /// </summary>
        /// <param name="action">Azione da eseguire.</param>
        protected override void OnAction(string action)
        {
            switch (action)
            {
                case "Ok":
                    // Hands the edited entity back as the result. "Close" leaves Result unset,
                    // which marks the dialog as cancelled.
                    Entity.Result = Entity;
                    break;
                case "Close":
                    //Non va inserito alcun codice qua dentro.
                    break;
                default:
                    break;
            }
        }
        #endregion

    }
}        
