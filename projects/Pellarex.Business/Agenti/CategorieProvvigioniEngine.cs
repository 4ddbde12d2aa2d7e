using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Agenti
{
    /// <summary>
    /// Engine per la gestione del business object CategorieProvvigioni
    /// </summary>
    public class CategorieProvvigioniEngine : CardEngineBase
    {
        #region Costruttore

        /// <summary>
        /// Inizializza una nuova istanza di <see cref="CategorieProvvigioniEngine"/> 
        /// </summary>
        /// <param name="item">Entity del business object CategorieProvvigioni</param>
        protected CategorieProvvigioniEngine( string item ) : base( item ) { }
        #endregion

        #region Proprietà

        /// <summary>
        /// Restituisce l'entity del business object CategorieProvvigioni
        /// </summary>
        protected CategorieProvvigioniEntity Entity
        {
            // A direct cast, so a business entity of another type throws InvalidCastException.
            get => (CategorieProvvigioniEntity)mBusinessEntity;
        }

        #endregion
    }
}
