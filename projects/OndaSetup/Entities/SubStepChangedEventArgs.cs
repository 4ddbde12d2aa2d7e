using System;

namespace OndaSetup.Entities
{
    /// <summary>
    /// Informazioni da passare al manager per cambiare dinamicamente il testo nella schermata principale
    /// </summary>
    public class SubStepChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Crea una nuova istanza di <see cref="SubStepChangedEventArgs"/>
        /// </summary>
        /// <param name="subStep">sotto-step</param>
        /// <param name="details">dettagli</param>
        public SubStepChangedEventArgs(SetupSubStep subStep, string details = null)
        {
            // Details defaults to null, so handlers must accept a sub-step that carries no
            // details.
            SubStep = subStep;
            Details = details;
        }

        /// <summary>
        /// Sotto-step
        /// </summary>
        public SetupSubStep SubStep { get; set; }

        /// <summary>
        /// Dettagli
        /// </summary>
        public string Details { get; set; }
    }
}
