using System;

namespace OndaSetup.Entities
{
    /// <summary>
    /// Entità che rappresenta un singolo step del processo di setup
    /// </summary>
    public class StepEntity<TStep> where TStep : Enum
    {
        /// <summary>
        /// Step
        /// </summary>
        public TStep Step { get; set; }
        
        /// <summary>
        /// Descrizione dello step
        /// </summary>
        public string Description { get; set; }
    }
}
