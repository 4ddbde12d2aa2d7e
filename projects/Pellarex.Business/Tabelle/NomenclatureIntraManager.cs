namespace Pellarex.Tabelle
{
    #region declarations

    using Pellarex.EstroAF;

    #endregion

    /// <summary>
    /// Manager UI per l'entità <see cref="NomenclatureIntraEntity"/>.
    /// </summary>
    public class NomenclatureIntraManager : UIManagerBase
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
			// Only the card command is created. The as cast in Entity yields null for an entity of
			// another type.
			this.mCommand	= this.CreateCommand<CardCommand>();
		}

		#region properties

		/// <summary>
		/// Entità di business <see cref="NomenclatureIntraEntity"/>gestita da questo manager.
		/// </summary>
		public NomenclatureIntraEntity	Entity
		{
			get
			{
				return this.mEntity as NomenclatureIntraEntity;
			}
		}

		#endregion
	}
}
