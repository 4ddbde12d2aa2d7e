namespace Pellarex.Anagrafiche
{
    /// <summary>
    /// Values of the item's CONAI type (AnagraficaArticoliEntity.TipologiaConai, the IdTipologiaConai
    /// column): Nessuna is no type chosen, the 0 that the entity's check refuses when a CONAI material is set.
    /// </summary>
    public static class TipologiaConai
    {
        public const int Nessuna = 0;
    }
}
