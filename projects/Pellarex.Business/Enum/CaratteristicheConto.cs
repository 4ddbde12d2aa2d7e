namespace Pellarex.Enum
{
    /// <summary>
    /// NonGestito (0) is an ordinary account; Immobilizzazioni marks the fixed-asset accounts that
    /// carry a cespite.
    /// </summary>
    public enum CaratteristicheConto
    {
        NonGestito = 0,

        Immobilizzazioni = 1,

        RisultatoDiEsercizio = 2,
    }
}
