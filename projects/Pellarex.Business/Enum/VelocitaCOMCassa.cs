using System;

namespace Pellarex.Enum
{
    /// <summary>
    /// Values are indices, not baud rates: V57600 is stored as 2.
    /// </summary>
    public enum VelocitaCOMCassa
    {
        /// <summary>
        /// Segnale non trovato
        /// </summary>
        Nessuno = 0,

        /// <summary>
        /// Velocità 9600
        /// </summary>
        V9600 = 1,
        V57600 = 2,
        n_default = 3
    }
}
