
namespace Pellarex.Contabilita
{
    /// <summary>
    /// Gestore della videata "TipoRettificaBDGEconomico".
    /// </summary>
    public class TipoRettificaBDGEconomicoManager : Pellarex.EstroAF.UIManagerBase
    {
        private Pellarex.EstroAF.CardCommand mServerCommand;

        #region constructors
        public TipoRettificaBDGEconomicoManager()
        {

        }
        #endregion

        /// <summary>
        /// Get Entity di tipo TipoRettificaBDGEconomicoEntity.
        /// </summary>
        public TipoRettificaBDGEconomicoEntity Entity
        => mEntity as TipoRettificaBDGEconomicoEntity;

        /// <summary>
        /// Init gestione controlli
        /// </summary>
        public override void OnInit()
        {
            base.OnInit();
            // The card command is created after base initialisation. This screen needs no further
            // control setup.
            mServerCommand = CreateCommand<Pellarex.EstroAF.CardCommand>();

        }

    }
}
