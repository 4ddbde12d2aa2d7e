using Pellarex.EstroAF;

namespace Pellarex.Scadenziario
{
    /// <summary>
    /// Manager Dettaglio Percipiente.
    /// </summary>
    public class DettaglioPercipienteManager : UIManagerBase
    {
        #region Proprietà

        /// <summary>
        /// Restituisce la DettaglioPercipienteEntity della detail corrente.
        /// </summary>
        new public DettaglioPercipienteEntity Entity
        {
            // Returns null instead of throwing when the current entity is missing or of another
            // type.
            get { return mEntity as DettaglioPercipienteEntity; }
        }
        #endregion

        #region [ Propietà Protected ]
        /// <summary>
        /// Stays null until OnInit has run; it is assigned nowhere else.
        /// </summary>
        protected ModalCommand mServerCommand;
        #endregion

        #region Costruttore

        /// <summary>
        /// Costruttore
        /// </summary>
        public DettaglioPercipienteManager() { }
        #endregion

        #region Metodi

        /// <summary>
        ///	Chiamato alla creazione del manager.
        /// </summary>
        public override void OnInit()
        {
            // The base initialization runs before the command is created.
            base.OnInit();
            mServerCommand = CreateCommand<ModalCommand>();
        }
        #endregion       
    }
}
