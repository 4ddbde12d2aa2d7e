namespace Pellarex.Enum
{
    /// <summary>
    /// Nessuno is 0; Periodica = 3 is the highest declaration kind.
    /// </summary>
    public enum TipoDichiarazioneIntento
    {
        Nessuno = 0,

        SingolaOperazione = 1,

        Importo = 2,

        Periodica = 3,
        Generica = 4,
        Plafond = 5,
        ImportAssimilazIPMI = 6,
        Progressiva = 7,
        LetteraIntento = 8,
        ProceduraSemplificata = 9,
        IVAEsigibilitàDifferita = 10,
        Importazione = 11,
        Secondaria = 12,
        Principale = 13,
        VENDITA = 14,
    }
}
