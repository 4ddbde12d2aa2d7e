namespace Pellarex.Enum
{
    /// <summary>
    /// Criterion of a manual unload of lots, set in the company parameters and handed to the unload
    /// modal (DisponibilitaDettagliEngine), whose switch names the same six values in the same places;
    /// 0 to 5 in that order.
    /// </summary>
    public enum CriterioScaricoManuale
    {
        OrdineLotto = 0,

        OrdineCoordinate = 1,

        OrdineCoordinateLotto = 2,

        OrdineGiacenzaDecrescente = 3,

        OrdineDataScadenza = 4,

        OrdineCoordinateLottoDecrescente = 5,
    }
}
