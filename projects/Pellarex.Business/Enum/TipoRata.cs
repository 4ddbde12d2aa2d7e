/*
 * Int codes -1 to 29. Nessuna is -1, so a value that was never set (0) reads as Apertura, not as
 * Nessuna.
 */
namespace Pellarex.Enum
{
    public enum TipoRata
    {
        Nessuna = -1,

        /// <summary>
        /// Finalizzata a rate di apertura
        /// </summary>
        Apertura = 0,

        /// <summary>
        /// Finalizzata a rate di chisura
        /// </summary>
        Chiusura = 1,
        RataPrincipale = 2,
        NormaleRegistrazione = 3,
        Saldo = 4,
        Normale = 5,
        RataRiba = 6,
        PROVVISORIA = 7,
        PREVISIONALE = 8,
        Cliente = 9,
        Ritenuta = 10,
        RataIva = 11,
        Commerciale = 12,
        RateDominante = 13,
        RataPartita = 14,
        Scadenza = 15,
        Inizio = 16,
        Rata = 17,
        Differita = 18,
        PercipienteDaStudio = 19,
        RataPrimaNota = 20,
        RataDistinta = 21,
        Standard = 22,
        Manuale = 23,
        NonGenerata = 24,
        ScadenzeEntryBuilder = 25,
        ScadenzaCollegata = 26,
        SuScadenzaCollegata = 27,
        Ordinaria = 28,
        Automatica = 29,
        /// <summary>
        /// Zero shares the value 0 with Apertura, so the two names compare equal, and Enum.ToString
        /// or formatting of 0 may return either name.
        /// </summary>
        Zero = 0
    }
}
