namespace Pellarex.Anagrafiche
{
    /// <summary>
    /// Field names of the article registry (MAGAnagraficaArticoli) that the article reports filter
    /// on and map from: the article card's properties of the same name.
    /// </summary>
    public static class AbstractAnagraficaArticolo
    {
        public const string Articolo = "Articolo";
        public const string Descrizione = "Descrizione";
    }
}
