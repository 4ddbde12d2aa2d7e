namespace Pellarex.Acquisti
{
    /// <summary>
    /// Field names of the document header (PasDocTeste) that report filters refer to.
    /// </summary>
    public static class DocumentEntityBase
    {
        public const string FIDAreaManager = "IdCapoArea1";

        public const string FIDAgente2 = "IdAgente2";
    }
}
