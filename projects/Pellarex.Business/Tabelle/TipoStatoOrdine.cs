namespace Pellarex.Tabelle
{
    /// <summary>
    /// Order type of an order state (StatoOrdine.TipoOrdine, a short): 0 customer orders, whose
    /// states the lookup "StatoOrdineATT" lists; 1 supplier orders, lookup "StatoOrdinePAS"; 2 the
    /// qualification type that the card hides and that has no lookup. The report reads 3 as every type.
    /// </summary>
    public enum TipoStatoOrdine
    {
        Accettato = 0,
        Pianificabile = 1,
        Qualifica = 2
    }
}
