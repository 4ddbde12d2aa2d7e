namespace Pellarex.Vendite
{
    /// <summary>
    /// Order of the order lines the sales wizards read, held as an int (Ordinamento) and passed to
    /// the procedure as VisualizzaPerOrdine: 0 groups the lines by article, any other value keeps
    /// them by order.
    /// </summary>
    public static class OrdinamentoRicercaOrdini
    {
        public const int PerArticolo = 0;
    }
}
