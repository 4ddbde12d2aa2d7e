namespace Pellarex.Anagrafiche
{
    /// <summary>
    /// Field names of a movement header that the address-book reports filter on and map from.
    /// </summary>
    public static class HeaderMovimentazione
    {
        public const string IdAnagrafica = "IdAnagrafica";
    }
}
