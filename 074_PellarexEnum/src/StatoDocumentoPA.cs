namespace Pellarex.Enum
{
    /// <summary>
    /// State of a document in the electronic-invoice queue. The stored values follow the SQL of
    /// TelematicoDigitale (1 ready to send, 2 set aside, 3 sent); the English names of the prime-note
    /// card are the same states in the same checks.
    /// </summary>
    public enum StatoDocumentoPA
    {
        DaGenerare = 0,

        DaSpedire = 1,

        Escluso = 2,

        Spedito = 3,

        Validato = 4,

        Consegnato = 5,

        NonConsegnabile = 6,

        NonRicevibile = 7,

        Rifiutato = 8,

        FatturaAccettata = 9,

        Inviato_Modifiche = 10,

        InvioProgrammato = 11,
    }
}
