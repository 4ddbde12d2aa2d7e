namespace Pellarex.Enum
{
    /// <summary>
    /// Ids of STDTipologiePagamento the posting engines write into COGScadenze.IdTipologiaPagamento
    /// (0 is an unset payment type). Effetto is 4, the type DistinteEffettiManager sets when it picks
    /// the bills of a list; the others take the values left free around it.
    /// </summary>
    public enum SubTipoPagamento
    {
        EffettoArrivo = 1,
        Effetto = 4,
        Portafoglio = 5,
    }
}
