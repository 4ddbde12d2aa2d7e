using System.Runtime.Serialization;

namespace Configurator
{
    /// <summary>
    /// Indica lo stato di un agent
    /// </summary>
    public enum AgentState
    {
        /// <summary>
        /// Valore che indica uno stato non predefinito
        /// </summary>
        [EnumMember]
        Unknown = 0,
        /// <summary>
        /// Valore che indica che l'agent è in stato attivo
        /// </summary>
        [EnumMember]
        Active = 1,
        /// <summary>
        /// Valore che indica che l'agent è stato disattivato
        /// </summary>
        [EnumMember]
        NotActive = 2
    }
}
