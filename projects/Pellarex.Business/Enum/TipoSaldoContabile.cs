using System;

namespace Pellarex.Enum
{
    /// <summary>
    /// The value picks the moment of the balance: opening, current or closing. The opening-balance
    /// rule in each summary is the same for all three.
    /// </summary>
    public enum TipoSaldoContabile
    { 
        /// <summary>
        /// Apertura Esercizio
        ///
        /// I conti economici hanno il saldo iniziale a 0
        /// I conti patrimoniali hanno il saldo iniziale dell'esercizio precedente
        /// </summary>
        Apertura = 0,

        /// <summary>
        /// Importo attuale dei conti:
        ///
        /// I conti economici hanno il saldo iniziale a 0
        /// I conti patrimoniali hanno il saldo iniziale dell'esercizio precedente
        /// </summary>
        Attuale = 1,

        /// <summary>
        /// Chiusura Esercizio
        ///
        /// I conti economici hanno il saldo iniziale a 0
        /// I conti patrimoniali hanno il saldo iniziale dell'esercizio precedente
        /// </summary>
        Chiusura = 2,
        Avere = 3,
        Dare = 4,
        Entrambi = 5,
    }
}
