namespace Pellarex.Enum
{
    /// <summary>
    /// State of a document in the electronic-invoice queue, numbered as Pellarex.Servizi.StatoDocumento
    /// and as the SQL of TelematicoDigitale reads it (1 generated, 2 to regenerate, 3 sent). The three
    /// copies of the state-change check (sales card, prime-note card, purchase card) name the same
    /// states in the same places. Nessuno (-1) is a document outside the queue.
    /// </summary>
    public enum StatoDocumentoPA
    {
        Nessuno = -1,

        DaGenerare = 0,

        Generato = 1,

        DaRigenerare = 2,

        Inviato = 3,

        Consegnato = 4,

        MancataConsegna = 5,

        Scartato = 6,

        Rifiutato = 7,

        Escluso = 9,

        FatturaAccettata = 10,

        Inviato_Modifiche = 11,

        InvioProgrammato = 12,
    }
}
