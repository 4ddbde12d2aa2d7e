namespace Pellarex.Enum
{
    /// <summary>
    /// Outcome of a check (quality declarations and test reports) or of a production command.
    /// Nessuno (no outcome yet) is 0; the others follow the order first met.
    /// </summary>
    public enum Esito
    {
        Nessuno = 0,

        Negativo = 1,

        Positivo = 2,

        DaEffettuare = 3,

        Annullato = 4,

        Sospeso = 5,

        Attesa = 6,

        OkConErrori = 7,
    }
}
