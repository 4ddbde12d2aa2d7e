namespace Pellarex.Enum
{
    /// <summary>
    /// How a shipping service changes the price: no change, increase of the sale, or fixed amount.
    /// No number is implied by the code; NonModifica is 0.
    /// </summary>
    public enum TipoCalcoloServiziTrasporto
    {
        NonModifica = 0,

        IncrementaVendita = 1,

        ImportoFisso = 2,
    }
}
