using Pellarex.EstroAF;


namespace Pellarex.Distinte
{
    /// <summary>
    /// Manager del Portafoglio banche
    /// </summary>
    public class PortafoglioBancheManager : UIManagerBase
    {
        #region Variabili private

        /// <summary>
        /// Serve per eseguire i metodi lato server
        /// </summary>
        protected ModalCommand mServerCommand;

        #endregion Variabili private


        #region Propietà

        /// <summary>
        /// Riferimento all'Entity
        /// </summary>
        public PortafoglioBancheEntity Entity
        {
            get
            {
                return mEntity as PortafoglioBancheEntity;
            }
        }

        #endregion Propietà


        #region Eventi overridati

        /// <summary>
        /// Scatta alla creazione del manager
        /// </summary>
        public override void OnInit()
        {
            mServerCommand = CreateCommand<ModalCommand>();
        }


        /// <summary>
        /// Scatta dopo il caricamento dei dati
        /// </summary>
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            // The flag comes with the loaded data. This is only a warning: the form still opens
            // and shows data that may be inconsistent for banks without a main bank.
            if (this.Entity.WarningBanchePrincipali)
                this.ClientCommand.ShowUserMessage(new MessageItem("Attenzione, sono presenti banche a cui non è stata collegata la banca principale. " +
                    "I dati potrebbero presentare delle incongruenze", MessageType.Warning));
        }

        #endregion Eventi overridati
    }
}
