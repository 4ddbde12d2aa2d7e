/*
 * Holds string constants naming screens, views and actions, each value spelled exactly like its
 * constant's name, so the fido code can refer to these items through one shared definition instead
 * of repeating the literal text.
 */
namespace Pellarex.Fido
{
    /// <summary>
    /// Nomi di videate, viste e azioni usati dai gestori del fido.
    /// </summary>
    public static class ItemName
    {
        public const string AggiornaScopertoFido = "AggiornaScopertoFido";

        public const string AnagraficaClienti = "AnagraficaClienti";

        public const string CategorieClienti = "CategorieClienti";

        public const string ClientiFido = "ClientiFido";

        public const string FidoClienti = "FidoClienti";

        public const string FidoDettaglioDocumenti = "FidoDettaglioDocumenti";

        public const string CMAnagraficaCliente = "CMAnagraficaCliente";

        public const string Refresh = "Refresh";

        public const string Save = "Save";

        public const string Cancel = "Cancel";

        public const string Insert = "Insert";

        public const string Modify = "Modify";
    }
}
