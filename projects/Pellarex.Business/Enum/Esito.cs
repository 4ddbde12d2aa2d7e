namespace Pellarex.Enum
{
    /// <summary>
    /// Outcome of a check (quality declarations and test reports) or of a production command.
    /// The SQL of the early unloading reads Esito 1 as a passed row, so Positivo is 1; Nessuno (no
    /// outcome yet) is 0; the others follow the order first met.
    /// </summary>
    public enum Esito
    {
        Nessuno = 0,

        Positivo = 1,

        Negativo = 2,

        DaEffettuare = 3,

        Annullato = 4,

        Sospeso = 5,

        Attesa = 6,

        OkConErrori = 7,
    }
}
