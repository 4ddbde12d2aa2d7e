namespace Pellarex.Enum
{
    /// <summary>
    /// Nessuno is 0; values run 1 to 7, with the three Costo kinds last.
    /// </summary>
    public enum TipoPrezzoProdotto
    {
        Nessuno = 0,

        ImportoListino = 1,

        ImportoUltimaOperazione = 2,

        PrezzoProdotto = 3,

        Promozione = 4,

        CostoUltimo = 5,

        CostoMedio = 6,

        CostoStandard = 7,
    }
}
