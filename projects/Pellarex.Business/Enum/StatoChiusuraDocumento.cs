namespace Pellarex.Enum
{
    /// <summary>
    /// Closing state of a document (StatoChiusura). The SQL reads 0 and 1 as still open and 2 as
    /// closed: Aperto = 0, ParzialmenteEvaso = 1, Chiuso (evaded, completed) = 2. The other members
    /// follow the order first met.
    /// </summary>
    public enum StatoChiusuraDocumento
    {
        Aperto = 0,

        ParzialmenteEvaso = 1,

        Chiuso = 2,

        Pianificato = 3,

        Emesso = 4,

        ImportatoTesta = 5,

        Definitivo = 6,

        Sospeso = 7,

        ChiusuraForzata = 8,

        Confermato = 9,

        DaChiudere = 10,

        SaldatoStampaSospesa = 11,

        SaldatoUltimaStampaEffettuata = 12,

        Straordinaria = 13,

        ZeroQuantita = 14,

        Ivato = 15,

        Scadenziato = 16,

        ConChiusuraManuale = 17,

        Internazionale = 18,

        StampaOE = 19,
    }
}
