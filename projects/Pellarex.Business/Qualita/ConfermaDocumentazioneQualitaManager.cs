namespace Pellarex.Qualita
{
    using Pellarex.EstroAF;
    using Pellarex.EstroAF.Core;

    /// <summary>
    /// MANAGER PER IL DETTAGLIO ConfermaDocumentazioneQualita
    /// </summary>
    public class ConfermaDocumentazioneQualitaManager : UIManagerBase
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
        /// Restituisce l'Entita' [ConfermaDocumentazioneQualitaEntity]
        /// </summary>
        public ConfermaDocumentazioneQualitaEntity Entity
        {
            // A direct cast: it throws InvalidCastException when mEntity is of another type. Null
            // passes through as null.
            get { return (ConfermaDocumentazioneQualitaEntity)(object)mEntity; }
        }
        #endregion

        #region ---- Costruttori ----
        /// <summary>
        /// Costruttore
        /// </summary>
        public ConfermaDocumentazioneQualitaManager()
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
            // Call the base first, so the entity's fields are loaded before the usage flag is
            // read.
            base.OnDataLoaded();
            // A document that is already in use cannot be confirmed in place. Tick "new revision"
            // and lock it so the user cannot untick it. Otherwise the box keeps its loaded value
            // and stays editable.
            if (Entity.DocumentazioneUtilizzata == true)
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
                    // The entity itself is the result, handing the edited values back. "Close"
                    // leaves Result untouched, which marks the dialog as cancelled.
                    Entity.Result = Entity;
                    break;
                case "Close":
                    break;
                default:
                    break;
            }
        }
        #endregion

    }
}
