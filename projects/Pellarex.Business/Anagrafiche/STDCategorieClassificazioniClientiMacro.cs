namespace Pellarex.Anagrafiche
{
    /// <summary>
    /// Field names of the table STDCategorieClassificazioniClientiMacro (customer classification macro-categories) that the customer manager's browse filters name
    /// through nameof.
    /// </summary>
    public static class STDCategorieClassificazioniClientiMacro
    {
        public const string CodMacroCategoria = "CodMacroCategoria";
    }
}
