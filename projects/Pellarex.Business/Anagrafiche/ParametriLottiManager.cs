using Pellarex.EstroAF;
using Pellarex;

namespace Pellarex.Anagrafiche
{
    /// <summary>
    /// Classe del manager che comanda la scheda dei lotti
    /// </summary>
    public class ParametriLottiManager : ParametriLottiMatricoleBaseManager
    {

        #region Properties

        /// <summary>
        /// Recupera l'istanza del Master, nel caso in cui ne esista uno
        /// </summary>
        public ParametriLottiEntity Entity
        {
            get
            {
                // The same entity held by the base class, typed as ParametriLottiEntity; the cast
                // throws for any other entity type.
                return (ParametriLottiEntity)this.mEntity;
            }
        }

        #endregion
    }
}
