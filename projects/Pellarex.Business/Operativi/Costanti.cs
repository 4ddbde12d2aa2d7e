/*
 * Defines two enums with fixed integer values, naming a criterion's kind and the table it targets.
 */
using Pellarex.Operativi;

namespace Pellarex.Operativi
{
    public enum TipoCriterio
    {
        Select = 0,
        GroupBy = 1,
        InsertInto = 2
    }

    public enum TipoTabellaCriterio
    {
        /// <summary>
        /// Zero is the default value of any uninitialised TipoTabellaCriterio.
        /// </summary>
        Tutte = 0,
        Testa = 1,
        Coda = 2,
        CodaPA = 3,
        TestaDestinazione = 4,
        DocumentoPartenza = 5,
        Tabella = 6
    }
}
