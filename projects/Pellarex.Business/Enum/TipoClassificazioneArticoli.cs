namespace Pellarex.Enum
{
    /// <summary>
    /// Article classification an agent's commissions are set on. Nessuno (not active) is 0; the others
    /// follow the order first met.
    /// </summary>
    public enum TipoClassificazioneArticoli
    {
        Nessuno = 0,

        Famiglia = 1,

        Marca = 2,

        CategoriaMerceologica = 3,

        SottoFamiglia = 4,
    }
}
