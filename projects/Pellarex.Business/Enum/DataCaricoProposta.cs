namespace Pellarex.Enum
{
    /// <summary>
    /// Data proposta per il carico di lotti e matricole (colonna DataCaricoProposta dei parametri
    /// della classe di numerazione): la data di applicazione dell'utente o la data del documento
    /// (la data di registrazione se quella del documento è nulla); Nessuna lascia la data nulla.
    /// </summary>
    public enum DataCaricoProposta
    {
        Nessuna = 0,

        DataApplicazione = 1,

        DataDocumento = 2
    }
}
