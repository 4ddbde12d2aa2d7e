namespace Pellarex.Enum
{
    /// <summary>
    /// What a shipping service's cost is computed on.
    /// </summary>
    public enum TipoCalcolatoSuServiziTrasporto
    {
        NonApplicabile = 0,

        Peso = 1,
    }
}
