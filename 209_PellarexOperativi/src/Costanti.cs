using Pellarex.Operativi;

namespace Pellarex.Operativi
{
    /// <summary>
    /// How a query criterion is used.
    /// </summary>
    public enum TipoCriterio
    {
        Select = 0,
        GroupBy = 1,
        InsertInto = 2,
        ControlloIntegrita = 3,
        Filtro = 4,
        OrMapping = 5,
        Associazione = 6,
        Impostazioni = 7,
        Dettaglio = 8,
        No = 9,
        ProprietaDocumento = 10
    }

    /// <summary>
    /// Document part a criterion applies to; Tutte means all parts.
    /// </summary>
    public enum TipoTabellaCriterio
    {
        Tutte = 0,
        Testa = 1,
        Coda = 2,
        CodaPA = 3
    }
}
