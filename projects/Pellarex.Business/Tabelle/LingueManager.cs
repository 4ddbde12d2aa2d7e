namespace Pellarex.Tabelle
{
    #region declarations

    using Pellarex.EstroAF;

    #endregion

    /// <summary>
    /// Manager UI per l'entità <see cref="LingueEntity"/>.
    /// </summary>
    public class LingueManager : UIManagerBase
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
			// Only the card command is created. This manager sets no field locks, lookups or value
			// rules for languages.
			this.mCommand	= this.CreateCommand<CardCommand>();
		}

		#region properties

		/// <summary>
		/// Entità di business <see cref="LingueEntity"/>gestita da questo manager.
		/// </summary>
		public LingueEntity	Entity
		{
			get
			{
				return this.mEntity as LingueEntity;
			}
		}

		#endregion
	}
}
