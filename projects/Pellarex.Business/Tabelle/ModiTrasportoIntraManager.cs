namespace Pellarex.Tabelle
{
    #region declarations

    using Pellarex.EstroAF;

    #endregion

    /// <summary>
    /// Manager UI per l'entità <see cref="ModiTrasportoIntraEntity"/>.
    /// </summary>
    public class ModiTrasportoIntraManager : UIManagerBase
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
            // The as cast returns null instead of throwing when the loaded entity is of another
            // type. No field rules are applied here.
            this.mCommand	= this.CreateCommand<CardCommand>();
        }

        #region properties

        /// <summary>
        /// Entità di business <see cref="ModiTrasportoIntraEntity"/>gestita da questo manager.
        /// </summary>
        public ModiTrasportoIntraEntity	Entity
        {
            get
            {
                return this.mEntity as ModiTrasportoIntraEntity;
            }
        }

        #endregion
    }
}
