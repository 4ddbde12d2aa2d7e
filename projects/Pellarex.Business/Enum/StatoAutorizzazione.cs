namespace Pellarex.Enum
{
    /// <summary>
    /// Authorisation state of a document or of one of its authorisation rows. Vuoto (0) is not yet
    /// worked out (a row still waiting, as the SQL of the authorisation chain reads 0); DaAutorizzare
    /// is 1 (a payment batch in that state gets no file); NonAutorizzato is a document that needs no
    /// authorisation (below the threshold, no class); Autorizzato is 3, as the chain reads a row that
    /// has authorised.
    /// </summary>
    public enum StatoAutorizzazione
    {
        Vuoto = 0,

        DaAutorizzare = 1,

        NonAutorizzato = 2,

        Autorizzato = 3,

        AutorizzatoParziale = 4,

        Rifiutato = 5,

        Bozza = 6,

        Chiuso = 7,

        Inviato = 8,

        Stampato = 9,

        InSospeso = 10,

        Aperto = 11,

        PerLaFirma = 12,
    }
}
