/*
 * Card manager for the transaction-purpose entity with no control setup of its own: OnInit only
 * creates the server command, and Entity exposes mEntity through an as cast that yields null for
 * another type.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Common;

namespace Pellarex.Tabelle
{
    /// <summary>
    /// Manager per la gestione delle FinalitaTransazioni
    /// </summary>
    public class FinalitaTransazioniManager : UIManagerBase
    {
        protected CardCommand mServerCommand;

        public FinalitaTransazioniManager()
            : base()
        {

        }

        /// <summary>
        /// Entità gestita
        /// </summary>
        public FinalitaTransazioniEntity Entity
        {
            get { return mEntity as FinalitaTransazioniEntity; }
        }


        #region Dichiarazione di proprietà
       
        #endregion

        public override void OnInit()
        {
            mServerCommand = CreateCommand<CardCommand>();
        }

    }
}
