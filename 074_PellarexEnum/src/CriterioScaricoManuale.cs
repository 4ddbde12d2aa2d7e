namespace Pellarex.Enum
{
    /// <summary>
    /// Order of the lots offered for a manual unload; the six ScaricoManuale names of the company
    /// parameters and the six Ordine names of the unload modal are kept apart.
    /// </summary>
    public enum CriterioScaricoManuale
    {
        OrdineLotto = 0,

        OrdineCoordinate = 1,

        OrdineCoordinateLotto = 2,

        OrdineGiacenzaDecrescente = 3,

        OrdineDataScadenza = 4,

        OrdineCoordinateLottoDecrescente = 5,

        ScaricoManuale = 6,

        ScaricoManualeFIFO = 7,

        ScaricoManualeLIFO = 8,

        ScaricoManualeLIFOaLotti = 9,

        ScaricoManualeFIFOaLotti = 10,

        LottoDispAvanzata = 11,
    }
}
