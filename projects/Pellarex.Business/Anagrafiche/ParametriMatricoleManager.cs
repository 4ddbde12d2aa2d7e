using Pellarex.EstroAF;
using Pellarex;

namespace Pellarex.Anagrafiche
{
    /// <summary>
    /// Classe di comando della scheda dei parametri matricole
    /// </summary>
    public class ParametriMatricoleManager : ParametriLottiMatricoleBaseManager
    {

        #region Properties

        /// <summary>
        /// Recupera l'istanza del Master, nel caso in cui ne esista uno
        /// </summary>
        public ParametriMatricoleEntity Entity
        {
            get
            {
                // The same entity held by the base class, typed as ParametriMatricoleEntity; the
                // cast throws for any other entity type.
                return (ParametriMatricoleEntity)this.mEntity;
            }
        }

        #endregion




    }
}
