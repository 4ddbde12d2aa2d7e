namespace Pellarex.Anagrafiche
{
    /// <summary>
    /// Field names of the table STDCategorieClassificazioniClientiSotto (customer classification sub-categories) that the customer manager's browse filters name
    /// through nameof.
    /// </summary>
    public static class STDCategorieClassificazioniClientiSotto
    {
        public const string CodCategoria = "CodCategoria";
    }
}
