using System;

namespace Pellarex.EstroAF.ControlBehaviours
{
    /// <summary>
    /// Comportamento per la gestione di tipi booleani.
    /// </summary>
    public class BooleanBehaviour : GenericBehaviour
    {
        #region Campi

        private Boolean mActualValue;

        #endregion

        #region Propriet&

        /// <summary>
        /// Ottiene o imposta il valore booleano.
        /// </summary>
        public Boolean DataBool
        {
            get { return mActualValue; }
            set { this.mActualValue = value; }
        }
        #endregion

        #region Costruttori

        /// <summary>
        /// Costruttore.
        /// </summary>
        public BooleanBehaviour()
        {
            // Starts false; Negate flips it in place, so two calls restore the original value.
            mActualValue = false;
        }
        #endregion

        #region Routine

        /// <summary>
        /// Nega il valore della proprietà Data.
        /// </summary>
        public void Negate()
        {
            mActualValue = !mActualValue;
        }
        #endregion
    }
}
