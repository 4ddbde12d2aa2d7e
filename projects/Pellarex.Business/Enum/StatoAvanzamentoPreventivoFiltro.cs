namespace Pellarex.Enum
{
    /// <summary>
    /// Progress filter of the estimates (Fincato preventivo).
    /// </summary>
    public enum StatoAvanzamentoPreventivoFiltro
    {
        Aperti = 0,
    }
}
