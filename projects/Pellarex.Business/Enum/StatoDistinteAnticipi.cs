namespace Pellarex.Enum
{
    /// <summary>
    /// State of an advance list (COGDistinteAnticipiTeste.StatoDistinta). The extinction reads lists
    /// in state 3 (presented) or 4 (partly closed) and writes 5 (closed) or 4; Aperta is 0.
    /// </summary>
    public enum StatoDistinteAnticipi
    {
        Aperta = 0,

        Stampata = 1,

        Transitoria = 2,

        Definitiva = 3,

        ChiusaParzialmente = 4,

        Chiusa = 5,

        Saldata = 6,

        Emessa = 7,

        Tutti = 8,

        Riscontrata = 9,

        Insoluta = 10,

        Collegata = 11,

        Annullata = 12,
    }
}
