namespace Pellarex.Enum
{
    /// <summary>
    /// Whether the rows of a list are grouped (accorpate) or not. No number is implied by the code,
    /// so the members follow the order first met.
    /// </summary>
    public enum TipoAccorpamentoDistinta
    {
        TutteAccorpate = 0,

        Accorpate = 1,

        NonAccorpate = 2,

        Analitica = 3,
    }
}
