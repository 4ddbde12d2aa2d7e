/*
 * Numbers production phase kinds from 0 to 34 with no gaps.
 */
namespace Pellarex.Enum
{
    /// <summary>
    /// Nessuno is 0; Attrezzaggio = 3 follows Esterna and Interna.
    /// </summary>
    public enum TipoFaseProduzione
    {
        Nessuno = 0,

        Esterna = 1,

        Interna = 2,

        Attrezzaggio = 3,
        /// <summary>
        /// From Progetto on, the values rise by one up to Fase = 34. Modificabile = 18 and
        /// NonModificabile = 19 are separate plain values with no bit relation to each other.
        /// </summary>
        Progetto = 4,
        InDistinta = 5,
        Ultima = 6,
        Acquisto = 7,
        Collaudo = 8,
        Collegamento = 9,
        Montaggio = 10,
        Generica = 11,
        Inizializzata = 12,
        Odp = 13,
        Avvio = 14,
        Fine = 15,
        EsternaMateriale = 16,
        Scarico = 17,
        Modificabile = 18,
        NonModificabile = 19,
        Riferimento = 20,
        Standard = 21,
        Controllo = 22,
        Ricarico = 23,
        MayLavoroEsterno = 24,
        Operativa = 25,
        Sfrido = 26,
        Unificata = 27,
        Automatica = 28,
        Fissa = 29,
        Totale = 30,
        Variabile = 31,
        VariabileFinaleIgnoraFornitore = 32,
        /// <summary>
        /// flusso is written in lower case, so Enum.Parse without ignoreCase accepts only that
        /// exact spelling.
        /// </summary>
        flusso = 33,
        Fase = 34,
    }
}
