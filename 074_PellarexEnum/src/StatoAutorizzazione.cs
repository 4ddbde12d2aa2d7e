namespace Pellarex.Enum
{
    /// <summary>
    /// Authorisation state of a document or of one of its authorisation rows; Vuoto (0) needs none.
    /// </summary>
    public enum StatoAutorizzazione
    {
        Vuoto = 0,

        DaAutorizzare = 1,

        Autorizzato = 2,

        NonAutorizzato = 3,

        AutorizzatoParziale = 4,

        Bozza = 5,

        Chiuso = 6,

        Inviato = 7,

        Stampato = 8,

        InSospeso = 9,

        Aperto = 10,
    }
}
