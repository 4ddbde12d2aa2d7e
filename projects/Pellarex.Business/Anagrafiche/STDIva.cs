namespace Pellarex.Anagrafiche
{
    /// <summary>
    /// Field names of the VAT codes table STDIva that the registry managers' browse filters name
    /// through nameof.
    /// </summary>
    public static class STDIva
    {
        public const string FineValidita = "FineValidita";
        public const string TipoIva = "TipoIva";
        public const string ApplicaBolli = "ApplicaBolli";
    }
}
