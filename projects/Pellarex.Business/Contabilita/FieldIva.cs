namespace Pellarex.Contabilita
{
    /// <summary>
    /// Nomi delle proprietà IVA delle stampe.
    /// </summary>
    public static class FieldIva
    {
        public const string StampaTutteAttivita = "StampaTutteAttivita";

        public const string CodAttivita = "CodAttivita";
    }
}
