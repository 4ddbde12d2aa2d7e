namespace Pellarex.Tabelle
{
    #region declarations

    using Pellarex.EstroAF;

    #endregion

    /// <summary>
    /// Manager UI per l'entità <see cref="ServiziCPAEntity"/>.
    /// </summary>
    public class ServiziCPAManager : UIManagerBase
    {
        /// <summary>
        /// Comando del manager.
        /// </summary>
        protected CardCommand mCommand;

        /// <summary>
        /// Metodo richiamato all'inizializzazione del manager lato UI.
        /// </summary>
        public override void OnInit()
        {
            this.mCommand = this.CreateCommand<CardCommand>();
        }

        #region properties

        /// <summary>
        /// Entità di business <see cref="ServiziCPAEntity"/>gestita da questo manager.
        /// </summary>
		public ServiziCPAEntity	Entity
        {
            get
            {
                // The direct cast throws InvalidCastException for an entity of another type,
                // unlike the as casts in the other managers.
                return (ServiziCPAEntity)this.mEntity;
            }
        }

        #endregion

        /// <summary>
        /// Metodo richiamato dopo il caricamento dell'entity in input.
        /// </summary>
        protected override void OnDataLoaded()
        {
            // This adds nothing to the base load handling.
            base.OnDataLoaded();

        }
    }
}
