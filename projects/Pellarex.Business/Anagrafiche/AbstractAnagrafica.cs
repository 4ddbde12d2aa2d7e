namespace Pellarex.Anagrafiche
{
    /// <summary>
    /// Field names of the registry (STDAnagrafiche) that the address-book reports filter on and map
    /// from. Each name is the column and the card property alike.
    /// </summary>
    public static class AbstractAnagrafica
    {
        public const string Citta = "Citta";
        public const string Cap = "Cap";
        public const string Provincia = "Provincia";
    }
}
