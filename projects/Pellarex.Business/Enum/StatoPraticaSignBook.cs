namespace Pellarex.Enum
{
    /// <summary>
    /// State of a SignBook signing case, also stored per document in DMSDocInfo.StatoFirmaSignBook.
    /// </summary>
    public enum StatoPraticaSignBook
    {
        DaProcessare = 0,

        InEsecuzione = 1,

        Completata = 2,

        InErrore = 3,
    }
}
