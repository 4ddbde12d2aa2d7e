namespace Pellarex.Tabelle
{
    #region declarations

    using Pellarex.EstroAF;

    #endregion

    /// <summary>
    /// Manager UI per l'entità <see cref="RatingEntity"/>.
    /// </summary>
    public class RatingManager : UIManagerBase
    {
        /// <summary>
        /// Comando del manager.
        /// </summary>
        protected CardCommand mCommand;

        #region properties

        /// <summary>
        /// Entità di business <see cref="RatingEntity"/>gestita da questo manager.
        /// </summary>
		public RatingEntity	Entity
        {
            get
            {
                // The as cast returns null instead of throwing for another entity type. No field
                // rules are set for ratings.
                return this.mEntity as RatingEntity;
            }
        }

        #endregion

        /// <summary>
        /// Metodo richiamato all'inizializzazione del manager lato UI.
        /// </summary>
        public override void OnInit()
        {
            this.mCommand = this.CreateCommand<CardCommand>();
        }
    }
}
