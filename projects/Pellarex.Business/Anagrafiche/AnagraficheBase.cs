namespace Pellarex.Anagrafiche
{
    /// <summary>
    /// Field names of the registry tables (STDAnagrafiche and the customer and supplier tables)
    /// that the registry managers' browse filters name through nameof.
    /// </summary>
    public static class AnagraficheBase
    {
        public const string IdAnagrafica = "IdAnagrafica";
        public const string AnagraficaDestino = "AnagraficaDestino";
        public const string FineValidita = "FineValidita";
        public const string FineValiditaNulla = "FineValiditaNulla";
    }
}
