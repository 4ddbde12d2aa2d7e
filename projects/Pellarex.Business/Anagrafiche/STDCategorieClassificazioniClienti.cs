namespace Pellarex.Anagrafiche
{
    /// <summary>
    /// Field names of the table STDCategorieClassificazioniClienti (customer classification categories) that the customer manager's browse filters name
    /// through nameof.
    /// </summary>
    public static class STDCategorieClassificazioniClienti
    {
        public const string CodMacroCategoria = "CodMacroCategoria";
    }
}
